using System;
using System.Collections.Generic;

namespace Belvanor.Podatelna.DsLibrary.Data
{
    /// <summary>
    /// Přehled přijatých zpráv z ISDS.
    /// </summary>
    public sealed class PrehledPrijatychZprav : PrehledZprav<NahledZpravy>
    {
        /// <summary>
        /// Vytvoří nový přehled zpráv.
        /// </summary>
        public PrehledPrijatychZprav( List<NahledZpravy> zpravy )
            : base( zpravy )
        {
        }

        /// <summary>
        /// Vytvoří textový náhled z přijatých zpráv. Pokud není zpráv, což je indikováno
        /// v <paramref name="MaZpravy"/>, tak je textem "Žádné zprávy".
        /// </summary>
        /// <param name="KratkyText">
        /// Pokud je True, použijí se krátké texty zpráv.
        /// </param>
        /// <returns>
        /// Textový náhled k přijatým zprávám.
        /// </returns>
        public string TextSeznam( bool KratkyText )
        {
            string text;

            // MaZpravy and Pocet are fixed at construction. Adding to Seznam later changes the
            // listed items but not this branch or the printed count.
            if( !MaZpravy )
                text = "Žádné zprávy";
            else
            {
                // The output is the count first, then one line per message. Received messages use
                // the received-message texts, unlike the sent and receipt overviews.
                text = string.Format( "{0}", Pocet );

                foreach( var zaznam in Seznam )
                {
                    if( KratkyText )
                        text = string.Format(
                            "{0}{1}{2}",
                            text,
                            Environment.NewLine,
                            zaznam.TextPrijataKratky()
                            );
                    else
                        text = string.Format(
                            "{0}{1}{1}{2}",
                            text,
                            Environment.NewLine,
                            zaznam.TextPrijata()
                            );
                }
            }

            return text;
        }
    }
}
