// Compiles a program text file with both compilers, then keeps it as a Programa in a folder and
// lists the programs kept there.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Rompi.Model;
using Rompi.Service;

if (args.Length < 2)
{
    Console.WriteLine("Uso: Rompi.Example PROGRAMA CARPETA");
    return 1;
}
string codigo = File.ReadAllText(args[0]);

var compiler = new Compiler();
compiler.setCadena(codigo);
Console.WriteLine(compiler.compilar() ? "Compiler: " + compiler.getCodigo() : "Compiler: " + compiler.getErrores());

var newCompiler = new NewCompiler();
newCompiler.setCadena(codigo);
Console.WriteLine("NewCompiler: " + (newCompiler.compilar()
    ? JsonConvert.SerializeObject(newCompiler.getInstructions(), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Converters = { new StringEnumConverter() } })
    : newCompiler.getErrores()));

RompiDataService service = new RompiJsonService(args[1]);
service.SavePrograma(new Programa { Nombre = Path.GetFileNameWithoutExtension(args[0]), Codigo = codigo });
foreach (Programa programa in service.Programas)
    Console.WriteLine($"{programa.Id}: {programa.Nombre}");
return 0;
