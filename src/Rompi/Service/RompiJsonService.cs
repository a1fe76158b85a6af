/*
 * Stores Programa records as one JSON file per id in a folder and keeps an in-memory list that
 * mirrors those files. The constructor creates the folder if needed and loads every .json file.
 * Lookups, id assignment and the Programas view work on that list, while save and delete also
 * write or remove the file.
 */
using Newtonsoft.Json;
using Rompi.Model;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Rompi.Service
{
    public class RompiJsonService : RompiDataService
    {
        private string _storagePath;

        public RompiJsonService(string storagePath)
        {
            _storagePath = storagePath;

            if (!Directory.Exists(_storagePath))
                Directory.CreateDirectory(_storagePath);

            RefreshCache();
        }

        public void RefreshCache()
        {
            // Clearing first makes the list match the folder exactly; records held only in memory
            // are dropped.
            _programas.Clear();

            string[] files = Directory.GetFiles(_storagePath, "*.json");

            foreach (string filename in files)
            {
                string fileContents = File.ReadAllText(filename);
                // A file that does not parse as a Programa will throw here and abort the whole
                // load. An empty file gives null and is skipped.
                Programa programa = JsonConvert.DeserializeObject<Programa>(fileContents);
                if (programa != null)
                    _programas.Add(programa);
            }
        }

        /// <summary>
        /// Searches the cached list only and returns null when no Id matches.
        /// </summary>
        public Programa GetPrograma(int id)
        {
            return _programas.Find(p => p.Id == id);
        }

        public void SavePrograma(Programa programa)
        {
            bool newEntry = false;

            // A null Id marks a new record: it gets the next id and joins the list after its file
            // is written.
            if (programa.Id == null)
            {
                programa.Id = GetNextId();
                newEntry = true;
            }

            string fileContents = JsonConvert.SerializeObject(programa);

            File.WriteAllText(GetFilename(programa.Id.Value), fileContents);

            // Don't need to write to _programas if it's already there ...

            if (!newEntry)
                return;

            _programas.Add(programa);
        }

        /// <summary>
        /// The list entry is removed by reference, so an equal-looking copy of a cached record
        /// leaves the list unchanged.
        /// </summary>
        public void DeletePrograma(Programa programa)
        {
            // Delete the file

            File.Delete(GetFilename(programa.Id));

            // Remove from our list

            _programas.Remove(programa);
        }

        private List<Programa> _programas = new List<Programa>();

        /// <summary>
        /// A read-only view of the live list, not a copy.
        /// </summary>
        public IReadOnlyList<Programa> Programas { get { return _programas; } }

        /// <summary>
        /// One more than the highest cached id, or 1 when the list is empty; for example, ids 1, 2
        /// and 5 give 6.
        /// </summary>
        private int GetNextId()
        {
            if (_programas.Count == 0)
                return 1;

            int max = _programas.Max(p => p.Id.Value);

            return max + 1;
        }

        /// <summary>
        /// Id 7 maps to programa7.json inside the storage folder.
        /// </summary>
        private string GetFilename(int? id)
        {
            return Path.Combine(_storagePath, $"programa{id}.json");
        }
    }
}
