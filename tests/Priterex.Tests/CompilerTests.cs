/*
 * Checks the older compiler end to end: each test feeds a program with setCadena, runs compilar
 * and reads back either the flat code from getCodigo or the one numbered error from getErrores, so
 * setCadena must come before compilar.
 */
using Rompi.Service;
using Xunit;

namespace Priterex.Tests
{
    public class CompilerTests
    {
        [Fact]
        public void CompilesRepeatIntoCodeString()
        {
            var compiler = new Compiler();
            compiler.setCadena("i s 2 repetir 3 s 1 b 1 fin repetir f");

            // The three repeats show up as the same pair of steps written out three times, not as
            // a loop marker.
            Assert.True(compiler.compilar());
            Assert.Equal("ID2D1C1D1C1D1C1E1F", compiler.getCodigo());
        }

        [Fact]
        public void CompilesWindowsLinesEndingInNewline()
        {
            var compiler = new Compiler();
            compiler.setCadena("i\r\ns 1\r\nf\r\n");

            // Passing getErrores as the message makes a failure print why compilation stopped.
            Assert.True(compiler.compilar(), compiler.getErrores());
            Assert.Equal("ID1E1F", compiler.getCodigo());
        }

        [Theory]
        [InlineData("  ", "1: Error Programa vacio")]
        [InlineData("i salta 1 f", "2: Error palabra desconocida")]
        [InlineData("s 1 i f", "3: Error se esperaba Inicio")]
        [InlineData("i f s 1 f", "4: Error fin debe ser último")]
        [InlineData("i s 1 p", "5: Error se esperaba instruccion o Fin ")]
        [InlineData("i s 1", "5: Error se esperaba instruccion o Fin ")]
        [InlineData("i s x f", "6: Error se esperaba numero entre 1 y 10")]
        [InlineData("i repetir 2 s 1 fin s 1 f", "6: Error se esperaba instruccion o Fin Repetir ")]
        [InlineData("i repetir 2 s 1 fin", "6: Error se esperaba instruccion o Fin Repetir ")]
        [InlineData("i repetir 2 repetir 2 s 1 fin repetir fin repetir f", "7: Error no se pueden combinar dos repetir")]
        public void ReportsNumberedError(string programa, string error)
        {
            var compiler = new Compiler();
            compiler.setCadena(programa);

            Assert.False(compiler.compilar());
            // The text is compared exactly, so the trailing space in the code-5 and code-6
            // messages must match.
            Assert.Equal(error, compiler.getErrores());
        }
    }
}
