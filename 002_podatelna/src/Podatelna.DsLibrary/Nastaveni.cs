/*
 * Holds the process-wide connection state for the web-service client: a map of DsKlient entries
 * keyed by dbID, the array of its keys in DatoveSchranky, and cached owner and user records.
 * Setting IdUzivatele clears everything and then fills the map. It uses credentials stored for
 * that user if there are any, and otherwise credentials present in WebServiceKlient, then copies
 * the first entry's values into WebServiceKlient. VynulujDsKlienta resets this class and
 * WebServiceKlient together, which keeps the two in step. DbOwnerInfo and DbUserInfo load from the
 * service on first read and stay cached until reset. NacistAdresyDsWebovychSluzebZDatabaze
 * separately overwrites service addresses with values read for a given set id.
 */
using System;
using System.Collections.Generic;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.PDSNet.PDSDataBoxAccess.WSKlienti;
using Belvanor.PDSNet.PDSDataBoxSearch.WSKlienti;
using Belvanor.PDSNet.PDSDmInfoWebService.WSKlienti;
using Belvanor.PDSNet.PDSDmOperationsWebService.WSKlienti;
using Belvanor.Spisovka.AppLibrary;
using Belvanor.Spisovka.AppLibrary.Servis;
using Belvanor.TISNet.AppLibrary;
using Belvanor.TISNet.AppLibrary.Obecne;

namespace Belvanor.Podatelna.DsLibrary
{
    public static class Nastaveni
    {
        #region Data

        /// <summary>
        /// Cached owner record. Null means not yet loaded; the first DbOwnerInfo read fills it and
        /// VynulujDsKlienta clears it.
        /// </summary>
        private static tDbOwnerInfo dbOwnerInfo;
        private static tDbUserInfo dbUserInfo;
        /// <summary>
        /// Holds the keys of dsKlienti, so index 0 here is the entry that NactiDsKlienta(0) loads.
        /// </summary>
        private static string[] datoveSchranky;
        private static Dictionary<string, DsKlient> dsKlienti;

        #endregion

        static Nastaveni()
        {
            // The map is created once here and afterwards only cleared, so JsouNacteniDsKlienti
            // can read Count without a null check.
            DsKlienti = new Dictionary<string, DsKlient>();
        }


        #region Public

        public static string[] DatoveSchranky
        {
            get
            {
                return datoveSchranky;
            }
            private set
            {
                datoveSchranky = value;
            }
        }

        public static Dictionary<string, DsKlient> DsKlienti
        {
            get
            {
                return dsKlienti;
            }
            private set
            {
                dsKlienti = value;
            }
        }

        public static bool JsouNacteniDsKlienti
        {
            get
            {
                return dsKlienti.Count > 0;
            }
        }


