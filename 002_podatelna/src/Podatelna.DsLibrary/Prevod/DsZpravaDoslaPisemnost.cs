/*
 * Converts data-box web-service messages into local Pisemnost and Zasilka entities and back. An
 * incoming downloaded message becomes a new Pisemnost with one Zasilka and its attachments. An
 * outgoing shipment becomes a tMessageCreateInput whose file contents are read through the data
 * context, with a cumulative size limit. The two receipt methods share one status mapping and one
 * update sequence: map the status string, update only on change, rebuild the note from the events,
 * add a history record with code 400 plus the state, then submit.
 */
using System;
using System.Data.Linq;
using System.Linq;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.TISNet.DataLibrary.Servis;
using Belvanor.Spisovka.AppLibrary.Servis;
using Belvanor.Spisovka.AppLibrary.Vycty;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;

namespace Belvanor.Podatelna.DsLibrary.Prevod
{
    /// <summary>
    /// Handles only the incoming direction; the private overload turns each attached file into a
    /// PrilohaPisemnosti.
    /// </summary>
    internal static class DsZpravaDoslaPisemnost
    {
        /// <summary>
        /// Vrátí načtenou doručenou zprávu z datové schránky jako data x pisemnost
        /// </summary>
        internal static Pisemnost Prevest(tMessDownOutput zprava)
        {
            // zprava, its dmReturnedMessage and dmDm are dereferenced without checks, so any of
            // them being null throws NullReferenceException.
            tReturnedMessage msg = zprava.dmReturnedMessage;
            tReturnedMessageDmDm dm = msg.dmDm;

            Pisemnost pisemnost = new Pisemnost();
            // The collection is created here, so the returned Pisemnost always holds exactly one
            // Zasilka, filled in below.
            pisemnost.Zasilky = new EntitySet<Zasilka>();
            Zasilka zasilka = new Zasilka();
            pisemnost.Zasilky.Add(zasilka);
            
            pisemnost.Vec = dm.dmAnnotation;
            pisemnost.DatumPodani = msg.dmDeliveryTime;

            zasilka.DatumOdeslani = msg.dmAcceptanceTime;
            zasilka.DmID = dm.dmID;
            // For an incoming message the recipient box is the own box and the sender box is the
            // counterpart.
            zasilka.DbIDOwn = dm.dbIDRecipient;
            zasilka.DbID = dm.dbIDSender;
            
            zasilka.Nazev = dm.dmSender;
            zasilka.Ulice = dm.dmSenderAddress;

            zasilka.CisloJednaci = dm.dmSenderRefNumber;
            zasilka.SpisovaZnacka = dm.dmSenderIdent;
            zasilka.KRukam = dm.dmToHands;
            // dmPersonalDelivery is nullable; when it is null, DoVlastnichRukou keeps its default.
            if (dm.dmPersonalDelivery != null)
                zasilka.DoVlastnichRukou = dm.dmPersonalDelivery.Value;
            zasilka.dmLegalTitleLaw = dm.dmLegalTitleLaw;
            zasilka.dmLegalTitlePar = dm.dmLegalTitlePar;
            zasilka.dmLegalTitlePoint = dm.dmLegalTitlePoint;
            zasilka.dmLegalTitleSect = dm.dmLegalTitleSect;

            int yr;
            // The web service gives the year as a string; "2004" becomes 2004, while null, empty
            // or non-numeric text leaves dmLegalTitleYear unset.
            if (int.TryParse(dm.dmLegalTitleYear, out yr))
                zasilka.dmLegalTitleYear = yr;

            // This is the same field pairing the outgoing conversion uses, so the own references
            // map back to the same envelope fields.
            zasilka.CisloJednaciOwn = dm.dmRecipientIdent;
            zasilka.SpisovaZnackaOwn = dm.dmRecipientRefNumber;
            
            // dmFiles is read without a null check; with zero files, PrilohyPisemnosti is not
            // assigned at all.
            if (dm.dmFiles.Length > 0)
            {
                pisemnost.PrilohyPisemnosti = new EntitySet<PrilohaPisemnosti>();
                dm.dmFiles.ToList()
                    .ForEach(f => pisemnost.PrilohyPisemnosti.Add(Prevest(f)));
            }

            return pisemnost;
        }


