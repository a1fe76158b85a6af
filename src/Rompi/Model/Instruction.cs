/*
 * Describes one node of the tree that NewCompiler builds. A node is an output with a repeat count,
 * or a repeat, if, else or while block holding children, and an if keeps its else as fallback. The
 * parent link is left out of JSON because children already link each node downward.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Rompi.Model
{
    public class Instruction
    {
        public enum InstructionType
        {
            OUTPUT,
            REPEAT,
            IF,
            ELSE,
            WHILE
        }
        public InstructionType Type { get; set; }
        public string Value { get; set; }
        public string Operator { get; set; }
        public string Comparator { get; set; }
        public int Iterations { get; set; }
        public List<Instruction> children { get; set; }
        public int count { get; set; } = 1;
        public int index { get; set; }

        [JsonIgnore]
        public Instruction parent { get; set; }

        public Instruction fallback { get; set; }
    }
}
