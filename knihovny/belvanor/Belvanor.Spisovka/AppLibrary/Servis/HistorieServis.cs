/*
 * Writes history records for documents and deliveries through the other library's data context.
 * Each record is submitted at once, separately from any SpisovkaDataContext the caller holds. The
 * description text comes from the change-type list or from the caller.
 */
using System;
using System.Linq;
using Belvanor.TISNet.DataLibrary;
using Belvanor.TISNet.DataLibrary.Servis;

namespace Belvanor.Spisovka.AppLibrary.Servis
{
    /// <summary>
    /// Záznamy historie písemností a zásilek (přes TISNet HistorieServis.DataAplikace).
    /// </summary>
    public static class HistorieServis
    {
        /// <summary>
        /// Typ změny: pořízení písemnosti.
        /// </summary>
        public const int PorizeniPisemnosti = 100;

        public static void PridejZaznamPisemnostiPorizeni(Guid pisemnostId, Guid uzivatelId)
        {
            // First throws InvalidOperationException when the change-type list has no entry with
            // code 100.
            PridejZaznam(pisemnostId, uzivatelId, PorizeniPisemnosti,
                CiselnikyServis.CiselnikTypZmeny.First(c => c.Kod == PorizeniPisemnosti).Text);
        }

        public static void PridejZaznamZasilky(Guid zasilkaId, Guid uzivatelId, int typZmeny, string text)
        {
            PridejZaznam(zasilkaId, uzivatelId, typZmeny, text);
        }

        private static void PridejZaznam(Guid objektId, Guid uzivatelId, int typZmeny, string text)
        {
            // A context other than the caller's, so this SubmitChanges commits only the history
            // row.
            AplikaceDataContext data = TISNet.AppLibrary.Servis.HistorieServis.DataAplikace;
            data.Historie.InsertOnSubmit(new Historie() { Id = Guid.NewGuid(), ObjektId = objektId, UzivatelId = uzivatelId, TypZmeny = typZmeny, Popis = text, Datum = DateTime.Now });
            data.SubmitChanges();
        }
    }
}
