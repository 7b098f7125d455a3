/*
 * Moves deliveries between states on the caller's data context. ZapsatZmenu records each change in
 * history and then submits. The history text is found from a code derived from the new state.
 */
using System;
using System.Linq;
using Belvanor.Spisovka.AppLibrary.Vycty;
using Belvanor.Spisovka.DataLibrary;
using Belvanor.Spisovka.DataLibrary.Spisovka;
using Belvanor.TISNet.DataLibrary.Servis;

namespace Belvanor.Spisovka.AppLibrary.Servis
{
    public static class ZasilkaServis
    {
        /// <summary>
        /// Zásilka vypravena do ISDS: stav 40, datum odeslání, záznam historie.
        /// </summary>
        public static void ZasilkaNastavitVypravenaDoDs(SpisovkaDataContext db, Guid idZasilky, Guid funkceUzivateleId)
        {
            // First throws InvalidOperationException if no delivery has this Id, before anything
            // changes.
            Zasilka zasilka = db.Zasilky.First(z => z.Id == idZasilky);
            zasilka.Stav = (byte)StavyZasilek.VypravenaDoDs;
            zasilka.DatumOdeslani = DateTime.Now;
            ZapsatZmenu(db, zasilka, funkceUzivateleId);
        }

        /// <summary>
        /// Přijaté zásilky (stav 60) přenese do podatelny (stav 61), každou se záznamem historie.
        /// </summary>
        public static void ZasilkaPrenestDoPodatelny(SpisovkaDataContext db, Guid[] ids, Guid funkceUzivateleId)
        {
            // An empty array changes nothing and submits nothing. Each delivery is submitted on
            // its own, so a failure stops the loop with earlier ones already saved.
            foreach (Guid id in ids)
            {
                Zasilka zasilka = db.Zasilky.First(z => z.Id == id);
                zasilka.Stav = (byte)StavyZasilek.PrenesenaDoPodatelny;
                ZapsatZmenu(db, zasilka, funkceUzivateleId);
            }
        }

        private static void ZapsatZmenu(SpisovkaDataContext db, Zasilka zasilka, Guid funkceUzivateleId)
        {
            // The function record must exist and have a user, or First or Value throws.
            Guid uzivatelId = db.FunkceUzivatelu.First(f => f.Id == funkceUzivateleId).UzivatelId.Value;
            // The change type is 400 plus the new state: 40 gives 440 and 61 gives 461. That code
            // must exist in the change-type list.
            int typZmeny = 400 + zasilka.Stav.Value;
            // The history row is committed through its own context before this SubmitChanges, so
            // it stays even if the submit below fails.
            HistorieServis.PridejZaznamZasilky(zasilka.Id, uzivatelId, typZmeny,
                CiselnikyServis.CiselnikTypZmeny.First(c => c.Kod == typZmeny).Text);
            db.SubmitChanges();
        }
    }
}
