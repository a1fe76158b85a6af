/*
 * Compiles the same token language as Compiler, extended with si, otro and mientras blocks, into a
 * tree of Instruction objects. Callers use it in the same order: setCadena, compilar, then
 * getInstructions or getErrores. makeProgram reads the tokens once and keeps the innermost open
 * block in ConditionalInstruction, using each node's parent link as the stack of enclosing blocks.
 * A block is added to its parent's children, or to the top-level list, when it closes. One flag
 * per pending token kind decides how the next token is read: a number, a condition part, a block
 * name after fin, an optional otro, or nothing after an early fin.
 */
using Rompi.Model;
using System;
using System.Collections.Generic;
using System.Text;

namespace Rompi.Service
{
    public class NewCompiler
    {
        private StringBuilder CadenaPrograma;
        private StringBuilder CadenaError;
        private StringBuilder CadenaCodigo;
        private int fin;

        /// <summary>
        /// Top-level nodes of the last compile; nested nodes are reached through children or
        /// fallback. It is rebuilt on each makeProgram run and left partly filled when a compile
        /// fails.
        /// </summary>
        private List<Instruction> instructions;

        /// <summary>
        /// These are fields, not locals; makeProgram clears them at the start of each compile, so
        /// none carries into the next compilar call on the same instance.
        /// </summary>
        private bool ExpectEnd;
        /// <summary>
        /// Set right after "fin si": the next token may be otro to open an else branch, and any
        /// other token first closes the IF and is then read normally.
        /// </summary>
        private bool ExpectElse;


        public void setCadena(string Cadena)
        {
            if (CadenaPrograma == null)
            {
                CadenaPrograma = new StringBuilder();
            }
            else
            {
                CadenaPrograma.Remove(0, CadenaPrograma.Length);
            }
            CadenaPrograma.Append(Cadena.ToString());
        }

        /// <summary>
        /// Returns the list itself, not a copy; it is null before the first compile.
        /// </summary>
        public List<Instruction> getInstructions()
        {
            return instructions;
        }

        public string getErrores()
        {
            return CadenaError.ToString();
        }

        public string getCodigo()
        {
            return CadenaCodigo.ToString();
        }

        public bool compilar()
        {
            if (CadenaPrograma.ToString().Trim().Length == 0)
            {
                CadenaError = new StringBuilder("1: Error Programa vacio");
                return false;
            }
            return makeProgram();
        }

