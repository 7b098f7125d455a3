/*
 * Tests the rules of VlastniPisemnostDsZprava against rows in the database. A delivery receipt
 * written twice must change the zasilka and add history only once. Prevest must reject a pisemnost
 * with no attachments or with too large ones. Prevest must put only the attachments meant for the
 * data box into the message. Each test builds its rows with Pomoc and reads them through the view
 * via Pohled.
 */
using System;
using System.Linq;
using System.Text;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.Podatelna.DsLibrary.Prevod;
using Belvanor.Podatelna.DsLibrary.Properties;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Xunit;

namespace Podatelna.Tests
{
    /// <summary>
    /// Pravidla odesílání a doručenek (VlastniPisemnostDsZprava) nad písemnostmi v databázi.
    /// </summary>
    public class PravidlaTests
    {
        /// <summary>
        /// Single by IdZasilky: the view must give exactly one row per zasilka, or this throws.
        /// </summary>
        private static ZobrazeniPisemnostFunkceZasilka Pohled(SpisovkaDataContext db, Guid idZasilky)
        {
            return db.ZobrazeniPisemnostiFunkceZasilka.Single(z => z.IdZasilky == idZasilky);
        }

        [Fact]
        public void DorucenkaNastaviStavZasilkyPodleStavuZpravyJednou()
        {
            Guid p;
            // Inserted with stav 40 and a DmID, like a message that was already sent. The receipt
            // carries message status 5 and one event text.
            Guid id = Pomoc.VlozitZasilku(100, 40, "T-DOR", "tst0003", DateTime.Now, out p);
            var dorucenka = new tDeliveryMessageOutput()
            {
                dmDelivery = new tDelivery()
                {
                    dmMessageStatus = "5", dmDeliveryTime = DateTime.Now.AddDays(-10), dmAcceptanceTime = DateTime.Now,
                    dmEvents = new tEventsArray() { dmEvent = new[] { new tEvent() { dmEventTime = DateTime.Now, dmEventDescr = "EV4: doručeno fikcí" } } }
                }
            };
            using (var db = new SpisovkaDataContext())
            {
                FunkceUzivatele funkce = db.FunkceUzivatelu.Single(f => f.Id == Pomoc.Funkce1);
                // Called twice, each time with a fresh view row. The assertions expect a single
                // history record, so the second call must add nothing.
                VlastniPisemnostDsZprava.ZapsatDorucenku(db, funkce, Pohled(db, id), dorucenka);
                VlastniPisemnostDsZprava.ZapsatDorucenku(db, funkce, Pohled(db, id), dorucenka);
            }

            Zasilka z = Pomoc.Zasilka(id);
            // The test expects stav 45 for message status 5, a delivery date, and the event text
            // in Poznamka.
            Assert.Equal((byte)45, z.Stav);
            Assert.NotNull(z.DatumDoruceni);
            Assert.Contains("EV4: doručeno fikcí", z.Poznamka);
            Assert.Equal(new[] { "Doručenka - Datová zpráva doručena fikcí" }, Pomoc.Historie(id).Select(h => h.Popis));
        }

        [Fact]
        public void PisemnostBezPrilohNeboNad10MiBSeNeodesle()
        {
            Guid p;
            // bezPriloh gets no attachments. The second call overwrites p, so both attachments
            // below go to velka's pisemnost.
            Guid bezPriloh = Pomoc.VlozitZasilku(100, 30, null, "tst0002", null, out p);
            Guid velka = Pomoc.VlozitZasilku(100, 30, null, "tst0002", null, out p);
            // 6 MiB plus 5 MiB gives 11 MiB. Either file alone stays under the 10 MiB in the test
            // name, so the error is expected only if attachments marked pouzeds and vzdy are both
            // counted toward the limit.
            Pomoc.VlozitPrilohu(p, "a.bin", "pouzeds", new byte[6 * 1024 * 1024]);
            Pomoc.VlozitPrilohu(p, "b.bin", "vzdy", new byte[5 * 1024 * 1024]);
            using (var db = new SpisovkaDataContext())
            {
                var chyba = Assert.Throws<ApplicationException>(() => VlastniPisemnostDsZprava.Prevest(db, Pohled(db, bezPriloh)));
                // Messages are compared with the resource text formatted with 1, so a change to
                // either the resource or its argument breaks this test.
                Assert.Equal(string.Format(Resources.ChybaNezadanyPrilohy, 1), chyba.Message);
                chyba = Assert.Throws<ApplicationException>(() => VlastniPisemnostDsZprava.Prevest(db, Pohled(db, velka)));
                Assert.Equal(string.Format(Resources.ChybaPrekrocenaVelikostPriloh, 1), chyba.Message);
            }
        }

        [Fact]
        public void OdesilajiSeJenPrilohyProDatovouSchranku()
        {
            Guid p;
            Guid id = Pomoc.VlozitZasilku(100, 30, null, "tst0002", null, out p);
            // Three attachments, marked pouzeds, listinne and vzdy. The expected list leaves out
            // papir.txt, so Prevest must drop the attachment marked listinne.
            Pomoc.VlozitPrilohu(p, "hlavni.txt", "pouzeds", Encoding.UTF8.GetBytes("hlavní"));
            Pomoc.VlozitPrilohu(p, "papir.txt", "listinne", Encoding.UTF8.GetBytes("jen na papíře"));
            Pomoc.VlozitPrilohu(p, "dalsi.txt", "vzdy", Encoding.UTF8.GetBytes("další"));
            using (var db = new SpisovkaDataContext())
            {
                tMessageCreateInput zprava = VlastniPisemnostDsZprava.Prevest(db, Pohled(db, id));
                // Names are sorted before comparing, so their order in dmFiles is not checked
                // here. Only the first file must have meta type main.
                Assert.Equal(new[] { "dalsi.txt", "hlavni.txt" }, zprava.dmFiles.Select(f => f.dmFileDescr).OrderBy(n => n));
                Assert.Equal("hlavní", Encoding.UTF8.GetString(zprava.dmFiles.Single(f => f.dmFileDescr == "hlavni.txt").Item));
                Assert.Equal(tFilesArrayDmFileDmFileMetaType.main, zprava.dmFiles[0].dmFileMetaType);
                // The recipient must match the DbID that Pomoc gives every zasilka.
                Assert.Equal("mu9b4x2", zprava.dmEnvelope.dbIDRecipient);
            }
        }
    }
}
