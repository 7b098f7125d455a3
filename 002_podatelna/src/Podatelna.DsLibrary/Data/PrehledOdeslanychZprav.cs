using System;
using System.Collections.Generic;

namespace Belvanor.Podatelna.DsLibrary.Data
{
    /// <summary>
    /// Přehled odeslaných zpráv do datové schránky.
    /// </summary>
    public sealed class PrehledOdeslanychZprav : PrehledZprav<NahledZpravy>
    {
        /// <summary>
        /// Vytvoří nový přehled zpráv.
        /// </summary>
        public PrehledOdeslanychZprav( List<NahledZpravy> zpravy )
            : base( zpravy )
        {
        }

        /// <summary>
        /// Vytvoří textový náhled z odeslaných zpráv. Pokud není zpráv, což je indikováno
        /// v <paramref name="MaZpravy"/>, tak je textem "Žádné zprávy".
        /// </summary>
        /// <param name="KratkyText">
        /// Pokud je True, použijí se krátké texty zpráv.
        /// </param>
        /// <returns>
        /// Textový náhled k odeslaným zprávám.
        /// </returns>
        public string TextSeznam( bool KratkyText )
        {
            string text;

            // MaZpravy is fixed when the overview is constructed. Items added to Seznam afterwards
            // are still listed, but the count printed here stays the original one.
            if( !MaZpravy )
                text = "Žádné zprávy";
            else
            {
                // The output is the count first, then one line per message. The long form doubles
                // the newline so items are separated by a blank line.
                text = string.Format( "{0}", Pocet );

                foreach( var zaznam in Seznam )
                {
                    if( KratkyText )
                        text = string.Format(
                            "{0}{1}{2}",
                            text,
                            Environment.NewLine,
                            zaznam.TextOdeslanaKratky()
                            );
                    else
                        text = string.Format(
                            "{0}{1}{1}{2}",
                            text,
                            Environment.NewLine,
                            zaznam.TextOdeslana()
                            );
                }
            }

            return text;
        }
    }
}