        /// <summary>
        /// For example, "i si piso &gt; 2 s 1 fin si f" yields an IF with Value piso, Operator gt
        /// and Comparator 2, whose one child is an up OUTPUT with Iterations 1. The top-level list
        /// holds that IF and then the closing pause.
        /// </summary>
        private bool makeProgram()
        {
            instructions = new List<Instruction>();
            // Node most recently created by a command, still waiting for its number or condition
            // tokens.
            Instruction CurrentInstruction = null;
            // Innermost open block (REPEAT, IF, WHILE or ELSE); its parent chain lists the
            // enclosing blocks, and null means top level.
            Instruction ConditionalInstruction = null;

            CadenaError = new StringBuilder();
            CadenaCodigo = new StringBuilder();
            // ExpectEnd marks a fin met outside any block before the last token, after which the
            // next nonempty token fails with error 4.
            ExpectEnd = false;
            ExpectElse = false;

            int contador = 0;

            // NuevoSlot: the next token is a count. finRepetir: the last token was fin inside a
            // block, so the next one names that block. IfCondition: the three condition tokens
            // after si or mientras are being read.
            bool NuevoSlot = false;
            bool finRepetir = false;
            bool IfCondition = false;

            CadenaPrograma.Replace("\n", " ");
            CadenaPrograma.Replace("\r", " ");
            CadenaPrograma.Replace("\t", " ");

            string[] Tokens = CadenaPrograma.ToString().Trim().Split(" ");

            foreach (string Token in Tokens)
            {
                StringBuilder StrSlotAux = new StringBuilder();
                String comando = Token.ToLower();

                
                // This runs before any other handling, so a last token other than fin fails even
                // while a number, condition or block name is expected. With ExpectEnd set the
                // check is skipped, so the token reaches error 4 instead.
                if (contador == Tokens.Length - 1 && comando != "fin" && comando != "f" && !ExpectEnd)
                {
                    CadenaError.Append("5: Error se esperaba instruccion o Fin");
                    return false;
                }

                // Checked after the last-token test; the text is trimmed, so the last token is
                // never empty.
                if (Token.Trim().Length == 0)
                {
                    contador++;
                    continue;
                }

                // The IF closed by the preceding "fin si" is attached to its parent only now,
                // because an otro here must first be linked to it.
                if (ExpectElse)
                {
                    ExpectElse = false;
                    if (comando.Equals("otro"))
                    {
                        Instruction instruction = new Instruction();
                        instruction.Type = Instruction.InstructionType.ELSE;
                        instruction.children = new List<Instruction>();

                        // The ELSE becomes the innermost block with the IF as parent; "fin otro"
                        // later moves it into the IF's fallback.
                        instruction.parent = ConditionalInstruction;
                        ConditionalInstruction = instruction;
                        contador++;
                        continue;
                    }
                    else if (ConditionalInstruction.parent != null)
                    {
                        // No otro: the IF is complete, so it joins its enclosing block or the
                        // top-level list, and the current token then falls through to normal
                        // handling.
                        ConditionalInstruction.parent.children.Add(ConditionalInstruction);
                        ConditionalInstruction = ConditionalInstruction.parent;
                    }
                    else
                    {
                        instructions.Add(ConditionalInstruction);
                        ConditionalInstruction = null;
                    }


                }

                if (ExpectEnd)
                {
                    CadenaError.Append("4: Error fin debe ser último");
                    return false;
                }

                // Three tokens follow si or mientras and are filled in order: the field (piso,
                // hora or personas), the operator, then the value. For example, "mientras personas
                // menor 5" gives Value personas, Operator lt and Comparator 5.
                if (IfCondition)
                {
                    if (CurrentInstruction.Value == null)
                    {
                        if (!comando.Equals("piso") && !comando.Equals("hora") && !comando.Equals("personas"))
                        {
                            CadenaError.Append("6: Se esperaba valor de condición");
                            return false;
                        }
                        CurrentInstruction.Value = comando;
                    }
                    else if(CurrentInstruction.Operator == null)
                    {
                        // Symbols and words map to short codes; only ==, < and > also have word
                        // forms.
                        String op;
                        switch (comando)
                        {
                            case "==":
                            case "igual":
                                op = "eq";
                                break;
                            case "!=":
                                op = "neq";
                                break;
                            case "<":
                            case "menor":
                                op = "lt";
                                break;
                            case "<=":
                                op = "let";
                                break;
                            case ">":
                            case "mayor":
                                op = "gt";
                                break;
                            case ">=":
                                op = "get";
                                break;
                            default:
                                CadenaError.Append("6: Se esperaba operador");
                                return false;
                        }
                        CurrentInstruction.Operator = op;
                    }
                    else if (CurrentInstruction.Comparator == null)
                    {
                        // The comparator must parse as an int for piso and personas and as a
                        // DateTime for hora. It is stored as the lowercased token text, not as the
                        // parsed value.
                        switch (CurrentInstruction.Value)
                        {
                            case "piso":
                            case "personas":
                                if (!Int32.TryParse(comando, out _))
                                {
                                    CadenaError.Append("6: Se esperaba número");
                                    return false;
                                }
                                break;
                            case "hora":
                                if (!DateTime.TryParse(comando, out _))
                                {
                                    CadenaError.Append("6: Se espeaba hora");
                                    return false;
                                }
                                break;
                        }
                        CurrentInstruction.Comparator = comando;
                        // The finished IF or WHILE becomes the innermost block; it joins a
                        // children list only when it is closed.
                        if (ConditionalInstruction != null)
                        {
                            CurrentInstruction.parent = ConditionalInstruction;
                        }
                        ConditionalInstruction = CurrentInstruction;
                        IfCondition = false;
                    }

                }
                else if (finRepetir)
                {
                    // The word after fin must name the innermost block. REPEAT and WHILE are
                    // closed below. An IF waits for the next token to see whether otro follows. An
                    // ELSE is stored as the fallback, and its IF is then closed.
                    switch (ConditionalInstruction.Type)
                    {
                        case Instruction.InstructionType.REPEAT:
                            if (!comando.Equals("repetir"))
                            {
                                CadenaError.Append("6: Se esperaba fin de repetir");
                                return false;
                            }
                            break;
                        case Instruction.InstructionType.IF:
                            if (!comando.Equals("si"))
                            {
                                CadenaError.Append("6: Se esperaba fin de si");
                                return false;
                            } else
                            {
                                ExpectElse = true;
                                finRepetir = false;
                                contador++;
                                continue;
                            }
                        case Instruction.InstructionType.WHILE:
                            if (!comando.Equals("mientras"))
                            {
                                CadenaError.Append("6: Se esperaba fin de mientras");
                                return false;
                            }
                            break;
                        case Instruction.InstructionType.ELSE:
                            if (!comando.Equals("otro"))
                            {
                                CadenaError.Append("6: Se esperaba fin de otro");
                                return false;
                            }
                            else
                            {
                                // The ELSE was opened with the IF as parent. It becomes the IF's
                                // fallback rather than a child, and it is re-pointed at the IF's
                                // parent; the IF then becomes the block closed below.
                                Instruction parent = ConditionalInstruction.parent;
                                parent.fallback = ConditionalInstruction;
                                ConditionalInstruction.parent = parent.parent;
                                ConditionalInstruction = parent;
                            }
                            break;
                    }
                    // Pop: the closed block joins its enclosing block's children or the top-level
                    // list, and its parent becomes the innermost block.
                    if (ConditionalInstruction.parent != null)
                    {
                        ConditionalInstruction.parent.children.Add(ConditionalInstruction);
                        ConditionalInstruction = ConditionalInstruction.parent;
                    }
                    else
                    {
                        instructions.Add(ConditionalInstruction);
                        ConditionalInstruction = null;
                    }
                    finRepetir = false;
                }
                else if (NuevoSlot)
                {
                    // A REPEAT takes the number as its loop count and only now opens as the
                    // innermost block. An OUTPUT takes it as its repeat count and is placed at
                    // once in the innermost block or the top-level list.
                    if (int.TryParse(Token, out int ires))
                    {
                        if (CurrentInstruction != null)
                        {
                            if (CurrentInstruction.Type == Instruction.InstructionType.REPEAT)
                            {
                                CurrentInstruction.Iterations = ires;
                                if (ConditionalInstruction != null)
                                {
                                    CurrentInstruction.parent = ConditionalInstruction;
                                }
                                ConditionalInstruction = CurrentInstruction;
                            }
                            else if (CurrentInstruction.Type == Instruction.InstructionType.OUTPUT)
                            {
                                CurrentInstruction.Iterations = ires;
                                if (ConditionalInstruction != null)
                                {
                                    ConditionalInstruction.children.Add(CurrentInstruction);
                                    CurrentInstruction.parent = ConditionalInstruction;
                                } else
                                {
                                    instructions.Add(CurrentInstruction);
                                }
                            }
                        }
                    }
                    else
                    {
                        CadenaError.Append("6: Error se esperaba numero entre 1 y 10");
                        return false;
                    }
                    NuevoSlot = false;
                }
                else
                {
                    if (contador == Tokens.Length - 1 && comando != "fin" && comando != "f")
                    {
                        CadenaError.Append("5: Error se esperaba instruccion o Fin ");
                        return false;
                    }
                    switch (comando)
                    {
                        case "inicio":
                        case "i":
                            if (contador == 0)
                            {
                                StrSlotAux.Append("I");
                                break;
                            }
                            CadenaError.Append("3: Error se esperaba Inicio");
                            return false;
                        // Moves become OUTPUT nodes whose Value is up, down or pause, and the
                        // count is read from the next token.
                        case "sub":
                        case "sube":
                        case "s":
                            {
                                CurrentInstruction = makeOutputInstruction("up");
                                NuevoSlot = true;
                                break;
                            }
                        case "baj":
                        case "baja":
                        case "b":
                            {
                                CurrentInstruction = makeOutputInstruction("down");
                                NuevoSlot = true;
                                break;
                            }
                        case "pausa":
                        case "p":
                            {
                                CurrentInstruction = makeOutputInstruction("pause");
                                NuevoSlot = true;
                                break;
                            }
                        case "fin":
                        case "f":
                            {
                                // Inside a block, fin starts a close and the next word must name
                                // the block. As the last token outside any block, it ends the
                                // program. Anywhere else outside a block, it sets ExpectEnd.
                                if (ConditionalInstruction != null)
                                {
                                    finRepetir = true;
                                    break;
                                }
                                else if (contador == Tokens.Length - 1)
                                {
                                    StrSlotAux.Append("E1F");
                                    break;
                                }
                                else
                                {
                                    ExpectEnd = true;
                                    break;
                                }
                            }
                        case "repetir":
                            {
                                // The REPEAT is not the innermost block until its count arrives.
                                CurrentInstruction = new Instruction();
                                CurrentInstruction.Type = Instruction.InstructionType.REPEAT;
                                CurrentInstruction.children = new List<Instruction>();
                                NuevoSlot = true;
                                break;
                            }
                        case "si":
                            {
                                CurrentInstruction = new Instruction();
                                CurrentInstruction.Type = Instruction.InstructionType.IF;
                                CurrentInstruction.children = new List<Instruction>();
                                IfCondition = true;
                                break;
                            }
                        // A WHILE reads its condition and closes like an IF, but with no otro
                        // step.
                        case "mientras":
                            {
                                CurrentInstruction = new Instruction();
                                CurrentInstruction.Type = Instruction.InstructionType.WHILE;
                                CurrentInstruction.children = new List<Instruction>();
                                IfCondition = true;
                                break;
                            }
                        default:
                            CadenaError.Append("2: Error palabra desconocida");
                            return false;
                    }
                }
                contador++;
            }
            // A block still open at the end: the last fin started its close, not the program's.
            if (ConditionalInstruction != null)
            {
                CadenaError.Append("5: Error se esperaba instruccion o Fin");
                return false;
            }
            // Every successful program gets an extra top-level pause of 1 after its own
            // instructions.
            Instruction pauseInstruction = makeOutputInstruction("pause");
            pauseInstruction.Iterations = 1;
            instructions.Add(pauseInstruction);
            return true;
        }

        /// <summary>
        /// Iterations is left at 0 here, so each caller sets it afterwards.
        /// </summary>
        public Instruction makeOutputInstruction(string output)
        {
            return new Instruction{ Type = Instruction.InstructionType.OUTPUT, Value = output };
        }

    }
}
