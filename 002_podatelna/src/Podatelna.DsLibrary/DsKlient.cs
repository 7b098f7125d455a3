/*
 * Holds the login data of one data box: service set, box id, login, password and certificate path.
 * The constructor sets them once, and every setter is private, so they are read-only afterwards.
 */
using System;

namespace Belvanor.Podatelna.DsLibrary
{
    /// <summary>
    /// Přihlašovací údaje jedné datové schránky.
    /// </summary>
    public class DsKlient
    {
        /// <summary>
        /// Each argument is stored as given, with no checks, so null or empty values pass through
        /// unchanged.
        /// </summary>
        public DsKlient(Guid wsSada, string dbId, string login, string heslo, string cestaKSouboruCertifikatu)
        {
            WsSada = wsSada;
            DbID = dbId;
            Login = login;
            Heslo = heslo;
            CestaKSouboruCertifikatu = cestaKSouboruCertifikatu;
        }

        /// <summary>
        /// Sada webových služeb ISDS.
        /// </summary>
        public Guid WsSada { get; private set; }
        public string DbID { get; private set; }
        public string Login { get; private set; }
        public string Heslo { get; private set; }
        public string CestaKSouboruCertifikatu { get; private set; }
    }
}
