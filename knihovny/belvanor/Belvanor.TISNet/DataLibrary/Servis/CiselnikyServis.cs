using System.Collections.Generic;
using System.Linq;

namespace Belvanor.TISNet.DataLibrary.Servis
{
    public static class CiselnikyServis
    {
        private static List<TypZmeny> ciselnikTypZmeny;

        /// <summary>
        /// Číselník typů změn historie (načtený jednou).
        /// </summary>
        public static List<TypZmeny> CiselnikTypZmeny
        {
            get
            {
                if (ciselnikTypZmeny == null)
                    using (var data = new AplikaceDataContext())
                        ciselnikTypZmeny = data.CiselnikTypZmeny.ToList();
                return ciselnikTypZmeny;
            }
        }
    }
}