        public static Guid? IdUzivatele
        {
            get
            {
                return PDSNet.Common.WebServiceKlient.IdUzivatele;
            }
            set
            {
                //Vynulujeme DS klienty
                VynulujDsKlienta();

                if (value != null)
                {
                    // Reloads the stored settings before GetWsSadaId reads ISDS_WsSada from them.
                    PDSNet.PDSNetLibrary.Properties.Settings.Default.Reload();

                    Guid wsSada = GetWsSadaId();

                    //Nejdříve zkusit načíst data provozovatele - lze přidat pouze jednu připojovací položku
                    if (DsKlienti.Count == 0 && UzivatelServis.MaPrihlasovaciUdajeDoDs(value.Value))
                    {
                        string drDbId, drLogin, drHeslo, drCertifikat;
                        UzivatelServis.NacistPrihlasovaciUdajeDoDs(value.Value, out drDbId, out drLogin, out drHeslo, out drCertifikat);
                        // Keyed by the dbID read from storage. The map was just cleared, so this
                        // is its only entry.
                        DsKlienti.Add(drDbId, new DsKlient(wsSada, drDbId, drLogin, drHeslo, drCertifikat));
                    }

                    // The key array is rebuilt from the map so the first entry can be looked up by
                    // index. With an empty map it becomes an empty array.
                    DatoveSchranky = new string[DsKlienti.Count];
                    DsKlienti.Keys.CopyTo(DatoveSchranky, 0);

                    if (DsKlienti.Count > 0)
                    {
                        // The user id is stored only once at least one entry exists; otherwise it
                        // stays null from the reset above.
                        PDSNet.Common.WebServiceKlient.IdUzivatele = value;
                        NactiDsKlienta(0);
                    }
                    else
                    {
                        // Without stored user credentials, this branch runs only if
                        // WebServiceKlient still holds a certificate path, or both a login and a
                        // password. It queries the owner and registers one entry under the current
                        // WebServiceKlient.DbID.
                        if (!string.IsNullOrEmpty(PDSNet.Common.WebServiceKlient.CestaKSouboruCertifikatu)
                            || (!string.IsNullOrEmpty(PDSNet.Common.WebServiceKlient.Login) && !string.IsNullOrEmpty(PDSNet.Common.WebServiceKlient.Heslo)))
                        {
                            PDSNet.Common.WebServiceKlient.IdUzivatele = null;

                            try
                            {
                                dbOwnerInfo = Akce.UzivatelskeInfo.NacistVlastnikaDsPrihlasenehoUzivatele();
                                DsKlienti.Add(PDSNet.Common.WebServiceKlient.DbID, new DsKlient(wsSada, PDSNet.Common.WebServiceKlient.DbID, PDSNet.Common.WebServiceKlient.Login, PDSNet.Common.WebServiceKlient.Heslo, PDSNet.Common.WebServiceKlient.CestaKSouboruCertifikatu));
                                NactiDsKlienta(0);
                            }
                            catch
                            {
                                // Any failure in the owner query, the Add or the load ends in the
                                // fully reset state instead of propagating.
                                VynulujDsKlienta();
                            }
                        }
                        else
                        {
                            VynulujDsKlienta();
                        }
                    }
                }
            }
        }

        public static string DbID
        {
            get
            {
                return PDSNet.Common.WebServiceKlient.DbID;
            }
        }
        


        public static bool JeNactenVlastnik
        {
            get
            {
                return (dbOwnerInfo != null);
            }
        }

        public static bool JeNactenUzivatel
        {
            get
            {
                return (dbUserInfo != null);
            }
        }

        public static tDbOwnerInfo DbOwnerInfo
        {
            get
            {
                // The first read calls the service. A failure throws out of the getter and leaves
                // the field null, so the next read tries again.
                if (dbOwnerInfo == null)
                    dbOwnerInfo = Akce.UzivatelskeInfo.NacistVlastnikaDsPrihlasenehoUzivatele();
                return dbOwnerInfo;
            }
            internal set
            {
                // Only null is acted on and any other value is ignored, so this setter can clear
                // the cache but never store a record.
                if (value == null) dbOwnerInfo = null;
            }
        }

        public static tDbUserInfo DbUserInfo
        {
            get
            {
                if (dbUserInfo == null)
                    dbUserInfo = Akce.UzivatelskeInfo.NacistInfoPrihlasenehoUzivatele();
                return dbUserInfo;
            }
            internal set
            {
                if (value == null) dbUserInfo = null;
            }
        }

        #endregion

        #region Soukromé metody

        private static void NactiDsKlienta(int poradi)
        {
            // Looks up the dbID at that index in DatoveSchranky, so the array must already hold
            // the entry; an out-of-range index throws.
            NactiDsKlienta(DatoveSchranky[poradi]);
        }

        private static void NactiDsKlienta(string dbId)
        {
            DsKlient client = DsKlienti[dbId];

            PDSNet.Common.WebServiceKlient.DbID = client.DbID;
            PDSNet.Common.WebServiceKlient.Login = client.Login;

            // A stored password that Sifrovani reports as encrypted is decrypted. On a
            // CryptographicException the error is passed to EngineAplikace.Chyba, and the stored
            // value is handed on unchanged so loading continues.
            if (Sifrovani.JeSifrovano(client.Heslo))
            {
                //Rozšifrování hesla
                try
                {
                    PDSNet.Common.WebServiceKlient.Heslo = Sifrovani.Decrypt(client.Heslo);
                }
                catch (System.Security.Cryptography.CryptographicException err)
                {
                    TISNet.AppLibrary.EngineAplikace.Chyba(new ApplicationException(TISNet.AppLibrary.Properties.Resources.ChybaSifrovaniHesloDs, err));

                    //Bude umožněno přístup s nerozšifrovaným heslem
                    PDSNet.Common.WebServiceKlient.Heslo = client.Heslo;
                }
            }
            else
            {
                PDSNet.Common.WebServiceKlient.Heslo = client.Heslo;
            }

            PDSNet.Common.WebServiceKlient.CestaKSouboruCertifikatu = client.CestaKSouboruCertifikatu;
        }

