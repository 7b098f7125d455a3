/*
 * Tests the library's mailbox lookup, login-owner data and conversions between ISDS service types
 * and the library's own types. The static constructor sends all NLog output to one in-memory
 * target, so tests can count and read the messages the library logs. The instance constructor
 * resets the user ids, loads the web service addresses from the database and clears that shared
 * log before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.Podatelna.DsLibrary;
using Belvanor.Podatelna.DsLibrary.Akce;
using Belvanor.Podatelna.DsLibrary.Data;
using Belvanor.Podatelna.DsLibrary.Prevod;
using Belvanor.Podatelna.DsLibrary.Vycty;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.TISNet.AppLibrary;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Podatelna.Tests
{
    /// <summary>
    /// Volání knihovny pro jiné programy (jako examples/Priklad) proti zástupci ISDS a jejich převody.
    /// </summary>
    public class VyhledaniTests
    {
        /// <summary>
        /// Only the message text is kept, so tests can match logged lines directly with StartsWith
        /// or count them.
        /// </summary>
        private static readonly MemoryTarget zpravy = new MemoryTarget() { Layout = "${message}" };

        /// <summary>
        /// Runs once for the class and replaces the global LogManager configuration, so every
        /// library logger of any level writes into the memory target.
        /// </summary>
        static VyhledaniTests()
        {
            var nastaveni = new LoggingConfiguration();
            nastaveni.AddRuleForAllLevels(zpravy);
            LogManager.Configuration = nastaveni;
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test.
        /// </summary>
        public VyhledaniTests()
        {
            Nastaveni.IdUzivatele = null;
            EngineAplikace.IdUzivatele = Pomoc.Uzivatel1;
            Nastaveni.NacistAdresyDsWebovychSluzebZDatabaze(Pomoc.WsSada);
            // The target is static and shared by all tests, so without clearing, the log counts
            // asserted below would include earlier tests' messages.
            zpravy.Logs.Clear();
        }

        [Fact]
        public void VyhledaniPodleIdNajdeSchrankuNeboOhlasiZeNeni()
        {
            Adresat adresat = VyhledaniDsSchranky.VyhledatPodleDbID("mu9b4x2");
            Assert.Equal("Obecní úřad Dolní Lhota", adresat.Nazev);
            Assert.Equal("Dolní Lhota", adresat.Obec);
            Assert.Equal(654321m, adresat.IC);
            Assert.Equal("mu9b4x2", adresat.DbID);

            // An unknown id returns null instead of throwing, and the library logs exactly one
            // message whose text begins with the ISDS status code.
            Assert.Null(VyhledaniDsSchranky.VyhledatPodleDbID("zzzzzzz"));
            Assert.StartsWith("ISDS (0002)", zpravy.Logs.Single());
        }

        [Fact]
        public void VyhledaniPodleAdresataVratiNalezeneAOhlasiZadneIPrilisMnoho()
        {
            // A search with one hit returns that mailbox and logs nothing.
            Assert.Equal("pa5lhk1", VyhledaniDsSchranky.VyhledatPodleAdresata(TypyDsSchranek.PO, new Adresat() { Nazev = "Alfa" }, null).Single().DbID);
            Assert.Empty(zpravy.Logs);

            // No hit gives an empty list plus one logged message.
            Assert.Empty(VyhledaniDsSchranky.VyhledatPodleAdresata(TypyDsSchranek.PO, new Adresat() { Nazev = "Omega" }, null));
            Assert.Single(zpravy.Logs);

            // Three hits for a town are still returned, but the library logs another message,
            // raising the total to two.
            Assert.Equal(3, VyhledaniDsSchranky.VyhledatPodleAdresata(TypyDsSchranek.PO, new Adresat() { Obec = "Lhotka" }, null).Count);
            Assert.Equal(2, zpravy.Logs.Count);
        }

        [Fact]
        public void VlastnikAUzivatelPrihlaseneSchranky()
        {
            Nastaveni.IdUzivatele = Pomoc.Uzivatel1;
            Assert.Equal("pd7a2k3", Nastaveni.DbOwnerInfo.dbID);
            Assert.Equal("Městský úřad Horní Lhota", Nastaveni.DbOwnerInfo.firmName);
            Assert.Equal("Nováková", Nastaveni.DbUserInfo.pnLastName);
            Assert.True(Nastaveni.JeNactenVlastnik);
            // Reloading the owner info must leave it marked as loaded.
            Nastaveni.ObnovDbOwnerInfo();
            Assert.True(Nastaveni.JeNactenVlastnik);
        }

        [Fact]
        public void PrevodVlastnikaSchrankyNaAdresataAZpet()
        {
            // "12a" splits into number 12 and letter 'a', the four-digit zip is dropped (Psc
            // null), and "00123456" loses its leading zeros as decimal 123456.
            Adresat a = VlastnikDsSchranky.Prevest(new tDbOwnerInfo() { adNumberInStreet = "12a", adNumberInMunicipality = "1", adZipCode = "5432", ic = "00123456" });
            Assert.Equal(12, a.CisloOrientacni);
            Assert.Equal('a', a.ZnakOrientacni);
            Assert.Equal(1, a.CisloDomovni);
            Assert.Null(a.Psc);
            Assert.Equal(123456m, a.IC);

            // In the other direction Posta fills adCity and the numbers become plain strings.
            tDbOwnerInfo v = VlastnikDsSchranky.Prevest(new Adresat() { Posta = "Lhota u Brna", CisloDomovni = 5, CisloOrientacni = 7, IC = 123, Psc = "54321" });
            Assert.Equal("Lhota u Brna", v.adCity);
            Assert.Equal("5", v.adNumberInMunicipality);
            Assert.Equal("7", v.adNumberInStreet);
            Assert.Equal("123", v.ic);
            Assert.Equal("54321", v.adZipCode);
        }

        [Fact]
        public void PrehledyZpravADorucenkaDajiTexty()
        {
            var zaznam = new tRecord()
            {
                dmID = "1", dbIDSender = "pd7a2k3", dmSender = "Horní Lhota", dbIDRecipient = "mu9b4x2", dmRecipient = "Dolní Lhota",
                dmAnnotation = "Žádost", dmMessageStatus = "4", dmDeliveryTime = new DateTime(2026, 3, 5, 9, 7, 0)
            };
            var seznam = new List<NahledZpravy>() { NahledZpravy.Prevest(zaznam) };
            string nl = Environment.NewLine;
            // Compact form is the id, a newline, then date and time with unpadded day, month and
            // hour, followed by the sender for received or the recipient for sent messages.
            Assert.Equal("1" + nl + "5.3.2026 9:07 Horní Lhota: Žádost", new PrehledPrijatychZprav(seznam).TextSeznam(true));
            Assert.Equal("1" + nl + "5.3.2026 9:07 Dolní Lhota: Žádost", new PrehledOdeslanychZprav(seznam).TextSeznam(true));
            Assert.StartsWith("1" + nl + nl + "Od: Horní Lhota (pd7a2k3)" + nl + "Předmět: Žádost", new PrehledPrijatychZprav(seznam).TextSeznam(false));
            Assert.StartsWith("1" + nl + nl + "Komu: Dolní Lhota (mu9b4x2)", new PrehledOdeslanychZprav(seznam).TextSeznam(false));
            // An empty list gives a fixed text instead of an empty string.
            Assert.Equal("Žádné zprávy", new PrehledOdeslanychZprav(new List<NahledZpravy>()).TextSeznam(false));

            NahledDorucenky dorucenka = NahledDorucenky.Prevest(new tDelivery()
            {
                dmDm = new tDeliveryDmDm() { dmID = "2", dbIDSender = "pd7a2k3", dmRecipient = "Dolní Lhota" },
                dmMessageStatus = "7",
                dmEvents = new tEventsArray() { dmEvent = new[] { new tEvent() { dmEventDescr = "EV0: podána" } } }
            });
            // Status "7" converts to Prectena.
            Assert.Equal(StavyDatovychZprav.Prectena, dorucenka.Stav);
            Assert.Equal("2", dorucenka.Id);
            Assert.Equal("EV0: podána", dorucenka.Udalosti[0].Value);
        }
    }
}
