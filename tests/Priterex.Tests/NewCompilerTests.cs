/*
 * Checks the newer compiler, which builds a tree of instructions instead of a code string. Compile
 * runs setCadena and compilar and returns getInstructions, and Describe flattens that tree into
 * one text line so a whole program can be checked with a single comparison. The tests cover
 * Spanish words becoming English types and operators, conditions and their else branches, line
 * endings, reusing an instance after a failure, and the exact text of each numbered error.
 */
using System.Collections.Generic;
using System.Linq;
using Rompi.Model;
using Rompi.Service;
using Xunit;

namespace Priterex.Tests
{
    public class NewCompilerTests
    {
        /// <summary>
        /// Fails the test at once, with the compiler's errors as the message, if the program does
        /// not compile.
        /// </summary>
        private static List<Instruction> Compile(string programa)
        {
            var compiler = new NewCompiler();
            compiler.setCadena(programa);
            Assert.True(compiler.compilar(), compiler.getErrores());
            return compiler.getInstructions();
        }

        /// <summary>
        /// One instruction a piece: "up 2", "REPEAT 3 [...]", "IF piso eq 1 [...] else [...]".
        /// </summary>
        private static string Describe(List<Instruction> instructions) => string.Join(", ", instructions.Select(i =>
            i.Type == Instruction.InstructionType.OUTPUT ? $"{i.Value} {i.Iterations}"
            : i.Type == Instruction.InstructionType.REPEAT ? $"REPEAT {i.Iterations} [{Describe(i.children)}]"
            : $"{i.Type} {i.Value} {i.Operator} {i.Comparator} [{Describe(i.children)}]"
                + (i.fallback == null ? "" : $" else [{Describe(i.fallback.children)}]")));

        [Fact]
        public void BuildsInstructionTree()
        {
            List<Instruction> tree = Compile(
                "inicio\nsube 2\nrepetir 3\n  baja 1\nfin repetir\n"
                + "si piso == 1\n  pausa 1\nfin si\notro\n  sube 1\n  si personas mayor 2\n    baja 1\n  fin si\nfin otro\n"
                + "mientras hora < 08:30\n  pausa 1\nfin mientras\nfin");

            // The closing fin adds its own pause 1 at the end. Each otro becomes the fallback of
            // the si before it, and the hour stays as text such as 08:30.
            Assert.Equal("up 2, REPEAT 3 [down 1], IF piso eq 1 [pause 1] else [up 1, IF personas gt 2 [down 1]], "
                + "WHILE hora lt 08:30 [pause 1], pause 1", Describe(tree));
        }

        [Fact]
        public void CompilesWindowsLinesEndingInNewline()
        {
            Assert.Equal("up 1, pause 1", Describe(Compile("inicio\r\nsube 1\r\nfin\r\n")));
        }

        /// <summary>
        /// A second setCadena and compilar on the same instance must not be spoiled by what the
        /// failed run left behind.
        /// </summary>
        [Fact]
        public void CompilesAfterAFailedCompileOnTheSameInstance()
        {
            var compiler = new NewCompiler();
            compiler.setCadena("inicio fin sube 1 fin");
            Assert.False(compiler.compilar());

            compiler.setCadena("inicio sube 1 fin");
            Assert.True(compiler.compilar(), compiler.getErrores());
        }

        [Theory]
        [InlineData("==", "eq")]
        [InlineData("!=", "neq")]
        [InlineData("menor", "lt")]
        [InlineData("<=", "let")]
        [InlineData("mayor", "gt")]
        [InlineData(">=", "get")]
        public void NormalizesOperator(string operador, string normalizado)
        {
            // The si is the first instruction, so [0] is the condition whose operator is checked.
            // Symbols and words alike map to the short forms.
            Assert.Equal(normalizado, Compile($"inicio si piso {operador} 3 pausa 1 fin si fin")[0].Operator);
        }

        /// <summary>
        /// The code-5 messages carry no trailing space here, unlike the older compiler's.
        /// </summary>
        [Theory]
        [InlineData("", "1: Error Programa vacio")]
        [InlineData("inicio salta 1 fin", "2: Error palabra desconocida")]
        [InlineData("sube 1 inicio fin", "3: Error se esperaba Inicio")]
        [InlineData("inicio fin sube 1 fin", "4: Error fin debe ser último")]
        [InlineData("inicio sube 1", "5: Error se esperaba instruccion o Fin")]
        [InlineData("inicio repetir 2 sube 1 fin", "5: Error se esperaba instruccion o Fin")]
        [InlineData("inicio sube x fin", "6: Error se esperaba numero entre 1 y 10")]
        [InlineData("inicio si altura == 1 fin si fin", "6: Se esperaba valor de condición")]
        [InlineData("inicio si piso ~ 1 fin si fin", "6: Se esperaba operador")]
        [InlineData("inicio si piso == x fin si fin", "6: Se esperaba número")]
        [InlineData("inicio si hora == x fin si fin", "6: Se espeaba hora")]
        [InlineData("inicio repetir 2 sube 1 fin si fin", "6: Se esperaba fin de repetir")]
        [InlineData("inicio si piso == 1 sube 1 fin repetir fin", "6: Se esperaba fin de si")]
        [InlineData("inicio mientras piso < 3 sube 1 fin si fin", "6: Se esperaba fin de mientras")]
        [InlineData("inicio si piso == 1 sube 1 fin si otro baja 1 fin si fin", "6: Se esperaba fin de otro")]
        public void ReportsError(string programa, string error)
        {
            var compiler = new NewCompiler();
            compiler.setCadena(programa);

            Assert.False(compiler.compilar());
            Assert.Equal(error, compiler.getErrores());
        }
    }
}