        private static void VynulujDsKlienta()
        {
            // DbID is set to the DbIDBezVlastnika resource value, not null, while login, password
            // and certificate path become null.
            DsKlienti.Clear();
            DatoveSchranky = new string[0];
            dbOwnerInfo = null;
            dbUserInfo = null;

            PDSNet.Common.WebServiceKlient.IdUzivatele = null;
            PDSNet.Common.WebServiceKlient.DbID = Properties.Resources.DbIDBezVlastnika;
            PDSNet.Common.WebServiceKlient.Login = null;
            PDSNet.Common.WebServiceKlient.Heslo = null;
            PDSNet.Common.WebServiceKlient.CestaKSouboruCertifikatu = null;
        }


        public static void ObnovDbOwnerInfo()
        {
            dbOwnerInfo = null;
            // Reading the property after clearing the field forces a fresh service call; the value
            // read is discarded.
            var d = DbOwnerInfo;
        }

        public static void ObnovDbUserInfo()
        {
            dbUserInfo = null;
            var d = DbUserInfo;
        }
        #endregion


        #region KONFIGURACE A NAČÍTÁNÍ

        internal static Guid GetWsSadaId()
        {
            Guid drGuid = PDSNet.PDSNetLibrary.Properties.Settings.Default.ISDS_WsSada;

            // An empty GUID in the settings falls back to a fixed built-in set id.
            if (drGuid == Guid.Empty)
                drGuid = new Guid("274EDC2F-C820-4B72-9202-F4A54B76F218");

            return drGuid;
        }

        public static void NacistAdresyDsWebovychSluzebZDatabaze(Guid wsSadaId)
        {
            string url, crt;

            // For each of the four services, a null or empty url or certificate value from the
            // database leaves that client's current setting unchanged.
            EngineAplikace.NacistAdresuDsWeboveSluzbyZDatabaze(wsSadaId, "dmInfoWebService", out url, out crt);
            if (!string.IsNullOrEmpty(url))
                dmInfoWebServiceKlient.WebServiceUrlPripojeniHeslo = url;
            if (!string.IsNullOrEmpty(crt))
                dmInfoWebServiceKlient.WebServiceUrlPripojeniCertifikat = crt;

            EngineAplikace.NacistAdresuDsWeboveSluzbyZDatabaze(wsSadaId, "dmOperationsWebService", out url, out crt);
            if (!string.IsNullOrEmpty(url))
                dmOperationsWebServiceKlient.WebServiceUrlPripojeniHeslo = url;
            if (!string.IsNullOrEmpty(crt))
                dmOperationsWebServiceKlient.WebServiceUrlPripojeniCertifikat = crt;

            EngineAplikace.NacistAdresuDsWeboveSluzbyZDatabaze(wsSadaId, "DataBoxSearchWebService", out url, out crt);
            if (!string.IsNullOrEmpty(url))
                DataBoxSearchWebServiceKlient.WebServiceUrlPripojeniHeslo = url;
            if (!string.IsNullOrEmpty(crt))
                DataBoxSearchWebServiceKlient.WebServiceUrlPripojeniCertifikat = crt;

            EngineAplikace.NacistAdresuDsWeboveSluzbyZDatabaze(wsSadaId, "DataBoxAccessWebService", out url, out crt);
            if (!string.IsNullOrEmpty(url))
                DataBoxAccessWebServiceKlient.WebServiceUrlPripojeniHeslo = url;
            if (!string.IsNullOrEmpty(crt))
                DataBoxAccessWebServiceKlient.WebServiceUrlPripojeniCertifikat = crt;
        }

        #endregion
    }
}
