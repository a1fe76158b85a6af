/*
 * Contract for a store of Programa records: a read-only list, a cache refresh, and lookup by id,
 * save and delete.
 */
using System.Collections.Generic;
using Rompi.Model;

namespace Rompi.Service
{
    public interface RompiDataService
    {
        IReadOnlyList<Programa> Programas { get; }

        void RefreshCache();
        Programa GetPrograma(int id);
        void SavePrograma(Programa programa);
        void DeletePrograma(Programa programa);

    }
}
