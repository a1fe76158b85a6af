/*
 * A saved program record, which RompiJsonService stores as one JSON file per Id.
 */
namespace Rompi.Model
{
    public class Programa
    {
        public int? Id { get; set; }
        public string Nombre { get; set; }
        public string Codigo { get; set; }

    }
}
