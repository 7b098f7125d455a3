/*
 * Drives the ISDS client against a running ISDS service. One box sends a message with an
 * attachment; the other box lists, downloads and reads it; the sender then fetches the delivery
 * info. A wrong password must give a WebException and no result. Login state lives in static
 * WebServiceKlient properties that Pomoc.Prihlasit overwrites, which is why the assembly attribute
 * turns off parallel test runs.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Belvanor.PDSNet.Common;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.PDSNet.PDSDmInfoWebService.WSKlienti;
using Belvanor.PDSNet.PDSDmOperationsWebService.WSKlienti;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Podatelna.Tests
{
    /// <summary>
    /// Klient ISDS (Belvanor.PDSNet) proti spuštěnému zástupci ISDS.
    /// </summary>
    public class IsdsKlientTests
    {
        [Fact]
        public void ZpravaSPrilohouProjdeOdOdesilateleKPrijemci()
        {
            Pomoc.Prihlasit("podatelna1", "Heslo1234");
            var zprava = new tMessageCreateInput()
            {
                dmEnvelope = new tMessageEnvelopeSub() { dbIDRecipient = "mu9b4x2", dmAnnotation = "Zkouška klienta" },
                dmFiles = new[] { new tFilesArrayDmFile() { dmFileDescr = "a.txt", dmMimeType = "text/plain", Item = Encoding.UTF8.GetBytes("Obsah přílohy") } }
            };
            Exception chyba;
            // The overload with out chyba hands the error back instead of throwing, so a failed
            // call shows as a non-null chyba.
            tMessageCreateOutput vytvorena = MetodaVstupVystup<dmCreateMessageKlient, tMessageCreateInput, tMessageCreateOutput>.Zpracuj(zprava, out chyba);
            Assert.Null(chyba);
            Assert.Equal("0000", vytvorena.dmStatus.dmStatusCode);

            Pomoc.Prihlasit("podatelna2", "Heslo5678");
            // The list spans one hour either side of now, so the message just sent falls inside
            // it. Messages from other runs may also appear, hence Contains rather than an exact
            // match.
            tListOfMessOutput seznam = MetodaVstupVystup<dmGetListOfReceivedMessagesKlient, tListOfFReceivedInput, tListOfMessOutput>.Zpracuj(
                new tListOfFReceivedInput() { dmFromTime = DateTime.Now.AddHours(-1), dmToTime = DateTime.Now.AddHours(1), dmStatusFilter = "-1" });
            // pd7a2k3 is expected as the sender box, so it must belong to the first login.
            Assert.Contains(seznam.dmRecords.dmRecord, r => r.dmID == vytvorena.dmID && r.dbIDSender == "pd7a2k3");

            tMessDownOutput stazena = MetodaVstupVystup<dmMessageDownloadKlient, tIDMessInput, tMessDownOutput>.Zpracuj(new tIDMessInput() { dmID = vytvorena.dmID });
            tFilesArrayDmFile soubor = stazena.dmReturnedMessage.dmDm.dmFiles.Single();
            Assert.Equal("a.txt", soubor.dmFileDescr);
            Assert.Equal("Obsah přílohy", Encoding.UTF8.GetString(soubor.Item));

            Pomoc.Prihlasit("podatelna1", "Heslo1234");
            // The sender logs in again, and the test expects status 7 and an acceptance time only
            // after the recipient has downloaded the message.
            tDeliveryMessageOutput dorucenka = MetodaVstupVystup<dmGetDeliveryInfoKlient, tIDMessInput, tDeliveryMessageOutput>.Zpracuj(new tIDMessInput() { dmID = vytvorena.dmID });
            Assert.Equal("7", dorucenka.dmDelivery.dmMessageStatus);
            Assert.NotNull(dorucenka.dmDelivery.dmAcceptanceTime);
        }

        [Fact]
        public void SpatneHesloVratiVyjimkuBezVysledku()
        {
            // With a wrong password, Zpracuj must return null and hand the WebException out
            // through chyba.
            Pomoc.Prihlasit("podatelna1", "spatne");
            Exception chyba;
            tListOfMessOutput vysledek = MetodaVstupVystup<dmGetListOfSentMessagesKlient, tListOfSentInput, tListOfMessOutput>.Zpracuj(new tListOfSentInput(), out chyba);
            Assert.Null(vysledek);
            Assert.IsType<WebException>(chyba);
        }
    }
}
