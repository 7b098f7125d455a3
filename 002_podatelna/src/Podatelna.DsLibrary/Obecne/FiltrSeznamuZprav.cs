using System;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.Podatelna.DsLibrary.Vycty;

namespace Belvanor.Podatelna.DsLibrary.Obecne
{
	/// <summary>
	/// Filtr pro seznam zpráv z datové schránky.
	/// </summary>
	internal struct FiltrSeznamuZprav
	{
		/// <summary>
		/// Dotaz na přijaté (došlé) zprávy v datové schránce.
		/// </summary>
		/// <returns>
		/// Dotaz do ISDS.
		/// </returns>
		public tListOfFReceivedInput DotazDosleZpravy()
		{
            // The struct is passed by value, so the query is built from a copy of this filter.
            return DotazDosleZpravy( this );
		}

        public tListOfSentInput DotazOdeslaneZpravy()
        {
            return DotazOdeslaneZpravy( this );
        }

        /// <summary>
        /// Dotaz na přijaté (došlé) zprávy v datové schránce.
        /// </summary>
        /// <returns>
        /// Dotaz do ISDS.
        /// </returns>
        public static tListOfFReceivedInput DotazDosleZpravy( FiltrSeznamuZprav filtr )
        {
            // Offset and limit are sent as decimal strings. With Vychozi that is "0" and "50".
            return new tListOfFReceivedInput()
            {
                dmFromTime = filtr.DatumCasOd,
                dmToTime = filtr.DatumCasDo,
                dmOffset = filtr.Zacatek.ToString(),
                dmLimit = filtr.Pocet.ToString(),
                dmStatusFilter = filtr.Stav == StavyDatovychZpravFiltr.Vse ? "-1" : ( (int) filtr.Stav ).ToString(),
            };
        }

        /// <summary>
        /// Dotaz na odeslané zprávy v datové schránce.
        /// </summary>
        /// <returns>
        /// Dotaz do ISDS.
        /// </returns>
        public static tListOfSentInput DotazOdeslaneZpravy( FiltrSeznamuZprav filtr )
        {
            return new tListOfSentInput()
            {
                dmFromTime = filtr.DatumCasOd,
                dmToTime = filtr.DatumCasDo,
                dmOffset = filtr.Zacatek.ToString(),
                dmLimit = filtr.Pocet.ToString(),
                dmStatusFilter = filtr.Stav == StavyDatovychZpravFiltr.Vse ? "-1" : ( (int) filtr.Stav ).ToString(),
            };
        }

        /// <summary>
        /// Vrací filtr s výchozími hodnotami.
        /// </summary>
        /// <returns>
        /// Filtr.
        /// </returns>
        public static FiltrSeznamuZprav Vychozi()
        {
            // No time bounds, the first 50 messages from offset 0, all states. A plain
            // default(FiltrSeznamuZprav) instead has Pocet 0, which is sent as limit "0".
            return new FiltrSeznamuZprav()
            {
                DatumCasOd = null,
                DatumCasDo = null,
                Zacatek = 0,
                Pocet = 50,

                Stav = StavyDatovychZpravFiltr.Vse
            };
        }

        public static FiltrSeznamuZprav DoruceneNeprectene()
        {
            var f = Vychozi();
            f.Stav = StavyDatovychZpravFiltr.DorucenaPrihlasenim | StavyDatovychZpravFiltr.DorucenaFikci;

            return f;
        }

        public static FiltrSeznamuZprav Dorucene()
        {
            var f = DoruceneNeprectene();
            // Built on DoruceneNeprectene, so it always includes both of its states.
            f.Stav |= StavyDatovychZpravFiltr.Prectena;

            return f;
        }

        public static FiltrSeznamuZprav Nedorucitelne()
        {
            var f = Vychozi();
            // Replaces the state entirely and does not add to the default Vse.
            f.Stav = StavyDatovychZpravFiltr.Nedorucitelna | StavyDatovychZpravFiltr.Zavirovana;

            return f;
        }

        public static FiltrSeznamuZprav Zpracovane()
        {
            // Union of Dorucene and the undeliverable states.
            var f = Dorucene();
            f.Stav |= StavyDatovychZpravFiltr.Nedorucitelna | StavyDatovychZpravFiltr.Zavirovana;

            return f;
        }

        /// <summary>
        /// Pokud je zadán datum a čas, je většinou nbrán jen datum, čas nikoliv.
        /// </summary>
        public DateTime? DatumCasOd
        {
            get;
            set;
        }
        /// <summary>
        /// Pokud je zadán datum a čas, je většinou nbrán jen datum, čas nikoliv.
        /// </summary>
        public DateTime? DatumCasDo
        {
            get;
            set;
        }
        /// <summary>
        /// Pořadí první vracené zprávy.
        /// </summary>
        public int Zacatek
        {
            get;
            set;
        }
        /// <summary>
        /// Maximální počet vracených zpráv.
        /// </summary>
        public int Pocet
        {
            // Sent to the service as dmLimit. Zero is passed through unchanged.
            get;
            set;
        }
        /// <summary>
        /// Filtr stavů zpráv.
        /// </summary>
        public StavyDatovychZpravFiltr Stav
        {
            get;
            set;
        }
    }
}
