/*
 * Tests the database side: the three FiltrPisemnost conditions on the
 * ZobrazeniPisemnostFunkceZasilka view, the ZasilkaServis state changes with their history rows,
 * storing an attachment and reading it back, and decrypting a stored password. Most tests insert
 * their own rows through Pomoc and read results through fresh data contexts, so they see only what
 * was actually written to the database.
 */
using System;
using System.Data.Linq;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Belvanor.Spisovka.AppLibrary.Filtry;
using Belvanor.Spisovka.AppLibrary.Servis;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.TISNet.AppLibrary.Obecne;
using Xunit;

namespace Podatelna.Tests
{
    /// <summary>
    /// Databázová strana (Belvanor.Spisovka, Belvanor.TISNet) nad MariaDB přes zástupce SQL Serveru.
    /// </summary>
    public class DatabazeTests
    {
        [Fact]
        public void FiltryVyberouSpravneZasilkyZPohledu()
        {
            Guid p;
            // kOdeslani has no owner box, so JeDsKOdeslani accepts it for any dbId through its
            // DbIDOwn == null branch, while the copy owned by jin0001 must be left out for
            // tst0001. prijata and prenesena differ only in stav, 60 against 61, and the
            // assertions expect only stav 60 to count as received.
            Guid kOdeslani = Pomoc.VlozitZasilku(100, 30, null, null, null, out p);
            Guid kOdeslaniJineSchranky = Pomoc.VlozitZasilku(100, 30, null, "jin0001", null, out p);
            Guid odeslana = Pomoc.VlozitZasilku(100, 44, "T-ODESL", "tst0001", DateTime.Now, out p);
            Guid prijata = Pomoc.VlozitZasilku(510, 60, "T-PRIJ", "tst0001", DateTime.Now, out p);
            Guid prenesena = Pomoc.VlozitZasilku(510, 61, "T-PREN", "tst0001", DateTime.Now, out p);
            Guid[] vsechny = { kOdeslani, kOdeslaniJineSchranky, odeslana, prijata, prenesena };

            using (var db = new SpisovkaDataContext())
            {
                var pohled = db.ZobrazeniPisemnostiFunkceZasilka;
                // Intersect with vsechny drops rows that other tests left in the database, so only
                // these five ids are compared. A wrong stav, type or owner check would add or lose
                // an id here.
                Assert.Equal(new[] { kOdeslani }, pohled.Where(FiltrPisemnost.JeDsKOdeslani<ZobrazeniPisemnostFunkceZasilka>("tst0001"))
                    .Select(z => z.IdZasilky).ToList().Intersect(vsechny));
                Assert.Equal(new[] { odeslana }, pohled.Where(FiltrPisemnost.JeDsOdeslana<ZobrazeniPisemnostFunkceZasilka>("tst0001"))
                    .Select(z => z.IdZasilky).ToList().Intersect(vsechny));
                Assert.Equal(new[] { prijata }, pohled.Where(FiltrPisemnost.JeDsKPreneseni<ZobrazeniPisemnostFunkceZasilka>("tst0001"))
                    .Select(z => z.IdZasilky).ToList().Intersect(vsechny));
            }
        }

        [Fact]
        public void SluzbyZasilekMeniStavAZapisujiHistorii()
        {
            Guid p;
            Guid vypravena = Pomoc.VlozitZasilku(100, 30, "T-VYPR", "pd7a2k3", null, out p);
            Guid prijata = Pomoc.VlozitZasilku(510, 60, "T-PRIJ2", "mu9b4x2", DateTime.Now, out p);
            using (var db = new SpisovkaDataContext())
            {
                // Each service gets its own data context, and the assertions read through new
                // contexts, so they pass only if the services submit their changes themselves.
                ZasilkaServis.ZasilkaNastavitVypravenaDoDs(db, vypravena, Pomoc.Funkce1);
                ZasilkaServis.ZasilkaPrenestDoPodatelny(db, new[] { prijata }, Pomoc.Funkce2);
            }

            Zasilka z = Pomoc.Zasilka(vypravena);
            Assert.Equal((byte)40, z.Stav);
            Assert.NotNull(z.DatumOdeslani);
            // The dispatched zasilka must have exactly one history record, of type 440. For the
            // received one, only the single record of type 461 is checked, by its text, so other
            // records may exist beside it.
            Assert.Equal(new[] { 440 }, Pomoc.Historie(vypravena).Select(h => h.TypZmeny));
            Assert.Equal((byte)61, Pomoc.Zasilka(prijata).Stav);
            Assert.Equal("Zásilka přenesena do podatelny", Pomoc.Historie(prijata).Single(h => h.TypZmeny == 461).Popis);
        }

        [Fact]
        public void UlozenaPrilohaSeVratiZUloziste()
        {
            // The pisemnost and its attachment exist only in memory here. The test reads the
            // content back by the attachment's Id, so it expects the store to key files by that Id
            // and keep the name.
            var pisemnost = new Pisemnost() { Id = Guid.NewGuid() };
            var priloha = new PrilohaPisemnosti() { Id = Guid.NewGuid(), Nazev = "dopis.pdf", Item = Encoding.UTF8.GetBytes("obsah dopisu") };
            pisemnost.PrilohyPisemnosti.Add(priloha);
            using (var db = new SpisovkaDataContext())
            {
                PisemnostServis.UlozitDataPrilohDoslePisemnosti(db, pisemnost, null);

                Binary data = null;
                string nazev = null;
                // DejSouborZUlozisteTISu fills data and name through ref parameters, so both start
                // as null and are checked after the call.
                db.DejSouborZUlozisteTISu(priloha.Id, ref data, ref nazev);
                Assert.Equal("obsah dopisu", Encoding.UTF8.GetString(data.ToArray()));
                Assert.Equal("dopis.pdf", nazev);
            }
        }

        [Fact]
        public void UlozeneSifrovaneHesloSeRozsifrujeAPoskozeneNe()
        {
            string dbId, login, heslo, certifikat;
            // Reads the seeded user whose stored password is encrypted.
            // NacistPrihlasovaciUdajeDoDs uses First, so it throws if that user has no row.
            UzivatelServis.NacistPrihlasovaciUdajeDoDs(new Guid("11111111-0000-4000-8000-000000000201"), out dbId, out login, out heslo, out certifikat);
            Assert.True(Sifrovani.JeSifrovano(heslo));
            Assert.Equal("Heslo5678", Sifrovani.Decrypt(heslo));

            // A well-formed Base64 payload of 32 zero bytes after the ENC: prefix must make
            // Decrypt throw CryptographicException instead of returning text.
            Assert.Throws<CryptographicException>(() => Sifrovani.Decrypt("ENC:" + Convert.ToBase64String(new byte[32])));
        }
    }
}
