/*
 * Shared helpers for the tests: fixed ids of rows in the demo data, inserts of a pisemnost with
 * one zasilka and of an attachment with its stored content, pointing the static ISDS client at the
 * local service with a login, and reads of a zasilka and of history. Each helper opens and
 * disposes its own data context, so what one helper writes is submitted before the next one reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Belvanor.PDSNet.Common;
using Belvanor.PDSNet.PDSDmInfoWebService.WSKlienti;
using Belvanor.PDSNet.PDSDmOperationsWebService.WSKlienti;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.TISNet.DataLibrary;

namespace Podatelna.Tests
{
    /// <summary>
    /// Data ukázkové podatelny (stubs/demo.sql) a zápis vlastních řádků testů do databáze.
    /// </summary>
    internal static class Pomoc
    {
        /// <summary>
        /// These ids must match rows already present in the demo data. Funkce1 owns every pisemnost
        /// inserted here, and the command-line tests check DemoZasilka after sending.
        /// </summary>
        public static readonly Guid WsSada = new Guid("11111111-0000-4000-8000-000000000001");
        public static readonly Guid Uzivatel1 = new Guid("11111111-0000-4000-8000-000000000101");
        public static readonly Guid Funkce1 = new Guid("11111111-0000-4000-8000-000000000111");
        public static readonly Guid Funkce2 = new Guid("11111111-0000-4000-8000-000000000211");
        public static readonly Guid DemoZasilka = new Guid("11111111-0000-4000-8000-000000000141");

        /// <summary>
        /// Vloží písemnost s jednou zásilkou datovou schránkou; vrátí Id zásilky (Id písemnosti v pisemnostId).
        /// </summary>
        public static Guid VlozitZasilku(int typ, byte stav, string dmId, string dbIdOwn, DateTime? datumOdeslani, out Guid pisemnostId)
        {
            using (var db = new SpisovkaDataContext())
            {
                // Typ comes from the caller and the other fields are fixed. Every zasilka gets
                // ZpusobOdeslani 40 and recipient box mu9b4x2, so the FiltrPisemnost conditions
                // tell these rows apart only by type, stav, DmID and owner.
                var pisemnost = new Pisemnost() { Id = Guid.NewGuid(), Typ = typ, Stav = 10, VlastnikId = Funkce1, Aktivita = 10, Vec = "Test" };
                var zasilka = new Zasilka() { Id = Guid.NewGuid(), Poradi = 1, Typ = 10, Stav = stav, ZpusobOdeslani = 40, Aktivita = 10,
                    DatumVytvoreni = DateTime.Now, DatumOdeslani = datumOdeslani, DmID = dmId, DbID = "mu9b4x2", DbIDOwn = dbIdOwn };
                // Adding the zasilka to the pisemnost's collection lets one InsertOnSubmit store
                // both rows in a single SubmitChanges.
                pisemnost.Zasilky.Add(zasilka);
                db.Pisemnosti.InsertOnSubmit(pisemnost);
                db.SubmitChanges();
                pisemnostId = pisemnost.Id;
                return zasilka.Id;
            }
        }

        /// <summary>
        /// Vloží přílohu písemnosti a její obsah do úložiště.
        /// </summary>
        public static void VlozitPrilohu(Guid pisemnostId, string nazev, string podminka, byte[] obsah)
        {
            using (var db = new SpisovkaDataContext())
            {
                // The attachment row and its store row share the same Id, which is how the stored
                // file is found for the attachment. Both are submitted together.
                var priloha = new PrilohaPisemnosti() { Id = Guid.NewGuid(), PisemnostId = pisemnostId, Nazev = nazev, PodminkaOdeslaniPrilohy = podminka, Aktivita = 10 };
                db.GetTable<PrilohaPisemnosti>().InsertOnSubmit(priloha);
                db.UlozisteTISu.InsertOnSubmit(new SouborUlozisteTISu() { Id = priloha.Id, NazevSouboru = nazev, Data = new Binary(obsah) });
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Klient ISDS přihlášený heslem k zástupci ISDS.
        /// </summary>
        public static void Prihlasit(string login, string heslo)
        {
            // Only the password URLs are set and the certificate path is cleared, so the client
            // signs in with name and password. These values are static and stay in force for every
            // later call until Prihlasit runs again.
            dmOperationsWebServiceKlient.WebServiceUrlPripojeniHeslo = "http://127.0.0.1:8765/DS/dz";
            dmInfoWebServiceKlient.WebServiceUrlPripojeniHeslo = "http://127.0.0.1:8765/DS/dx";
            WebServiceKlient.Login = login;
            WebServiceKlient.Heslo = heslo;
            WebServiceKlient.CestaKSouboruCertifikatu = null;
        }

        /// <summary>
        /// Single throws if no zasilka has this id.
        /// </summary>
        public static Zasilka Zasilka(Guid id)
        {
            using (var db = new SpisovkaDataContext())
                return db.Zasilky.Single(z => z.Id == id);
        }

        /// <summary>
        /// Záznamy historie objektu v pořadí zápisu.
        /// </summary>
        public static List<Historie> Historie(Guid objektId)
        {
            // Ordered by Datum, so Last() returns the newest record. Records with equal Datum have
            // no fixed order.
            using (var db = new AplikaceDataContext())
                return db.Historie.Where(h => h.ObjektId == objektId).OrderBy(h => h.Datum).ToList();
        }
    }
}
