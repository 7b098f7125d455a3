using System;

namespace Belvanor.PDSNet.Common
{
    /// <summary>
    /// Přihlašovací údaje do datové schránky, kterými se volají webové služby ISDS.
    /// </summary>
    public static class WebServiceKlient
    {
        public static Guid? IdUzivatele { get; set; }
        public static string DbID { get; set; }
        public static string Login { get; set; }
        public static string Heslo { get; set; }
        public static string CestaKSouboruCertifikatu { get; set; }
    }

    /// <summary>
    /// Způsob zpracování dotazu vůči uživateli.
    /// </summary>
    public enum ZpusobZpracovani
    {
        /// <summary>
        /// Bez uživatelského rozhraní.
        /// </summary>
        Nic
    }

    /// <summary>
    /// Klient jedné operace webové služby ISDS.
    /// </summary>
    public abstract class WebSluzbaKlient
    {
        protected WebSluzbaKlient(string operace, string urlHeslo, string urlCertifikat)
        {
            Operace = operace;
            UrlHeslo = urlHeslo;
            UrlCertifikat = urlCertifikat;
        }

        /// <summary>
        /// Název operace ISDS (prvek těla zprávy SOAP).
        /// </summary>
        public string Operace { get; private set; }

        /// <summary>
        /// Adresa služby pro přihlášení jménem a heslem.
        /// </summary>
        public string UrlHeslo { get; private set; }

        /// <summary>
        /// Adresa služby pro přihlášení certifikátem.
        /// </summary>
        public string UrlCertifikat { get; private set; }
    }
}
