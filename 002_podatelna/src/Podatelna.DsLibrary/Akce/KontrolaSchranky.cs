/*
 * Queries the service for lists of received and sent messages, turns each returned tRecord into a
 * NahledZpravy preview, and wraps the lists in summary objects. Provest builds a
 * PrehledDatoveSchranky by running the received query and then the sent query with the same
 * FiltrSeznamuZprav, so a failure in the first stops the second from running. Every query goes
 * through MetodaVstupVystup.Zpracuj, with the client type given as a generic argument. A response
 * counts only when it is non-null and carries status code "0000"; otherwise the captured exception
 * or a new ApplicationException is thrown. KontrolaDorucenek follows the same path for sent
 * messages and adds one delivery-info call per record.
 */
using Belvanor.Podatelna.DsLibrary.Data;
using Belvanor.Podatelna.DsLibrary.Obecne;
using Belvanor.Podatelna.DsLibrary.Properties;
using Belvanor.PDSNet.Common;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.PDSNet.PDSDmInfoWebService.WSKlienti;
using Belvanor.PDSNet.PDSDmOperationsWebService.WSKlienti;

namespace Belvanor.Podatelna.DsLibrary.Akce
{
    //
    // Akce: Kontrola schránky
    //
    internal static class KontrolaSchranky
    {
        //
        // ZÁKLADNÍ KONTROLA
        //

        public static PrehledDatoveSchranky Provest()
        {
            // Uses FiltrSeznamuZprav.Vychozi() as the filter, so callers without their own filter
            // get whatever that default query selects.
            return Provest(FiltrSeznamuZprav.Vychozi());
        }

        public static PrehledDatoveSchranky Provest(FiltrSeznamuZprav filtr)
        {
            PrehledDatoveSchranky prehled = new PrehledDatoveSchranky();
            // The timestamp is taken before either query runs, so it marks the start of the check
            // rather than its end.
            prehled.CasKontroly = System.DateTime.Now;
            prehled.PrijateZpravy = KontrolaPrijatychZprav(filtr);
            prehled.OdeslaneZpravy = KontrolaOdeslanychZprav(filtr);

            // True when at least one of the two lists reports messages. Both summaries are
            // non-null here, because each query method either returns one or throws.
            prehled.MaZpravy = prehled.OdeslaneZpravy.MaZpravy || prehled.PrijateZpravy.MaZpravy;

            return prehled;
        }


        //
        // KONTROLA PŘIJATÝCH ZPRÁV
        //

        public static PrehledPrijatychZprav KontrolaPrijatychZprav(FiltrSeznamuZprav filtr)
        {
            System.Collections.Generic.List<NahledZpravy> prijate_zpravy = new System.Collections.Generic.List<NahledZpravy>();
            tListOfFReceivedInput drListOfFReceivedInput = filtr.DotazDosleZpravy();

            System.Exception err;
            // Zpracuj reports call failures through err instead of throwing. The result may
            // therefore be null, and err has to be checked in the else branch.
            tListOfMessOutput drListOfCurrentReceivedMessagesOutput = MetodaVstupVystup<dmGetListOfReceivedMessagesKlient, tListOfFReceivedInput, tListOfMessOutput>.Zpracuj(drListOfFReceivedInput, out err);

            // Only status code "0000" is taken as success. Any other code, or a null response,
            // goes to the throwing branch.
            if (drListOfCurrentReceivedMessagesOutput != null && drListOfCurrentReceivedMessagesOutput.dmStatus.dmStatusCode == "0000")
            {
                // A successful response may carry no records at all. In that case the list stays
                // empty and an empty summary is returned instead of an error.
                if (drListOfCurrentReceivedMessagesOutput.dmRecords != null && drListOfCurrentReceivedMessagesOutput.dmRecords.dmRecord != null && drListOfCurrentReceivedMessagesOutput.dmRecords.dmRecord.Length > 0)
                {
                    foreach (tRecord dr in drListOfCurrentReceivedMessagesOutput.dmRecords.dmRecord)
                        prijate_zpravy.Add(NahledZpravy.Prevest(dr));
                }
            }
            else
            {
                // The exception from the call takes precedence. Without one, the message is the
                // resource text for a missing result when the response is null, and otherwise the
                // status message the service sent.
                if (err != null) throw err;
                else throw new System.ApplicationException((drListOfCurrentReceivedMessagesOutput == null) ? Resources.ChybaProvestDotazZadnyVysledek : drListOfCurrentReceivedMessagesOutput.dmStatus.dmStatusMessage);
            }

            return new PrehledPrijatychZprav(prijate_zpravy);
        }


