using System;
using System.Linq;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;

namespace Belvanor.Spisovka.AppLibrary.Servis
{
    /// <summary>
    /// Přihlašovací údaje uživatelů do datových schránek.
    /// </summary>
    public static class UzivatelServis
    {
        public static bool MaPrihlasovaciUdajeDoDs(Guid uzivatelId)
        {
            using (var db = new SpisovkaDataContext())
                return db.UzivateleDs.Any(u => u.UzivatelId == uzivatelId);
        }

        /// <summary>
        /// Vydá v tomto pořadí: id datové schránky, login, heslo (prosté nebo šifrované), cestu k souboru certifikátu.
        /// </summary>
        public static void NacistPrihlasovaciUdajeDoDs(Guid uzivatelId, out string dbId, out string login, out string heslo, out string certifikat)
        {
            using (var db = new SpisovkaDataContext())
            {
                UzivatelDs u = db.UzivateleDs.First(x => x.UzivatelId == uzivatelId);
                dbId = u.DbID;
                login = u.Login;
                heslo = u.Heslo;
                certifikat = u.Certifikat;
            }
        }
    }
}
