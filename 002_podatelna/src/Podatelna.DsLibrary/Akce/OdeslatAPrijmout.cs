/*
 * Sends outgoing data-box messages, fetches delivery receipts for messages already sent, and
 * downloads received messages into the Spisovka database. The public Provest entry loads the user
 * function and the filing diary, then runs three steps in a fixed order: receipts for sent
 * shipments, sending of pending shipments, and download of the received messages for the diary's
 * year. Each remote call goes through MetodaVstupVystup<client, input, output>.Zpracuj, and a
 * reply counts as success only when its status code is "0000". Failures for a single item are
 * reported through EngineAplikace.Chyba so the loop continues, while a failed list query is thrown
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belvanor.TISNet.AppLibrary;
using Belvanor.TISNet.AppLibrary.Servis;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.Spisovka.AppLibrary;
using Belvanor.Spisovka.AppLibrary.Servis;
using Belvanor.Spisovka.AppLibrary.Filtry;
using Belvanor.Spisovka.AppLibrary.Vycty;
using Belvanor.PDSNet;
using Belvanor.PDSNet.Common;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.PDSNet.PDSDmInfoWebService.WSKlienti;
using Belvanor.PDSNet.PDSDmOperationsWebService.WSKlienti;
using Belvanor.Podatelna.DsLibrary.Prevod;
using System.Transactions;

namespace Belvanor.Podatelna.DsLibrary.Akce
{
    /// <summary>
    /// Představuje obsluhu činnosti odeslání a přijmutí datových zpráv.
    /// </summary>
    public static class OdeslatAPrijmout
    {
        /// <summary>
        /// Deleguje: Předá podané argumenty.
        /// </summary>
        /// <param name="funkceUzivateleId">Id funkce uživatele v db Spisovka.</param>
        /// <param name="podaciDenikId">Id podacího deníku v db Spisovka.</param>
        public static void Provest(Guid funkceUzivateleId, Guid podaciDenikId)
        {
            // Both lookups use FirstOrDefault, and the function's UzivatelId is copied into the
            // static Nastaveni.IdUzivatele, which is shared state set before any data-box work
            // starts.
            using (SpisovkaDataContext dataSpisovka = new SpisovkaDataContext())
            {
                FunkceUzivatele funkceUzivatele = dataSpisovka.FunkceUzivatelu.Where(f => f.Id == funkceUzivateleId).FirstOrDefault();
                PodaciDenik podaciDenik = dataSpisovka.PodaciDeniky.Where(p => p.Id == podaciDenikId).FirstOrDefault();
                Nastaveni.IdUzivatele = funkceUzivatele.UzivatelId;
                // When the data-box clients are not loaded, the method ends without sending or
                // downloading anything.
                if (Nastaveni.JsouNacteniDsKlienti)
                {
                    // Both lists are deferred queries filtered by the configured box id
                    // Nastaveni.DbID. They run only when the steps below enumerate them, so the
                    // sent list is read before this run's new sends happen.
                    var seznamKOdeslani = dataSpisovka.ZobrazeniPisemnostiFunkceZasilka
                        .Where(FiltrPisemnost.JeDsKOdeslani<ZobrazeniPisemnostFunkceZasilka>(Nastaveni.DbID));
                    var seznamOdeslane = dataSpisovka.ZobrazeniPisemnostiFunkceZasilka
                        .Where(FiltrPisemnost.JeDsOdeslana<ZobrazeniPisemnostFunkceZasilka>(Nastaveni.DbID));
                    Provest(dataSpisovka, seznamKOdeslani, seznamOdeslane, funkceUzivatele, podaciDenik);
                }
            }
        }

        /// <summary>
        /// Odesílání a stahování dat zpráv datových schránek.
        /// </summary>
        /// <param name="dataSpisovka">Datový Data context.</param>
        /// <param name="seznamKOdeslani">Seznam nových zásilek pro odeslání do datových schránek.</param>
        /// <param name="seznamOdeslane">Seznam již odeslaných zásilek do datových schránek.</param>
        /// <param name="funkceUzivatele">Funkce uživatele.</param>
        /// <param name="podaciDenik">Podací deník.</param>
        public static void Provest(
            SpisovkaDataContext dataSpisovka,
            IEnumerable<ZobrazeniPisemnostFunkceZasilka> seznamKOdeslani,
            IEnumerable<ZobrazeniPisemnostFunkceZasilka> seznamOdeslane,
            FunkceUzivatele funkceUzivatele,
            PodaciDenik podaciDenik)
        {
            // Receipts come first, so shipments sent later in this same call are not yet queried
            // for receipts. The download step opens its own data contexts and does not use the one
            // passed in.
            ProvestStazeniDorucenek(dataSpisovka, funkceUzivatele, seznamOdeslane);
            ProvestOdeslani(dataSpisovka, funkceUzivatele, seznamKOdeslani);
            ProvestStazeni(funkceUzivatele, podaciDenik);
        }

        /// <summary>
        /// Odesílání dat zpráv datových schránek.
        /// </summary>
        /// <param name="dataSpisovka">Datový Data context.</param>
        /// <param name="seznamKOdeslani">Seznam nových zásilek pro odeslání do datových schránek.</param>
        /// <param name="funkceUzivatele">Funkce uživatele.</param>
        public static void ProvestOdeslani(SpisovkaDataContext dataSpisovka, FunkceUzivatele funkceUzivatele, IEnumerable<ZobrazeniPisemnostFunkceZasilka> seznamKOdeslani)
        {
            // Count() executes the query once just to detect an empty list, and the foreach then
            // runs it again.
            if (seznamKOdeslani == null || seznamKOdeslani.Count() == 0) return;
            foreach (ZobrazeniPisemnostFunkceZasilka zasilka in seznamKOdeslani)
            {
                try
                {
                    ProvestOdeslani(dataSpisovka, funkceUzivatele, zasilka);
                }
                catch (Exception ex)
                {
                    // An exception from one shipment is wrapped with that shipment's Id and
                    // reported, and the loop goes on to the next shipment.
                    EngineAplikace.Chyba(new ApplicationException(string.Format(Properties.Resources.ChybaOdeslaniDatoveZpravy, zasilka.Id), ex));
                }
            }
        }

        /// <summary>
        /// Odesílání dat zpráv datových schránek.
        /// </summary>
        /// <param name="dataSpisovka">Datový Data context.</param>
        /// <param name="zasilka">Pohled nad zásilkami.</param>
        /// <param name="funkceUzivatele">Funkce uživatele.</param>
        private static void ProvestOdeslani(SpisovkaDataContext dataSpisovka, FunkceUzivatele funkceUzivatele, ZobrazeniPisemnostFunkceZasilka zasilka)
        {
            tMessageCreateInput odesilanaDC = null;
            try
            {
                // A null conversion result skips the shipment without any report. A conversion
                // exception is reported with the shipment Id and also skips it, so no remote call
                // is made.
                odesilanaDC = VlastniPisemnostDsZprava.Prevest(dataSpisovka, zasilka);
                if (odesilanaDC == null) return;
            }
            catch (Exception ex)
            {
                EngineAplikace.Chyba(new ApplicationException(string.Format(Properties.Resources.ChybaVytvoreniDatoveZpravy, zasilka.Id), ex));
                return;
            }
            Exception vyjimka;
            tMessageCreateOutput odpovedDC = 
                MetodaVstupVystup<dmCreateMessageKlient, tMessageCreateInput, tMessageCreateOutput>.Zpracuj(odesilanaDC, out vyjimka);
            // On success the returned dmID and the first configured own box id are stored on the
            // shipment and submitted before the service marks it as dispatched.
            if (odpovedDC != null && odpovedDC.dmStatus.dmStatusCode == "0000")
            {
                zasilka.DmID = odpovedDC.dmID;
                zasilka.DbIDOwn = Nastaveni.DatoveSchranky[0];
                dataSpisovka.SubmitChanges();

                ZasilkaServis.ZasilkaNastavitVypravenaDoDs(dataSpisovka, zasilka.IdZasilky, funkceUzivatele.Id);
                // Reloading with OverwriteCurrentValues replaces the entity's cached values with
                // the database row, so values written by the service call become visible on
                // zasilka.
                dataSpisovka.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, zasilka);
            }
            else
            {
                // An exception raised by the call takes priority. Otherwise a null reply gives the
                // resource message, and a non-success reply gives the ISDS status message prefixed
                // with "ISDS: ". The error is reported, not thrown.
                if (vyjimka == null) vyjimka = new ApplicationException(odpovedDC == null ? Properties.Resources.ChybaProvestDotazZadnyVysledek : ("ISDS: " + odpovedDC.dmStatus.dmStatusMessage));
                EngineAplikace.Chyba(vyjimka);
            }
        }

        /// <summary>
        /// Stahování dat doručenek z datových schránek.
        /// </summary>
        /// <param name="dataSpisovka">Datový Data context.</param>
        /// <param name="funkceUzivatele">Funkce uživatele.</param>
        /// <param name="seznamOdeslane">Seznam již odeslaných zásilek do datových schránek.</param>
        public static void ProvestStazeniDorucenek(SpisovkaDataContext dataSpisovka, FunkceUzivatele funkceUzivatele, IEnumerable<ZobrazeniPisemnostFunkceZasilka> seznamOdeslane)
        {
            // Shipments whose StavZasilky is in this set are not checked for a receipt.
            var stavy = new byte[] { 0, 10, 20, 30, 54, 60, 61, 62, 70, 90, 95 };
            // A remaining shipment is checked when it has no delivery date, when its Stav is 52,
            // or when it was delivered within the last 90 days. For example, one delivered 100
            // days ago with another Stav is skipped, while one delivered 30 days ago is checked
            // again.
            foreach (ZobrazeniPisemnostFunkceZasilka zasilka in seznamOdeslane
                .Where(z => !stavy.Contains((byte)z.StavZasilky) && (!z.DatumDoruceni.HasValue || z.Stav == 52 || z.DatumDoruceni.Value.Date >= DateTime.Today.AddDays(-90))))
            {
                try
                {
                    ProvestStazeniDorucenky(dataSpisovka, funkceUzivatele, zasilka);
                }
                catch (Exception ex)
                {
                    // The report names the message by DmID, not by shipment Id.
                    EngineAplikace.Chyba(new ApplicationException(string.Format(Properties.Resources.ChybaStahovaniDorucenky, zasilka.DmID), ex));
                }
            }
        }

        /// <summary>
        /// Stahování dat doručenek z datových schránek.
        /// </summary>
        /// <param name="dataSpisovka">Datový Data context.</param>
        /// <param name="funkceUzivatele">Funkce uživatele.</param>
        /// <param name="zasilka">Pohled nad zásilkami.</param>
        private static void ProvestStazeniDorucenky(SpisovkaDataContext dataSpisovka, FunkceUzivatele funkceUzivatele, ZobrazeniPisemnostFunkceZasilka zasilka)
        {
            var staziDC = new tIDMessInput() { dmID = zasilka.DmID };
            Exception vyjimka;
            tDeliveryMessageOutput odpovedDC =
                MetodaVstupVystup<dmGetDeliveryInfoKlient, tIDMessInput, tDeliveryMessageOutput>.Zpracuj(staziDC, out vyjimka);
            // On success the receipt data are written by VlastniPisemnostDsZprava.ZapsatDorucenku.
            // Status "1219" is neither written nor treated as an error, so nothing happens for
            // that shipment.
            if (odpovedDC != null && odpovedDC.dmStatus.dmStatusCode == "0000")
                VlastniPisemnostDsZprava.ZapsatDorucenku(dataSpisovka, funkceUzivatele, zasilka, odpovedDC);
            else if (odpovedDC == null || odpovedDC.dmStatus.dmStatusCode != "1219")
            {
                // Any other failure is thrown here, and the calling loop reports it with the DmID.
                if (vyjimka == null) vyjimka = new ApplicationException(odpovedDC == null ? Properties.Resources.ChybaProvestDotazZadnyVysledek : odpovedDC.dmStatus.dmStatusMessage);
                throw vyjimka;
            }
        }

        /// <summary>
        /// Stahování dat z datových schránek.
        /// </summary>
        /// <param name="funkceUzivatele">Funkce uživatele.</param>
        /// <param name="podaciDenik">Podací deník.</param>
        private static void ProvestStazeni(FunkceUzivatele funkceUzivatele, PodaciDenik podaciDenik)
        {
            // The query covers the diary's whole year: for Rok = Y it asks from 1 January Y
            // 00:00:00.000 up to one millisecond before 1 January Y+1.
            var seznamPrijmuteDC = new tListOfFReceivedInput() { dmFromTime = new DateTime(podaciDenik.Rok, 1, 1), dmToTime = new DateTime(podaciDenik.Rok, 1, 1).AddYears(1).AddMilliseconds(-1) };
            Exception vyjimka;
            tListOfMessOutput odpovedDC =
                MetodaVstupVystup<dmGetListOfReceivedMessagesKlient, tListOfFReceivedInput, tListOfMessOutput>.Zpracuj(seznamPrijmuteDC, out vyjimka);
            if (odpovedDC != null && odpovedDC.dmStatus.dmStatusCode == "0000")
            {
                // A successful reply with no records ends the step without opening a data context.
                if (odpovedDC.dmRecords != null && odpovedDC.dmRecords.dmRecord != null && odpovedDC.dmRecords.dmRecord.Length > 0)
                {
                    List<string> seznamIdKeStazeni = odpovedDC.dmRecords.dmRecord.Select(r => r.dmID).ToList();
                    using (var dataSpisovka = new SpisovkaDataContext())
                    {
                        // IDs already stored on a shipment whose writing has type 510 are dropped,
                        // so each message is downloaded only once. Type 510 is the value
                        // NastavitHodnotyDoslePisemnosti gives to downloaded writings. This runs
                        // one count query per listed ID.
                        seznamIdKeStazeni.RemoveAll(r => dataSpisovka.Zasilky.Where(z => z.DmID == r && z.Pisemnost.Typ == 510).Select(g => new { g.DmID }).Count() > 0);
                        if (seznamIdKeStazeni.Count > 0)
                        {
                            foreach (var dmId in seznamIdKeStazeni)
                            {
                                //Každá zpráva ve vlastním data contextu: neuložená zpráva v něm nezůstane k uložení s další
                                using (var dataZpravy = new SpisovkaDataContext())
                                {
                                    ProvestStazeni(funkceUzivatele, podaciDenik, dataZpravy, dmId);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Unlike the other steps, a failed list query is thrown out of Provest to its
                // caller, after receipts and sending have already run.
                if (vyjimka == null) vyjimka = new ApplicationException(odpovedDC == null ? Properties.Resources.ChybaProvestDotazZadnyVysledek : odpovedDC.dmStatus.dmStatusMessage);
                throw vyjimka;
            }
        }

        /// <summary>
        /// Stahování dat z datových schránek.
        /// </summary>
        /// <param name="funkceUzivatele">Funkce uživatele.</param>
        /// <param name="podaciDenik">Podací deník.</param>
        /// <param name="dataSpisovka">Datový Data context.</param>
        /// <param name="dmId">Id datové zprávy DS.</param>
        private static void ProvestStazeni(FunkceUzivatele funkceUzivatele, PodaciDenik podaciDenik, SpisovkaDataContext dataSpisovka, string dmId)
        {
            var staziDC = new tIDMessInput() { dmID = dmId };
            Exception vyjimka;
            tMessDownOutput odpovedDC =
                MetodaVstupVystup<dmMessageDownloadKlient, tIDMessInput, tMessDownOutput>.Zpracuj(staziDC, out vyjimka);
            if (odpovedDC != null && odpovedDC.dmStatus.dmStatusCode == "0000")
            {
                try
                {
                    // The converted writing gets its ids and fixed values before insertion.
                    // NastavitHodnotyDoslePisemnosti overwrites the Id fields on the writing, on
                    // its first shipment and on each attachment.
                    Pisemnost novaPisemnost = DsZpravaDoslaPisemnost.Prevest(odpovedDC);
                    NastavitHodnotyDoslePisemnosti(novaPisemnost, funkceUzivatele, podaciDenik);
                    dataSpisovka.Pisemnosti.InsertOnSubmit(novaPisemnost);
                    // The insert, the history record and the attachment data are committed
                    // together. If any of them throws before Complete, the transaction scope rolls
                    // back and the catch reports the message by its dmID.
                    using (var scope = new TransactionScope())
                    {
                        dataSpisovka.SubmitChanges();
                        // The history service is pointed at a new application data context on the
                        // same connection as dataSpisovka, so its record is written inside this
                        // transaction. ObnovDataContext is called afterwards.
                        Belvanor.TISNet.AppLibrary.Servis.HistorieServis.DataAplikace = new Belvanor.TISNet.DataLibrary.AplikaceDataContext(dataSpisovka.Connection);
                        Belvanor.Spisovka.AppLibrary.Servis.HistorieServis.PridejZaznamPisemnostiPorizeni(novaPisemnost.Id, funkceUzivatele.UzivatelId.Value);
                        PisemnostServis.UlozitDataPrilohDoslePisemnosti(dataSpisovka, novaPisemnost, funkceUzivatele);
                        Belvanor.TISNet.AppLibrary.Servis.HistorieServis.ObnovDataContext();
                        scope.Complete();
                    }
                }
                catch (Exception ex)
                {
                    EngineAplikace.Chyba(new ApplicationException(string.Format(Properties.Resources.ChybaUlozeniDosleDatoveZpravy, odpovedDC.dmReturnedMessage.dmDm.dmID), ex));
                }
            }
            else
            {
                // A failed download is reported rather than thrown, so the caller's loop goes on
                // with the next dmID.
                if (vyjimka == null) vyjimka = new ApplicationException(odpovedDC == null ? Properties.Resources.ChybaProvestDotazZadnyVysledek : "ISDS: " + odpovedDC.dmStatus.dmStatusMessage);
                EngineAplikace.Chyba(vyjimka);
            }
        }

        /// <summary>
        /// Nastavení hodnot v [Pisemnost], [Zasilka] pro nově staženou došlou písemnost.
        /// </summary>
        /// <param name="pisemnost">Přejatá doručená písemnost.</param>
        /// <param name="funkceUzivatele">Funkce uživatele.</param>
        /// <param name="podaciDenik">Podací deník.</param>
        private static void NastavitHodnotyDoslePisemnosti(Pisemnost pisemnost, FunkceUzivatele funkceUzivatele, PodaciDenik podaciDenik)
        {
            // Fresh Guids are assigned here, replacing whatever the converter set. Typ 510 is the
            // value ProvestStazeni later uses to recognise messages that were already downloaded.
            pisemnost.Id = Guid.NewGuid();
            pisemnost.Typ = 510;
            pisemnost.Stav = 10;
            pisemnost.VlastnikId = funkceUzivatele.Id;
            pisemnost.PodaciDenikId = podaciDenik.Id;
            pisemnost.Aktivita = 10;
            // Zasilky[0] requires the converted writing to have at least one shipment, and only
            // that first shipment gets the values below.
            Zasilka zasilka = pisemnost.Zasilky[0];
            zasilka.Id = Guid.NewGuid();
            zasilka.Typ = 20;
            zasilka.Stav = (byte)StavyZasilek.PrijataZDs;
            zasilka.ZpusobOdeslani = 40;
            zasilka.ZpusobOdeslaniPodrobne = 440;
            zasilka.DatumVytvoreni = DateTime.Now;
            zasilka.Aktivita = 10;
            // Each attachment gets its own new Id and the "pouzeds" sending condition.
            foreach (PrilohaPisemnosti priloha in pisemnost.PrilohyPisemnosti)
            {
                priloha.Id = Guid.NewGuid();
                priloha.PodminkaOdeslaniPrilohy = "pouzeds";
                priloha.Aktivita = 10;
            }
        }
    }
}