        //
        // KONTROLA ODESLANÝCH ZPRÁV
        //

        public static PrehledOdeslanychZprav KontrolaOdeslanychZprav(FiltrSeznamuZprav filtr)
        {
            System.Collections.Generic.List<NahledZpravy> odeslane_zpravy = new System.Collections.Generic.List<NahledZpravy>();
            tListOfSentInput drListOfCurrentSentMessagesInput = filtr.DotazOdeslaneZpravy();

            System.Exception err;
            // Same pattern as the received-message query, only with the sent-list client and the
            // input built by DotazOdeslaneZpravy.
            tListOfMessOutput drListOfCurrentSentMessagesOutput = MetodaVstupVystup<dmGetListOfSentMessagesKlient, tListOfSentInput, tListOfMessOutput>.Zpracuj(drListOfCurrentSentMessagesInput, out err);

            if (drListOfCurrentSentMessagesOutput != null && drListOfCurrentSentMessagesOutput.dmStatus.dmStatusCode == "0000")
            {
                if (drListOfCurrentSentMessagesOutput.dmRecords != null && drListOfCurrentSentMessagesOutput.dmRecords.dmRecord != null && drListOfCurrentSentMessagesOutput.dmRecords.dmRecord.Length > 0)
                {
                    foreach (tRecord dr in drListOfCurrentSentMessagesOutput.dmRecords.dmRecord)
                        odeslane_zpravy.Add(NahledZpravy.Prevest(dr));
                }
            }
            else
            {
                if (err != null) throw err;
                else throw new System.ApplicationException((drListOfCurrentSentMessagesOutput == null) ? Resources.ChybaProvestDotazZadnyVysledek : drListOfCurrentSentMessagesOutput.dmStatus.dmStatusMessage);
            }

            return new PrehledOdeslanychZprav(odeslane_zpravy);
        }

        
        //
        // KONTROLA DORUČENEK
        //

        private static PrehledDorucenek KontrolaDorucenek(FiltrSeznamuZprav filtr)
        {
            System.Collections.Generic.List<NahledDorucenky> dorucenky = new System.Collections.Generic.List<NahledDorucenky>();
            // Reuses the sent-message filter, so delivery info is looked up only for messages that
            // the sent list returns.
            tListOfSentInput drListOfCurrentSentMessagesInput = filtr.DotazOdeslaneZpravy();

            System.Exception err;
            tListOfMessOutput drListOfCurrentSentMessagesOutput = MetodaVstupVystup<dmGetListOfSentMessagesKlient, tListOfSentInput, tListOfMessOutput>.Zpracuj(drListOfCurrentSentMessagesInput, out err);

            if (drListOfCurrentSentMessagesOutput != null && drListOfCurrentSentMessagesOutput.dmStatus.dmStatusCode == "0000")
            {
                if (drListOfCurrentSentMessagesOutput.dmRecords != null && drListOfCurrentSentMessagesOutput.dmRecords.dmRecord != null && drListOfCurrentSentMessagesOutput.dmRecords.dmRecord.Length > 0)
                {
                    foreach (tRecord dr in drListOfCurrentSentMessagesOutput.dmRecords.dmRecord)
                    {
                        // This overload of Zpracuj takes no out parameter. One call is made per
                        // record, so N sent messages mean N+1 service calls in total.
                        tDeliveryMessageOutput delInfo = MetodaVstupVystup<
                                        Belvanor.PDSNet.PDSDmInfoWebService.WSKlienti.dmGetDeliveryInfoKlient, tIDMessInput, tDeliveryMessageOutput
                                    >.Zpracuj(new tIDMessInput { dmID = dr.dmID });

                        // A record is left out without an error when its delivery info is null,
                        // lacks dmDelivery, or has a status other than "0000". The result can
                        // therefore be shorter than the sent list.
                        if (delInfo != null && delInfo.dmDelivery != null && delInfo.dmStatus.dmStatusCode == "0000")
                            dorucenky.Add(NahledDorucenky.Prevest(delInfo.dmDelivery));
                    }
                }
            }
            else
            {
                if (err != null) throw err;
                else throw new System.ApplicationException((drListOfCurrentSentMessagesOutput == null) ? Resources.ChybaProvestDotazZadnyVysledek : drListOfCurrentSentMessagesOutput.dmStatus.dmStatusMessage);
            }

            return new PrehledDorucenek(dorucenky);
        }
    }
}
