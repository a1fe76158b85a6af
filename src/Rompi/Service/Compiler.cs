/*
 * Compiles a flat command language into a compact string of letter codes and numbers. Callers set
 * the source with setCadena, run compilar, then read getCodigo or getErrores, and the
 * StringBuilder fields carry that state between calls, so setCadena must come first. makeSlots
 * walks the space-separated tokens once and turns each command and its number into code text. It
 * buffers the body of a single repetir block so the body can be copied out as many times as its
 * count once the block closes. A compile stops at the first error with a numbered message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Rompi.Service
{
    public class Compiler
    {
        /// <summary>
        /// Source text; makeSlots rewrites it in place, turning line breaks and tabs into spaces,
        /// so after compilar it no longer holds exactly what setCadena was given.
        /// </summary>
        private StringBuilder CadenaPrograma;
        private StringBuilder CadenaError;
        private StringBuilder CadenaCodigo;
        private int fin;

        /// <summary>
        /// Creates the source buffer on the first call and empties it on later ones, so one
        /// instance can compile many programs in turn; a null Cadena throws on the ToString call.
        /// </summary>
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
        /// CadenaError is created only inside compilar, so calling this before any compile throws
        /// on the null builder.
        /// </summary>
        public string getErrores()
        {
            return CadenaError.ToString();
        }

        /// <summary>
        /// After a failure this holds whatever was emitted before the error. An empty-program
        /// failure does not reset it at all, so it can still show an earlier compile's result.
        /// </summary>
        public string getCodigo()
        {
            return CadenaCodigo.ToString();
        }

        /// <summary>
        /// Blank source fails with error 1 before any tokenizing; otherwise the result of makeSlots
        /// is returned, true with code ready or false with a message ready.
        /// </summary>
        public bool compilar()
        {
            if (CadenaPrograma.ToString().Trim().Length == 0)
            {
                CadenaError = new StringBuilder("1: Error Programa vacio");
                return false;
            }
            return makeSlots();
        }

        /// <summary>
        /// Letters emitted: i gives I, s gives D, b gives C and p gives E, each of the last three
        /// followed by its number, and the final fin gives E1F. For example, "i s 3 p 2 f" emits I,
        /// D, 3, E, 2 and E1F, giving ID3E2E1F.
        /// </summary>
        private bool makeSlots()
        {
            // Body of the open repetir block, collected here instead of in CadenaCodigo until the
            // block closes.
            StringBuilder StrSlot = new StringBuilder();
            // True when the next nonempty token must be the number for the command just read.
            bool NuevoSlot = false;
            bool repetirSlot = false;
            // Set by a fin inside a repetir; the next token must then be repetir to close the
            // block.
            bool finRepetir = false;
            // Loop count of the open repetir, null until its number is read and again after the
            // block closes.
            int? vRepetir = null;
            // Index of the current token in Tokens: every token, empty or not, advances it exactly
            // once, so comparing it with Tokens.Length - 1 finds the last token.
            int contador = 0;

            CadenaError = new StringBuilder();
            CadenaCodigo = new StringBuilder();

            // Newlines, carriage returns and tabs become spaces so one Split on space separates
            // every token. Space at either end is trimmed; runs of spaces inside leave empty
            // tokens, which still count toward contador.
            CadenaPrograma.Replace("\n", " ");
            CadenaPrograma.Replace("\r", " ");
            CadenaPrograma.Replace("\t", " ");
            
            string[] Tokens = CadenaPrograma.ToString().Trim().Split(" ");

            foreach (string Token in Tokens)
            {
                // Output of this token alone, routed to StrSlot or CadenaCodigo once the token is
                // handled.
                StringBuilder StrSlotAux = new StringBuilder();
         
                if (Token.Trim().Length == 0)
                {
                    contador++;
                }
                else
                {
                    if (NuevoSlot)
                    {
                        if (int.TryParse(Token, out _))
                        {
                            // A number is never the last token: the program must end at fin.
                            if (contador == Tokens.Length - 1)
                            {
                                CadenaError.Append("5: Error se esperaba instruccion o Fin ");
                                return false;
                            }
                            // The first number after repetir is the loop count, not a command
                            // argument.
                            if (repetirSlot && vRepetir == null)
                            {
                                vRepetir = int.Parse(Token);
                            }
                            else
                            {
                                // Command arguments are emitted as the token text itself, right
                                // after their letter.
                                StrSlotAux.Append(Token);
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
                        // Commands are matched case-insensitively. A number reaching this branch,
                        // where a command is expected, fails in the default case.
                        String comando = Token.ToLower();
                        // The last token must be fin or f. For example, "i s 3 p" fails here at "p",
                        // so trailing text after fin is caught too.
                        if (contador == Tokens.Length - 1 && comando != "fin" && comando != "f")
                        {
                            CadenaError.Append("5: Error se esperaba instruccion o Fin ");
                            return false;
                        }
                        else if (finRepetir && comando != "repetir")
                        {
                            // After a fin inside repetir, only the word repetir may follow to
                            // finish the close.
                            CadenaError.Append("6: Error se esperaba instruccion o Fin Repetir ");
                            return false;
                        }
                        else
                        {
                            switch (comando)
                            {
                                case "inicio":
                                case "i":
                                    // Inicio is accepted only as the very first token.
                                    if (contador == 0)
                                    {
                                        StrSlotAux.Append("I");
                                        break;
                                    }
                                    // Inicio anywhere but the first token is rejected.
                                    CadenaError.Append("3: Error se esperaba Inicio");
                                    return false;
                                case "sub":
                                case "s":
                                    {
                                        StrSlotAux.Append("D");
                                        NuevoSlot = true;
                                        break;
                                    }
                                case "baj":
                                case "b":
                                    {
                                        StrSlotAux.Append("C");
                                        NuevoSlot = true;
                                        break;
                                    }
                                case "pausa":
                                case "p":
                                    {
                                        StrSlotAux.Append("E");
                                        NuevoSlot = true;
                                        break;
                                    }
                                case "fin":
                                case "f":
                                    {
                                        // Inside a repetir, fin only marks the close: nothing is
                                        // emitted, and the following repetir finishes the block.
                                        if (repetirSlot)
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
                                            CadenaError.Append("4: Error fin debe ser último");
                                            return false;
                                        }
                                    }
                                // Closes the open block after its fin, or else opens a new one.
                                // For "i repetir 2 s 1 f repetir f", the body D1 is buffered and
                                // then appended twice, giving ID1D1E1F. A count of zero or less
                                // appends nothing, since the copy loop does not run.
                                case "repetir":
                                    {
                                        if (repetirSlot && finRepetir)
                                        {
                                            for (int i = 0; i < vRepetir; i++)
                                            {
                                                CadenaCodigo.Append(StrSlot);
                                            }
                                            // Reset so a later repetir starts with an empty body
                                            // and no count.
                                            StrSlot = new StringBuilder();
                                            repetirSlot = false;
                                            finRepetir = false;
                                            vRepetir = null;
                                            break;
                                        }
                                        else
                                        {
                                            if (repetirSlot)
                                            {
                                                CadenaError.Append("7: Error no se pueden combinar dos repetir");
                                                return false;
                                            }
                                            // NuevoSlot makes the next token the loop count, which
                                            // is stored in vRepetir rather than emitted.
                                            NuevoSlot = true;
                                            repetirSlot = true;
                                            break;
                                        }
                                    }
                                default:
                                    // Unknown words and misplaced numbers both end the compile
                                    // here.
                                    CadenaError.Append("2: Error palabra desconocida");
                                    return false;
                            }
                        }
                    }
                    // While a repetir is open, each token's output goes to the block buffer. The
                    // closing repetir has already cleared repetirSlot, so its empty output goes to
                    // CadenaCodigo.
                    if (repetirSlot)
                    {
                        StrSlot.Append(StrSlotAux);
                    }
                    else
                    {
                        CadenaCodigo.Append(StrSlotAux);
                    }
                    contador++;
                }
            }
            // A repetir still open at the end: the last fin started its close, not the program's.
            if (repetirSlot)
            {
                CadenaError.Append("6: Error se esperaba instruccion o Fin Repetir ");
                return false;
            }
            return true;
        }
    }
}
