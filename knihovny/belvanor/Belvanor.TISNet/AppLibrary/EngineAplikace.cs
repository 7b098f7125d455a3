using System;
using System.Linq;
using Belvanor.TISNet.DataLibrary;

namespace Belvanor.TISNet.AppLibrary
{
    /// <summary>
    /// Stav aplikace a její hlášení do logu NLog.
    /// </summary>
    public static class EngineAplikace
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public static bool SpolupracujeSDatabaziTopeko { get; set; }

        public static Guid? IdUzivatele { get; set; }

        public static void Chyba(Exception chyba)
        {
            logger.Error(chyba, chyba.Message);
        }

        public static void Zprava(string zprava)
        {
            logger.Warn(zprava);
        }

        /// <summary>
        /// Adresy webové služby ISDS ze sady webových služeb; prázdné, když v databázi není.
        /// </summary>
        public static void NacistAdresuDsWeboveSluzbyZDatabaze(Guid wsSadaId, string nazevSluzby, out string url, out string urlCertifikat)
        {
            using (var data = new AplikaceDataContext())
            {
                WsSada sluzba = data.WsSady.FirstOrDefault(s => s.WsSadaId == wsSadaId && s.NazevSluzby == nazevSluzby);
                url = sluzba == null ? null : sluzba.UrlPripojeniHeslo;
                urlCertifikat = sluzba == null ? null : sluzba.UrlPripojeniCertifikat;
            }
        }
    }
}
