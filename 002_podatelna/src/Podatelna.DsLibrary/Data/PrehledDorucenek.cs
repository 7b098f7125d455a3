using System;
using System.Collections.Generic;

namespace Belvanor.Podatelna.DsLibrary.Data
{
    /// <summary>
    /// Přehled doručenek.
    /// </summary>
    public sealed class PrehledDorucenek : PrehledZprav<NahledDorucenky>
    {
        /// <summary>
		/// Vytvoří nový přehled zpráv.
		/// </summary>
        public PrehledDorucenek( List<NahledDorucenky> dorucenky )
            : base( dorucenky )
        {
        }

		/// <summary>
		/// Vytvoří textový náhled z doručenek. Pokud není doručenek, což je indikováno
		/// v <paramref name="MaZpravy"/>, tak je textem "Žádné doručenky".
		/// </summary>
		/// <param name="KratkyText">
		/// Pokud je True, použijí se krátké texty doručenek.
		/// </param>
		/// <returns>
		/// Textový náhled k doručenkám.
		/// </returns>
        public string TextSeznam( bool KratkyText )
        {
            string text;

            // MaZpravy comes from the base constructor and is false only when the list given there
            // was empty.
            if( !MaZpravy )
                text = "Žádné doručenky";
            else
            {
				// The listing starts with the count, and each receipt follows on its own line. The
				// long form adds a blank line between items. Receipts are rendered with the
				// sent-message texts.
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
