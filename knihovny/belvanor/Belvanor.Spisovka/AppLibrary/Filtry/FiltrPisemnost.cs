using System;
using System.Linq.Expressions;
using Belvanor.Spisovka.AppLibrary.Vycty;
using Belvanor.Spisovka.DataLibrary.Spisovka;

namespace Belvanor.Spisovka.AppLibrary.Filtry
{
    /// <summary>
    /// Podmínky nad pohledem ZobrazeniPisemnostFunkceZasilka pro datovou schránku dbId.
    /// </summary>
    public static class FiltrPisemnost
    {
        /// <summary>
        /// Zásilka připravená k odeslání datovou schránkou, dosud bez DmID.
        /// </summary>
        public static Expression<Func<T, bool>> JeDsKOdeslani<T>(string dbId) where T : ZobrazeniPisemnostFunkceZasilka
        {
            return z => z.ZpusobOdeslani == 40 && z.StavZasilky == (byte)StavyZasilek.PripravenaKOdeslaniDs && z.DmID == null && (z.DbIDOwn == null || z.DbIDOwn == dbId);
        }

        /// <summary>
        /// Vlastní písemnost odeslaná ze schránky dbId.
        /// </summary>
        public static Expression<Func<T, bool>> JeDsOdeslana<T>(string dbId) where T : ZobrazeniPisemnostFunkceZasilka
        {
            return z => z.Typ != 510 && z.DmID != null && z.DbIDOwn == dbId;
        }

        /// <summary>
        /// Datová zpráva přijatá do schránky dbId, dosud nepřenesená do podatelny.
        /// </summary>
        public static Expression<Func<T, bool>> JeDsKPreneseni<T>(string dbId) where T : ZobrazeniPisemnostFunkceZasilka
        {
            return z => z.Typ == 510 && z.DbIDOwn == dbId && z.StavZasilky == (byte)StavyZasilek.PrijataZDs;
        }
    }
}
