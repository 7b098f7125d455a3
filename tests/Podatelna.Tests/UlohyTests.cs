/*
 * Runs the built PodatelnaCmd.exe under mono as a separate process against the database and the
 * ISDS service, then checks the resulting rows and history. The first office uses the exe's own
 * folder and its tisnet.config.json. The second office's config is read from stubs/urad2 and runs
 * from a temporary copy of the folder, made once per distinct config text and reused through
 * adresare. The tests cover sending, receiving and the receipt between two offices, a received
 * message the database rejects, the order of the -p transfer, and runs with no valid arguments or
 * an empty user id.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Belvanor.PDSNet.Common;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.PDSNet.PDSDmOperationsWebService.WSKlienti;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.TISNet.DataLibrary;
using Xunit;

namespace Podatelna.Tests
{
    /// <summary>
    /// Úlohy programu PodatelnaCmd: sestavený exe pod Mono proti MariaDB a zástupci ISDS.
    /// </summary>
    public class UlohyTests
    {
        /// <summary>
        /// Five levels up from the test output folder is taken as the root that holds 001_cmd and
        /// stubs. A different output depth would break every path below.
        /// </summary>
        private static readonly string Koren = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        private static readonly string Cmd = Path.Combine(Koren, "001_cmd/src/Podatelna/Podatelna/cmd/bin/Debug/net48");
        private static readonly string Urad2 = File.ReadAllText(Path.Combine(Koren, "stubs/urad2/tisnet.config.json"));
        /// <summary>
        /// Maps config text to its copied folder, so each config is copied only once per test run.
        /// These folders are not deleted here.
        /// </summary>
        private static readonly Dictionary<string, string> adresare = new Dictionary<string, string>();

        /// <summary>
        /// Spustí PodatelnaCmd.exe (s tisnet.config.json prvního úřadu, nebo v kopii s danou konfigurací) a vrátí jeho výpis.
        /// </summary>
        private static string Spustit(string konfigurace, params string[] argumenty)
        {
            string adresar = Cmd;
            // A null konfigurace keeps adresar as Cmd. On a cache miss, TryGetValue sets adresar
            // to null, and the block replaces it with a new temporary folder.
            if (konfigurace != null && !adresare.TryGetValue(konfigurace, out adresar))
            {
                adresar = Path.Combine(Path.GetTempPath(), "podatelna-" + Guid.NewGuid());
                Directory.CreateDirectory(adresar);
                // Copies only top-level files, not subfolders, and then overwrites
                // tisnet.config.json in the copy.
                foreach (string soubor in Directory.GetFiles(Cmd))
                    File.Copy(soubor, Path.Combine(adresar, Path.GetFileName(soubor)));
                File.WriteAllText(Path.Combine(adresar, "tisnet.config.json"), konfigurace);
                adresare[konfigurace] = adresar;
            }
            // The exe path is quoted in case it contains spaces, but the arguments are joined with
            // spaces and left unquoted.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(adresar, "PodatelnaCmd.exe") + "\" " + string.Join(" ", argumenty))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, StandardOutputEncoding = Encoding.UTF8
            };
            using (Process proces = Process.Start(start))
            {
                // Stderr is appended after the whole stdout, so the returned text holds both
                // streams but not in time order.
                string vystup = proces.StandardOutput.ReadToEnd() + proces.StandardError.ReadToEnd();
                proces.WaitForExit();
                return vystup;
            }
        }

        [Fact]
        public void OdeslaniStazeniADorucenkaMeziDvemaUrady()
        {
            // The first office sends DemoZasilka. The test then expects stav 40, owner pd7a2k3, a
            // DmID and exactly one history record, of type 440.
            Spustit(null, "-o");
            Zasilka odeslana = Pomoc.Zasilka(Pomoc.DemoZasilka);
            Assert.Equal((byte)40, odeslana.Stav);
            Assert.Equal("pd7a2k3", odeslana.DbIDOwn);
            Assert.NotNull(odeslana.DmID);
            Assert.Equal(440, Pomoc.Historie(Pomoc.DemoZasilka).Single().TypZmeny);

            // The second office runs -o twice. Single below expects exactly one received zasilka
            // for the DmID, so the second run must not store the message again.
            Spustit(Urad2, "-o");
            Spustit(Urad2, "-o");
            using (var db = new SpisovkaDataContext())
            {
                // The received copy is found by the sender's DmID and Typ 510. It must carry Vec,
                // cislo jednaci and spisova znacka from the sent message, its own
                // SpisovaZnackaOwn, two attachments and one history record of type 100.
                Zasilka prijata = db.Zasilky.Single(z => z.DmID == odeslana.DmID && z.Pisemnost.Typ == 510);
                Assert.Equal((byte)60, prijata.Stav);
                Assert.Equal("mu9b4x2", prijata.DbIDOwn);
                Assert.Equal("Žádost o součinnost", prijata.Pisemnost.Vec);
                Assert.Equal("SZ-DL-2/2026", prijata.SpisovaZnackaOwn);
                Assert.Equal(odeslana.CisloJednaci, prijata.CisloJednaci);
                Assert.Equal(odeslana.SpisovaZnacka, prijata.SpisovaZnacka);
                PrilohaPisemnosti zadost = prijata.Pisemnost.PrilohyPisemnosti.Single(p => p.Nazev == "zadost.txt");
                Binary obsah = null;
                string nazev = null;
                db.DejSouborZUlozisteTISu(zadost.Id, ref obsah, ref nazev);
                Assert.Equal("Žádáme o součinnost ve věci SZ-45/2026.", Encoding.UTF8.GetString(obsah.ToArray()));
                Assert.Equal(2, prijata.Pisemnost.PrilohyPisemnosti.Count);
                Assert.Equal(100, Pomoc.Historie(prijata.PisemnostId).Single().TypZmeny);
            }

            // The first office runs -o again and picks up the receipt. The test expects stav 47, a
            // delivery date, an EV0 event in Poznamka and a newest history record saying the
            // message was read.
            Spustit(null, "-o");
            odeslana = Pomoc.Zasilka(Pomoc.DemoZasilka);
            Assert.Equal((byte)47, odeslana.Stav);
            Assert.NotNull(odeslana.DatumDoruceni);
            Assert.Contains("EV0", odeslana.Poznamka);
            Assert.Equal("Doručenka - Datová zpráva přečtena", Pomoc.Historie(Pomoc.DemoZasilka).Last().Popis);
        }

        [Fact]
        public void NeulozenaDoslaZpravaNebraniUlozeniDalsi()
        {
            // Sends a message directly through the ISDS client with a one-byte attachment and
            // returns its dmID. It runs as whichever login is set when it is called, here the
            // first office.
            Func<string, string> odeslat = vec => MetodaVstupVystup<dmCreateMessageKlient, tMessageCreateInput, tMessageCreateOutput>.Zpracuj(new tMessageCreateInput()
            {
                dmEnvelope = new tMessageEnvelopeSub() { dbIDRecipient = "mu9b4x2", dmAnnotation = vec },
                dmFiles = new[] { new tFilesArrayDmFile() { dmFileDescr = "a.txt", dmMimeType = "text/plain", Item = new byte[] { 65 } } }
            }).dmID;
            Action<string> prikaz = sql => { using (var db = new SpisovkaDataContext()) db.ExecuteCommand(sql); };
            Pomoc.Prihlasit("podatelna1", "Heslo1234");
            string neulozena = odeslat("Neuložitelná"), dalsi = odeslat("Další");
            // databáze odmítne uložit první z obou zpráv
            prikaz("CREATE TRIGGER OdmitnoutZpravu BEFORE INSERT ON Pisemnost FOR EACH ROW IF NEW.Vec = 'Neuložitelná' THEN SIGNAL SQLSTATE '45000'; END IF");
            // The trigger is created only after both messages were sent. It is dropped in finally,
            // so a failed run does not leave it blocking inserts for later tests.
            try
            {
                Spustit(Urad2, "-o");
            }
            finally
            {
                prikaz("DROP TRIGGER OdmitnoutZpravu");
            }
            using (var db = new SpisovkaDataContext())
            {
                // The rejected message must leave no zasilka row, while the other message from the
                // same run is stored with stav 60. So one failed insert must not stop the run.
                Assert.False(db.Zasilky.Any(z => z.DmID == neulozena));
                Assert.Equal((byte)60, db.Zasilky.Single(z => z.DmID == dalsi).Stav);
            }
        }

        [Fact]
        public void PrenosDoPodatelnyPodleDataOdeslaniJenJednou()
        {
            Guid p;
            // pozdejsi is inserted first but dated later, so insertion order and date order
            // differ, and the history check below shows which order -p follows.
            Guid pozdejsi = Pomoc.VlozitZasilku(510, 60, "T-PREN2", "mu9b4x2", DateTime.Now, out p);
            Guid drivejsi = Pomoc.VlozitZasilku(510, 60, "T-PREN1", "mu9b4x2", DateTime.Now.AddDays(-1), out p);

            // Run twice. Each zasilka must still have exactly one history record (Single), so a
            // second run must skip zasilky already transferred.
            Spustit(Urad2, "-p");
            Spustit(Urad2, "-p");
            Assert.Equal((byte)61, Pomoc.Zasilka(pozdejsi).Stav);
            Assert.Equal((byte)61, Pomoc.Zasilka(drivejsi).Stav);
            // The earlier history Datum on drivejsi shows it was transferred first.
            Assert.True(Pomoc.Historie(drivejsi).Single().Datum < Pomoc.Historie(pozdejsi).Single().Datum);
        }

        [Fact]
        public void BezPlatnychArgumentuNeboSPrazdnymIdNicNedela()
        {
            // Counts all history rows, so any change these runs write shows up as a difference.
            Func<int> pocetZmen = () => { using (var db = new AplikaceDataContext()) return db.Historie.Count(); };
            int pred = pocetZmen();

            // With no arguments or an unknown one, the output must not contain Spouštím, which the
            // test treats as the sign that a task started.
            Assert.DoesNotContain("Spouštím", Spustit(null));
            Assert.DoesNotContain("Spouštím", Spustit(null, "-x"));
            // Replaces the user id in the second office's config with Guid.Empty. The changed text
            // gets its own copied folder. The output must contain exactly four WARN lines, name
            // the empty user id and start no task.
            string vystup = Spustit(Urad2.Replace("11111111-0000-4000-8000-000000000201", Guid.Empty.ToString()), "-o");
            Assert.Equal(4, vystup.Split('\n').Count(r => r.Contains("WARN")));
            Assert.Contains("uzivatelId=00000000-0000-0000-0000-000000000000", vystup);
            Assert.DoesNotContain("Spouštím", vystup);
            Assert.Equal(pred, pocetZmen());
        }
    }
}
