using System;
using System.Linq;
using System.Collections.Generic;

namespace Belvanor.Podatelna.DsLibrary.Data
{
    /// <summary>
    /// Společný základ přehledu zpráv.
    /// </summary>
    public abstract class PrehledZprav<T> where T : NahledZpravy
    {
        /// <summary>
        /// Přehled obsahuje nějaké zprávy.
        /// </summary>
        public bool MaZpravy
        {
            get;
            private set;
        }
        /// <summary>
        /// Počet zpráv v přehledu.
        /// </summary>
        public int Pocet
        {
            get;
            private set;
        }
        /// <summary>
        /// Čas dodání první zprávy v seznamu.
        /// </summary>
        public DateTime? DatumPrvniZpravy
        {
            get;
            private set;
        }
        /// <summary>
        /// Čas dodání poslední zprávy v seznamu.
        /// </summary>
        public DateTime? DatumPosledniZpravy
        {
            get;
            private set;
        }
        /// <summary>
        /// Seznam zpráv.
        /// </summary>
        public List<T> Seznam
        {
            get;
            private set;
        }

        /// <summary>
        /// Vytvoří nový přehled zpráv.
        /// </summary>
        public PrehledZprav( List<T> zpravy )
        {
            // The list is stored by reference, not copied. Pocet, MaZpravy and both dates are
            // computed once here and do not follow later changes to it. A null list throws on
            // Count.
            Seznam = zpravy;
            Pocet = zpravy.Count;
            MaZpravy = Pocet > 0;

            if( MaZpravy )
            {
                // "First" and "last" mean list position, not earliest and latest CasDodani, so
                // they depend on the caller's ordering. With one message both dates are equal.
                // With none both stay null.
                T zprava = zpravy.First();
                DatumPrvniZpravy = zprava.CasDodani;

                zprava = zpravy.Last();
                DatumPosledniZpravy = zprava.CasDodani;
            }
        }
    }
}
