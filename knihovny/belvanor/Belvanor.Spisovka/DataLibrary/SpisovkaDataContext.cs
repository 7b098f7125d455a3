/*
 * Opens LINQ to SQL over the connection configured under the name Spisovka and exposes its tables
 * as properties. It also offers one lookup that copies a stored file's content and name out by Id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.TISNet.DataLibrary;

namespace Belvanor.Spisovka.DataLibrary
{
    /// <summary>
    /// Databáze Spisovka: písemnosti, zásilky, přílohy a úložiště souborů.
    /// </summary>
    public class SpisovkaDataContext : DataContext
    {
        /// <summary>
        /// Static and shared by every instance, so the attribute mapping is built once rather than
        /// once per context.
        /// </summary>
        private static readonly MappingSource mapovani = new AttributeMappingSource();

        public SpisovkaDataContext() : base(AplikaceDataContext.Pripojeni("Spisovka"), mapovani)
        {
        }

        public Table<FunkceUzivatele> FunkceUzivatelu { get { return GetTable<FunkceUzivatele>(); } }
        public Table<PodaciDenik> PodaciDeniky { get { return GetTable<PodaciDenik>(); } }
        public Table<Pisemnost> Pisemnosti { get { return GetTable<Pisemnost>(); } }
        public Table<Zasilka> Zasilky { get { return GetTable<Zasilka>(); } }
        public Table<ZobrazeniPisemnostFunkceZasilka> ZobrazeniPisemnostiFunkceZasilka { get { return GetTable<ZobrazeniPisemnostFunkceZasilka>(); } }
        public Table<UzivatelDs> UzivateleDs { get { return GetTable<UzivatelDs>(); } }
        public Table<SouborUlozisteTISu> UlozisteTISu { get { return GetTable<SouborUlozisteTISu>(); } }

        /// <summary>
        /// Načte obsah a název souboru z úložiště; nenalezený soubor nechá hodnoty beze změny.
        /// </summary>
        public void DejSouborZUlozisteTISu(Guid id, ref Binary data, ref string nazevSouboru)
        {
            // LINQ to SQL turns FirstOrDefault into a single SELECT TOP (1) query filtered on Id,
            // and gives null when no row matches.
            SouborUlozisteTISu soubor = UlozisteTISu.FirstOrDefault(s => s.Id == id);
            if (soubor != null)
            {
                data = soubor.Data;
                nazevSouboru = soubor.NazevSouboru;
            }
        }
    }
}