        /// <summary>
        /// Převede tFilesArrayDmFile na PrilohaPisemnosti.
        /// </summary>
        private static PrilohaPisemnosti Prevest(tFilesArrayDmFile file)
        {
            // Only the description and content (Item) are carried over; the other file fields of
            // the incoming message are not kept.
            return new PrilohaPisemnosti()
            {
                Nazev = file.dmFileDescr,
                Item = file.Item
            };
        }
    }

    /// <summary>
    /// Slouží pro vytvoření tMessageCreateInput pro převod vlastní pisemnosti do podoby vhodné pro DS
    /// </summary>
    internal static class VlastniPisemnostDsZprava
    {
        /// <summary>
        /// Vrátí odesílanou datovou zprávu v odpovídajícím datovém typu
        /// </summary>
        public static tMessageCreateInput Prevest(SpisovkaDataContext dataSpisovka, ZobrazeniPisemnostFunkceZasilka zasilka)
        {
            // The envelope is attached before it is filled, so every assignment below lands in the
            // returned message.
            tMessageCreateInput zpravaDS = new tMessageCreateInput();
            tMessageEnvelopeSub obalka = new tMessageEnvelopeSub();
            zpravaDS.dmEnvelope = obalka;

            // The shipment's counterpart box becomes the recipient of the message.
            obalka.dbIDRecipient = zasilka.DbID;

            // Zprava
            obalka.dmAnnotation = zasilka.Vec;
            obalka.dmSenderRefNumber = zasilka.CisloJednaci;
            // Lze poslat i vlastní značku označení spisu odesílatele
            obalka.dmSenderIdent = zasilka.ZasilkaSpisovaZnacka;

            // Příjemce
            obalka.dmRecipientIdent = zasilka.ZasilkaCisloJednaciOwn;
            obalka.dmRecipientRefNumber = zasilka.ZasilkaSpisovaZnackaOwn;
            
            // Typ zprávy
            obalka.dmOVM = null;

            // Označení adresáta 
            obalka.dmToHands = zasilka.KRukam;
            // The delivery flags are copied as they are, including any null values.
            obalka.dmPersonalDelivery = zasilka.DoVlastnichRukou;
            obalka.dmAllowSubstDelivery = zasilka.PovolitDoruceniFikci;

            // Právní titul
            obalka.dmLegalTitleLaw = zasilka.dmLegalTitleLaw;
            obalka.dmLegalTitlePar = zasilka.dmLegalTitlePar;
            obalka.dmLegalTitlePoint = zasilka.dmLegalTitlePoint;
            obalka.dmLegalTitleSect = zasilka.dmLegalTitleSect;
            // The envelope's year is a string, so it is set only when a value exists and stays
            // null otherwise.
            if (zasilka.dmLegalTitleYear != null)
                // Ve WS je datový typ string, (String4) a nemohu vložit přímo int?
                obalka.dmLegalTitleYear = zasilka.dmLegalTitleYear.Value.ToString();

            // j. 472/2011 - Vybrat pouze ty přílohy, které se mají posílat do DS
            PrilohaPisemnosti[] prilohy = zasilka.PrilohyPisemnosti.Where(p =>
                p.Aktivita == 10
                && (p.PodminkaOdeslaniPrilohy == "pouzeds" || p.PodminkaOdeslaniPrilohy == "vzdy")).ToArray();

            // This is the count after filtering; if it is zero, the else branch throws
            // ApplicationException, so no message is built without files.
            int numFiles = prilohy.Length;
            if (numFiles > 0)
            {
                // This is a running byte total across all selected attachments, not a per-file
                // size.
                int velikostSouboruUploadu = 0;
                // Přílohy
                tFilesArrayDmFile[] farr = new tFilesArrayDmFile[numFiles];
                zpravaDS.dmFiles = farr;
                for (int i = 0; i < numFiles; i++)
                {
                    PrilohaPisemnosti p = prilohy[i];

                    tFilesArrayDmFile f = new tFilesArrayDmFile();
                    // The attachment Id, as a string, serves as the upload GUID of the file.
                    f.dmUpFileGuid = p.Id.ToString();
                    f.dmFileDescr = p.Nazev;
                    // The first selected attachment, in the order of PrilohyPisemnosti kept by
                    // Where, is marked main and every later one enclosure.
                    f.dmFileMetaType = (i == 0) ?
                        tFilesArrayDmFileDmFileMetaType.main : tFilesArrayDmFileDmFileMetaType.enclosure;

                    // Format and MIME type are sent as empty strings.
                    f.dmFormat = "";
                    f.dmMimeType = "";

                    // Čtení souboru z uložiště
                    string originalFileName = null;
                    Binary doc = null;
                    // The storage call fills doc through ref; if doc is still null afterwards,
                    // FileNotFoundException is thrown with the attachment Id and name.
                    dataSpisovka.DejSouborZUlozisteTISu(p.Id, ref doc, ref originalFileName);

                    if (doc != null)
                    {
                        // The limit is 10*1024*1024 = 10485760 bytes and is checked after each
                        // file is added. For files of 6 MiB and 5 MiB, the total after the second
                        // is 11 MiB and the method throws; a total of exactly 10 MiB passes
                        // because the test is >.
                        velikostSouboruUploadu += doc.Length;
                        if (velikostSouboruUploadu > 10*1024*1024) // 10 MiB > 10*1024b*1024kb
                            throw new ApplicationException(string.Format(Properties.Resources.ChybaPrekrocenaVelikostPriloh, zasilka.Poradi));

                        // farr[i] is filled only on success, and any throw aborts the whole
                        // conversion, so a returned message has no empty slots.
                        f.Item = doc.ToArray();
                        farr[i] = f;
                    }
                    else
                        throw new System.IO.FileNotFoundException(string.Format(Properties.Resources.ChybaSouborPrilohyNenalezen, p.Id, p.Nazev));
                }
            }
            else
                throw new ApplicationException(string.Format(Properties.Resources.ChybaNezadanyPrilohy, zasilka.Poradi));

            return zpravaDS;
        }

