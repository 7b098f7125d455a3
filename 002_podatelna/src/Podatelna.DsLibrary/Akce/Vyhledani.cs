/*
 * Looks up data box owners in ISDS through the generic web-service wrappers in Common and converts
 * each returned owner record to an Adresat with VlastnikDsSchranky.Prevest. Both methods first
 * make sure Nastaveni.IdUzivatele is set, then call the service with no UI. Failures are not
 * thrown to the caller. A status message goes to EngineAplikace.Zprava, and an exception goes to
 * EngineAplikace.Chyba. The caller then gets null or an empty set.
 */
using System;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.TISNet.AppLibrary;
using Belvanor.PDSNet.PDSDataBoxSearch.WSKlienti;
using Belvanor.Podatelna.DsLibrary.Prevod;
using Belvanor.Podatelna.DsLibrary.Properties;
using Belvanor.Podatelna.DsLibrary.Vycty;
using Belvanor.PDSNet;
using Common = Belvanor.PDSNet.Common;
using Belvanor.PDSNet.ISDSWS;
using System.Data.Linq;

namespace Belvanor.Podatelna.DsLibrary.Akce
{
    /// <summary>
    /// Vyhledání datové schránky v databázi ISDS.
    /// </summary>
    public static class VyhledaniDsSchranky
    {
        /// <summary>
        /// Vyhledá vlastníka datové schránky s daným ID.
        /// </summary>
        /// <param name="dbID">
        /// ID datové schránky.
        /// </param>
        /// <returns>
        /// Adresát v datové schránce nalezen.
        /// </returns>
        public static Adresat VyhledatPodleDbID( string dbID )
        {
            // The user id is taken from the engine only when none is set yet, so a value already
            // in Nastaveni is kept for the service call.
            if( !Nastaveni.IdUzivatele.HasValue )
                Nastaveni.IdUzivatele = EngineAplikace.IdUzivatele;

            Adresat adresat = null;
            Exception chyba;

            // Vyhledat adresáta v DS
            tFindDBOuput vysledek = Common.MetodaVstupDbOwnerVystup<dbFindDataBoxKlient, tFindDBInput, tFindDBOuput, tDbReqStatus>.Zpracuj(
                dbID,
                Common.ZpusobZpracovani.Nic, // bez UI
                out chyba
                );

            // Only status code "0000" counts as success; any other code, or a null result, falls
            // through to reporting.
            if( ( vysledek != null ) && ( vysledek.dbStatus.dbStatusCode == "0000" ) )
            { // nalezen adresát v ISDS
                // Only the first owner record is converted, even if the service returns several.
                adresat = VlastnikDsSchranky.Prevest( vysledek.dbResults.dbOwnerInfo[0] );
            }
            else
            { // nenalezen adresát v ISDS
                // A result with no exception means the service answered with a non-success status,
                // which is shown as a message "ISDS (code): text" rather than as an error.
                if( ( chyba == null ) && ( vysledek != null ) )
                    EngineAplikace.Zprava(
                        string.Format(
                        "ISDS ({0}): {1}",
                        vysledek.dbStatus.dbStatusCode,
                        vysledek.dbStatus.dbStatusMessage
                        )
                        );
                else
                {
                    // A null result without an exception gets a generic "no result" exception, so
                    // Chyba always receives one.
                    if( chyba == null )
                        chyba = new ApplicationException( Resources.ChybaProvestDotazZadnyVysledek );

                    EngineAplikace.Chyba( chyba );
                }
            }

            // Null whenever the lookup did not succeed.
            return adresat;
        }

        /// <summary>
        /// Vyhledá vlastníky datových schránek v rámci daného adresáta.
        /// </summary>
        /// <param name="typ">
        /// Vyhledávat jen vlastníky schránek daného typu.
        /// </param>
        /// <param name="adresat">
        /// Filtr pro adresáta.
        /// </param>
        /// <param name="datumNarozeni">
        /// Filtr pro datum narození.
        /// </param>
        /// <returns>
        /// Všichni nalezení vlastníci DS.
        /// </returns>
        public static EntitySet<Adresat> VyhledatPodleAdresata(
            TypyDsSchranek typ,
            Adresat adresat,
            DateTime? datumNarozeni
            )
        {
            if( !Nastaveni.IdUzivatele.HasValue )
                Nastaveni.IdUzivatele = EngineAplikace.IdUzivatele;

            EntitySet<Adresat> dsSchranky = new EntitySet<Adresat>();

            // Vyhledat adresáty v datové schránce
            tFindDBInput dotaz = new tFindDBInput();
            // The addressee's fields form the query, then the state is forced to "1" and the type
            // is mapped by enum member name, so Enum.Parse throws ArgumentException if a
            // TypyDsSchranek name has no tDbType counterpart.
            dotaz.dbOwnerInfo = VlastnikDsSchranky.Prevest( adresat );
            dotaz.dbOwnerInfo.dbState = "1";
            dotaz.dbOwnerInfo.dbType = (tDbType) Enum.Parse( typeof( tDbType ), typ.ToString() );
            // The birth date is sent only for types declared at or after PFO in the enum order.
            if( ( datumNarozeni.HasValue ) && ( typ >= TypyDsSchranek.PFO ) )
                dotaz.dbOwnerInfo.biDate = datumNarozeni;

            Exception chyba;
            tFindDBOuput vysledek = Common.MetodaVstupVystup<dbFindDataBoxKlient, tFindDBInput, tFindDBOuput>.Zpracuj(
                dotaz,
                out chyba
                );

            // The code is null-guarded so the checks below can compare it without dereferencing a
            // missing status.
            string kodDotazu = vysledek == null || vysledek.dbStatus == null ? null : vysledek.dbStatus.dbStatusCode;
            // Codes "0002" and "0003" also count as found: "0002" only shows the service message
            // and adds no entries, while "0003" adds every returned owner and then shows the
            // message too.
            if( vysledek != null && ( kodDotazu == "0000" || kodDotazu == "0002" || kodDotazu == "0003" ) )
            { // nalezen adresát v ISDS
                if( kodDotazu == "0002" )
                    EngineAplikace.Zprava(
                        vysledek.dbStatus.dbStatusMessage
                        );
                else
                {
                    foreach( tDbOwnerInfo vlastnik in vysledek.dbResults.dbOwnerInfo )
                        dsSchranky.Add( VlastnikDsSchranky.Prevest( vlastnik ) );

                    if( kodDotazu == "0003" )
                        EngineAplikace.Zprava(
                            vysledek.dbStatus.dbStatusMessage
                            );
                }
            }
            else
            { // nenalezen adresát v ISDS
                if( ( chyba == null ) && ( vysledek != null ) )
                    EngineAplikace.Zprava(
                        string.Format(
                        "ISDS ({0}): {1}",
                        vysledek.dbStatus.dbStatusCode,
                        vysledek.dbStatus.dbStatusMessage
                        )
                        );
                else
                {
                    if( chyba == null )
                        chyba = new ApplicationException( Resources.ChybaProvestDotazZadnyVysledek );

                    EngineAplikace.Chyba( chyba );
                }
            }

            // Empty set when nothing was found or the call failed.
            return dsSchranky;
        }
    }
}
