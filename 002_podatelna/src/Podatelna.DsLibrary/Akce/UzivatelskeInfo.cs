/*
 * Reads identity data about the account the web-service client is logged in with. The overloads
 * taking login, heslo and certifikat first write those values into the static WebServiceKlient
 * settings and then run the owner query. Those values stay set for every later call, not just this
 * one. The overloads without credentials use whatever WebServiceKlient already holds. Both queries
 * send an empty tDummyInput and accept only status code "0000", throwing otherwise.
 */
using Belvanor.Podatelna.DsLibrary.Data;
using Belvanor.Podatelna.DsLibrary.Properties;
using Belvanor.PDSNet.Common;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.PDSNet.PDSDataBoxAccess.WSKlienti;
using Belvanor.PDSNet.PDSDmInfoWebService.WSKlienti;

namespace Belvanor.Podatelna.DsLibrary.Akce
{
    internal static class UzivatelskeInfo
    {

        // --------------------------------
        // Metody pro: Uživatelské informace
        // --------------------------------

        public static string OveritUzivatelePrihlasenim(string certifikat)
        {
            // Passes null for login and password, so only the certificate path is set and any
            // previously stored login and password are overwritten with null.
            return OveritUzivatelePrihlasenim(null, null, certifikat);
        }

        public static string OveritUzivatelePrihlasenim(string login, string heslo)
        {
            // Passes null for the certificate path, which clears any path set by an earlier call.
            return OveritUzivatelePrihlasenim(login, heslo, null);
        }

        public static string OveritUzivatelePrihlasenim(string login, string heslo, string certifikat)
        {
            // Returns only the dbID of the owner record read under the given credentials.
            return NacistVlastnikaDsPrihlasenimUzivatele(login, heslo, certifikat).dbID;
        }


        public static tDbOwnerInfo NacistVlastnikaDsPrihlasenimUzivatele(string certifikat)
        {
            return NacistVlastnikaDsPrihlasenimUzivatele(null, null, certifikat);
        }

        public static tDbOwnerInfo NacistVlastnikaDsPrihlasenimUzivatele(string login, string heslo)
        {
            return NacistVlastnikaDsPrihlasenimUzivatele(login, heslo, null);
        }

        public static tDbOwnerInfo NacistVlastnikaDsPrihlasenimUzivatele(string login, string heslo, string certifikat)
        {
            // All three values are overwritten, null included, before the query runs. They stay in
            // place whether the query returns or throws.
            WebServiceKlient.Login = login;
            WebServiceKlient.Heslo = heslo;
            WebServiceKlient.CestaKSouboruCertifikatu = certifikat;

            return NacistVlastnikaDsPrihlasenehoUzivatele();
        }

        public static tDbOwnerInfo NacistVlastnikaDsPrihlasenehoUzivatele()
        {
            tDbOwnerInfo owner = null;

            tDummyInput drDummyInput = new tDummyInput();

            System.Exception err;
            // The request input is empty, so the result depends only on the credentials currently
            // held by WebServiceKlient.
            tGetOwnInfoOutput drGetOwnInfoOutput = MetodaVstupVystup<dbGetOwnerInfoFromLoginKlient, tDummyInput, tGetOwnInfoOutput>.Zpracuj(drDummyInput, out err);

            if (drGetOwnInfoOutput != null && drGetOwnInfoOutput.dbStatus.dbStatusCode == "0000")
                owner = drGetOwnInfoOutput.dbOwnerInfo;
            else
            {
                // A captured call exception is rethrown as is. Otherwise the service's
                // dbStatusMessage, or the no-result resource text for a null response, becomes an
                // ApplicationException.
                if (err != null) throw err;
                else throw new System.ApplicationException((drGetOwnInfoOutput == null) ? Resources.ChybaProvestDotazZadnyVysledek : drGetOwnInfoOutput.dbStatus.dbStatusMessage);
            }


            return owner;
        }

        public static tDbUserInfo NacistInfoPrihlasenehoUzivatele()
        {
            tDbUserInfo uzivatel = null;

            tDummyInput drDummyInput = new tDummyInput();

            System.Exception err;
            // Same pattern as the owner query, but returns the user record from
            // tGetUserInfoOutput.
            tGetUserInfoOutput drGetUserInfoOutput = MetodaVstupVystup<dbGetUserInfoFromLoginKlient, tDummyInput, tGetUserInfoOutput>.Zpracuj(drDummyInput, out err);

            if (drGetUserInfoOutput != null && drGetUserInfoOutput.dbStatus.dbStatusCode == "0000")
                uzivatel = drGetUserInfoOutput.dbUserInfo;
            else
            {
                if (err != null) throw err;
                else throw new System.ApplicationException((drGetUserInfoOutput == null) ? Resources.ChybaProvestDotazZadnyVysledek : drGetUserInfoOutput.dbStatus.dbStatusMessage);
            }

            return uzivatel;
        }
    }
}
