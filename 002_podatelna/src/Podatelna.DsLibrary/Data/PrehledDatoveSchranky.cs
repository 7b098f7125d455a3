using System;

namespace Belvanor.Podatelna.DsLibrary.Data
{
    /// <summary>
    /// Podrobný přehled k datové schránce.
    /// </summary>
    public sealed class PrehledDatoveSchranky
    {
        /// <summary>
        /// Čas, kdy se prováděla kontrola.
        /// </summary>
        public DateTime CasKontroly
        {
            get;
            internal set;
        }
        /// <summary>
        /// Přehled aktualně přijatých zpráv.
        /// </summary>
        public PrehledPrijatychZprav PrijateZpravy
        {
            get;
            internal set;
        }
        /// <summary>
        /// Přehled odeslaných zpráv.
        /// </summary>
        public PrehledOdeslanychZprav OdeslaneZpravy
        {
            get;
            internal set;
        }
        /// <summary>
        /// Přehled aktualně přijatých doručenek.
        /// </summary>
        public PrehledDorucenek Dorucenky
        {
            get;
            internal set;
        }
        /// <summary>
        /// Datová schránka obsahuje nějaké zprávy.
        /// </summary>
        public bool MaZpravy
        {
            get;
            internal set;
        }
        /// <summary>
        /// Vrací textový náhled k přehledu.
        /// </summary>
        /// <param name="KratkyText">
        /// True, pokud nemají být výpisy tak dlouhé,
        /// jestljie ano, je text omezen na 255 znaků.
        /// </param>
        /// <returns>
        /// Textový náhled k přehledu.
        /// </returns>
        public string TextPrehled( bool KratkyText )
        {
            string text;

            // When MaZpravy is false, PrijateZpravy and OdeslaneZpravy are not read, so they may
            // be unset. Dorucenky is never part of this text.
            if( !MaZpravy )
                text = "Žádné zprávy";
            else
            {
                text = string.Format(
                    "Přijaté zprávy: {0}{1}",
                    PrijateZpravy.TextSeznam( KratkyText ),
                    Environment.NewLine
                    );

                // The received section already ends with a newline, so the extra newline here
                // leaves a blank line before the sent section. The result also ends with a
                // newline.
                text = string.Format(
                    "{0}{2}Odeslané zprávy: {1}{2}",
                    text,
                    OdeslaneZpravy.TextSeznam( KratkyText ),
                    Environment.NewLine
                    );

                // Only the combined text is cut. 252 characters plus "..." gives exactly 255. The
                // "Žádné zprávy" branch is never cut.
                if( KratkyText && text.Length > 255 )
                    text = text.Substring( 0, 252 ) + "...";
            }

            return text;
        }
    }
}
