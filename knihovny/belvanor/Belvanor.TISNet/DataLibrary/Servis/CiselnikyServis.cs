using System.Collections.Generic;
using System.Linq;

namespace Belvanor.TISNet.DataLibrary.Servis
{
    public static class CiselnikyServis
    {
        private static List<TypZmeny> ciselnikTypZmeny;

        /// <summary>
        /// Číselník typů změn historie, načtený jednou z data contextu historie (i uvnitř transakce, která ho sdílí).
        /// </summary>
        public static List<TypZmeny> CiselnikTypZmeny
        {
            get
            {
                if (ciselnikTypZmeny == null)
                    ciselnikTypZmeny = AppLibrary.Servis.HistorieServis.DataAplikace.CiselnikTypZmeny.ToList();
                return ciselnikTypZmeny;
            }
        }
    }
}
