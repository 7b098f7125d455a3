using System;
using System.Linq;

using Belvanor.TISNet.AppLibrary;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.Spisovka.AppLibrary.Filtry;
using Belvanor.Spisovka.AppLibrary.Servis;

namespace Belvanor.Podatelna.DsLibrary.Akce
{
    /// <summary>
    /// Představuje akci v aplikaci, která obsluhuje přenos datových zpráv.
    /// </summary>
    public class PrenestVseDoSpisovky
    {
        /// <summary>
        /// Provádí přenos datových zpráv.
        /// </summary>
        public static void Provest(Guid funkceUzivateleId)
        {
            using (SpisovkaDataContext dataSpisovka = new SpisovkaDataContext())
            {
                FunkceUzivatele funkceUzivatele = dataSpisovka.FunkceUzivatelu.Where(f => f.Id == funkceUzivateleId).FirstOrDefault();
                Nastaveni.IdUzivatele = funkceUzivatele.UzivatelId;
                if (Nastaveni.JsouNacteniDsKlienti)
                {
                    Guid[] seznamIdKPreneseni = dataSpisovka.ZobrazeniPisemnostiFunkceZasilka
                            .OrderBy(z => z.DatumOdeslani)
                            .Where(FiltrPisemnost.JeDsKPreneseni<ZobrazeniPisemnostFunkceZasilka>(Nastaveni.DbID))
                            .Select(z => z.IdZasilky)
                            .ToArray();
                    Provest(dataSpisovka, seznamIdKPreneseni, funkceUzivateleId);
                }
            }
        }

        /// <summary>
        /// Provedení obsluhy přenosu datových zpráv ze seznamu do Spisovky.
        /// </summary>
        /// <param name="dataSpisovka">Datový Data context.</param>
        /// <param name="seznamIdKPreneseni">Seznam ID zásilek pro přenos.</param>
        /// <param name="funkceUzivateleId">Funkce uživatele v db Spisovka.</param>
        public static void Provest(SpisovkaDataContext dataSpisovka, Guid[] seznamIdKPreneseni, Guid funkceUzivateleId)
        {
            ZasilkaServis.ZasilkaPrenestDoPodatelny(dataSpisovka, seznamIdKPreneseni, funkceUzivateleId);
        }
    }
}
