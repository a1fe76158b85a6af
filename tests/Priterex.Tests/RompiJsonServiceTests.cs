/*
 * Checks that the JSON-backed program store keeps its in-memory list and its files in step. Each
 * test works in a fresh random folder under the temp path, which Dispose deletes with everything
 * in it. The service gives ids on first save, writes one file per program named by its id, and a
 * new service on the same folder reads those files back.
 */
using System;
using System.IO;
using Rompi.Model;
using Rompi.Service;
using Xunit;

namespace Priterex.Tests
{
    public class RompiJsonServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void SavesGetsListsDeletesAndReloads()
        {
            RompiDataService service = new RompiJsonService(folder);
            var uno = new Programa { Nombre = "uno", Codigo = "inicio sube 1 fin" };
            var dos = new Programa { Nombre = "dos", Codigo = "inicio baja 1 fin" };
            service.SavePrograma(uno);
            service.SavePrograma(dos);
            dos.Codigo = "inicio pausa 2 fin";
            // Saving a program that already has an id updates it in place, so the count stays at
            // 2.
            service.SavePrograma(dos);

            Assert.Equal(2, dos.Id);
            Assert.True(File.Exists(Path.Combine(folder, "programa2.json")));
            Assert.Equal(2, service.Programas.Count);
            // GetPrograma hands back the very object that was saved, not a copy.
            Assert.Same(uno, service.GetPrograma(1));

            service.DeletePrograma(uno);
            Assert.False(File.Exists(Path.Combine(folder, "programa1.json")));
            Assert.Null(service.GetPrograma(1));

            // The new instance sees only what is on disk: program 2 with its updated code.
            Programa leido = Assert.Single(new RompiJsonService(folder).Programas);
            Assert.Equal((2, "dos", "inicio pausa 2 fin"), (leido.Id.Value, leido.Nombre, leido.Codigo));
        }

        [Fact]
        public void NextIdFollowsHighestKept()
        {
            RompiDataService service = new RompiJsonService(folder);
            var programas = new[] { new Programa(), new Programa(), new Programa() };
            foreach (Programa programa in programas)
                service.SavePrograma(programa);

            service.DeletePrograma(programas[1]);
            var nuevo = new Programa();
            service.SavePrograma(nuevo);

            // Ids 1, 2 and 3 are given out; after 2 is deleted the highest kept is 3, so the next
            // is 4 and the gap is not reused.
            Assert.Equal(4, nuevo.Id);
        }
    }
}