        /// <summary>
        /// Zapíše stav z doručenky do zobrazené zásilky a uloží záznam do historie
        /// </summary>
        public static void ZapsatDorucenkuView(SpisovkaDataContext dataSpisovka, FunkceUzivatele funkceUzivatele,
            ZobrazeniPisemnostFunkceZasilka zasilka, tDeliveryMessageOutput dorucenka)
        {
            // A receipt without dmDelivery changes nothing.
            tDelivery delivery = dorucenka.dmDelivery;
            if (delivery != null)
            {
                string stav = delivery.dmMessageStatus;
                byte stavZasilky = PrevestMessageStatusNaHodnotuStavuZasilky(stav);
                // Fields are updated, history is written and changes are submitted only when the
                // mapped state differs, so a repeated receipt with the same status does nothing.
                if (zasilka.Stav != stavZasilky)
                {
                    zasilka.Stav = stavZasilky;
                    zasilka.DatumOdeslani = delivery.dmDeliveryTime;
                    zasilka.DatumDoruceni = delivery.dmAcceptanceTime;

                    // Historie zprávy
                    if (delivery.dmEvents != null
                        && delivery.dmEvents.dmEvent != null
                        && delivery.dmEvents.dmEvent.Length > 0)
                    {
                        // Each event adds "time - description" followed by a newline to the text.
                        // Two events give "t1 - d1\nt2 - d2\n" (the first null formats as empty),
                        // and this replaces any earlier Poznamka.
                        tEvent[] evs = delivery.dmEvents.dmEvent;
                        string poz = null;
                        foreach (tEvent ev in evs)
                            poz = String.Format("{0}{2} - {3}{1}",
                                poz, Environment.NewLine, ev.dmEventTime, ev.dmEventDescr);
                        zasilka.Poznamka = poz;
                    }

                    // Datová zpráva doručena do datové schránky
                    // [!] kod stavu: 400 + stav zasilky
                    int typZmeny = 400 + zasilka.Stav.Value;
                    // UzivatelId must have a value, and the code list needs an entry with code
                    // typZmeny; otherwise FirstOrDefault returns null and reading Text throws.
                    HistorieServis.PridejZaznamZasilky(zasilka.Id, 
                        funkceUzivatele.UzivatelId.Value, typZmeny,
                        string.Format("Doručenka - {0}", CiselnikyServis.CiselnikTypZmeny.FirstOrDefault(c => c.Kod == typZmeny).Text));

                    dataSpisovka.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Zapíše stav z doručenky do zásilky v databázi a uloží záznam do historie
        /// </summary>
        public static void ZapsatDorucenku(SpisovkaDataContext dataSpisovka, FunkceUzivatele funkceUzivatele, 
            ZobrazeniPisemnostFunkceZasilka zasilka, tDeliveryMessageOutput dorucenka)
        {
            tDelivery delivery = dorucenka.dmDelivery;
            if (delivery != null)
            {
                // Unlike the view variant, this one loads the stored Zasilka entity by the view's
                // IdZasilky; if no row matches, the receipt is ignored.
                Zasilka z = dataSpisovka.Zasilky.Where(zas => zas.Id == zasilka.IdZasilky).FirstOrDefault();
                if (z != null)
                {

                    string stav = delivery.dmMessageStatus;
                    byte stavZasilky = PrevestMessageStatusNaHodnotuStavuZasilky(stav);
                    // The comparison is against the state stored in the entity, not the displayed
                    // one.
                    if (z.Stav != stavZasilky)
                    {
                        z.Stav = stavZasilky;
                        z.DatumOdeslani = delivery.dmDeliveryTime;
                        z.DatumDoruceni = delivery.dmAcceptanceTime;

                        // Historie zprávy
                        if (delivery.dmEvents != null
                            && delivery.dmEvents.dmEvent != null
                            && delivery.dmEvents.dmEvent.Length > 0)
                        {
                            tEvent[] evs = delivery.dmEvents.dmEvent;
                            string poz = null;
                            foreach (tEvent ev in evs)
                                poz = String.Format("{0}{2} - {3}{1}",
                                    poz, Environment.NewLine, ev.dmEventTime, ev.dmEventDescr);
                            // This builds the note the same way as the view variant and overwrites
                            // the stored one.
                            z.Poznamka = poz;
                        }

                        // Datová zpráva doručena do datové schránky
                        // [!] kod stavu: 400 + stav zasilky
                        int typZmeny = 400 + z.Stav.Value;
                        // The history record is keyed by the entity's Id, which is the same value
                        // that was looked up through IdZasilky.
                        HistorieServis.PridejZaznamZasilky(z.Id, funkceUzivatele.UzivatelId.Value, 
                            typZmeny, string.Format("Doručenka - {0}", CiselnikyServis.CiselnikTypZmeny.FirstOrDefault(c => c.Kod == typZmeny).Text));
                        
                        dataSpisovka.SubmitChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Převede stav z DS na hodnotu stavu zásilky interně uvedenou v Podatelně pisemností
        /// </summary>
        private static byte PrevestMessageStatusNaHodnotuStavuZasilky(string status)
        {         
            // The cast turns the enum into the byte form that is compared with and stored in Stav.
            return (byte) PrevestMessageStatusNaStavZasilky(status);
        }

        /// <summary>
        /// Převede stav z DS na stav zásilky interně uvedený v Podatelně pisemností
        /// </summary>
        private static StavyZasilek PrevestMessageStatusNaStavZasilky(string status)
        {
            // Only the strings "1" to "9" are recognised; for example "4" gives
            // DodanaDoDatoveSchranky, while anything else, including null, falls to Nezadana.
            switch (status)
            {
                case "1":
                    return StavyZasilek.ZapsanaVisznamZnaceni;
                case "2":
                    return StavyZasilek.ZapsanaVisZnaceniKategorie;
                case "3":
                    return StavyZasilek.Zavirovana;
                case "4":
                    return StavyZasilek.DodanaDoDatoveSchranky;
                case "5":
                    return StavyZasilek.DatovaZpravaDorucenaFikci;
                case "6":
                    return StavyZasilek.DoruceneDatoveZpravyPrihlaseni;
                case "7":
                    return StavyZasilek.DatovaZpravaPrectena;
                case "8":
                    return StavyZasilek.NedoruceneDatoveZpravy;
                case "9":
                    return StavyZasilek.SmazanaObsahDodan;
                default:
                    return StavyZasilek.Nezadana;
            }
        }
    }

}
