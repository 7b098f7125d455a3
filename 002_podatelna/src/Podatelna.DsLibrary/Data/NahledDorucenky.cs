using System;
using System.Collections.Generic;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.Podatelna.DsLibrary.Vycty;

namespace Belvanor.Podatelna.DsLibrary.Data
{
	/// <summary>
	/// Náhled zprávy doručenky z dodání datové zprávy do datové schránky.
	/// </summary>
    public sealed class NahledDorucenky : NahledZpravy
    {
        /// <summary>
        /// Seznam všech událostí vztahujících se k doručence.
        /// </summary>
        public List<KeyValuePair<DateTime?, string>> Udalosti
        {
            get;
            set;
        }

        /// <summary>
        /// Převede zprávu ISDS na náhled doručenky.
        /// </summary>
        /// <param name="zaznam">
        /// Zpráva ISDS.
        /// </param>
        /// <returns>
        /// Náhled doručenky.
        /// </returns>
        public static NahledDorucenky Prevest( tDelivery zaznam )
        {
            NahledDorucenky nahled = new NahledDorucenky();

            // převod hodnot z ISDS na pevné hodnoty
            nahled.CasDodani = zaznam.dmDeliveryTime;
            nahled.CasDoruceni = zaznam.dmAcceptanceTime;
            // dmMessageStatus arrives as text. A non-numeric value makes int.Parse throw. The
            // parsed number is cast to the enum without a check that it is a defined member.
            nahled.Stav = (StavyDatovychZprav) int.Parse( zaznam.dmMessageStatus );

            List<KeyValuePair<DateTime?, String>> udalosti = new List<KeyValuePair<DateTime?, String>>();
            // Only the first event is taken, even when ISDS returns several. A missing or empty
            // event list leaves Udalosti as an empty list, never null.
            if( zaznam.dmEvents != null && zaznam.dmEvents.dmEvent != null && zaznam.dmEvents.dmEvent.Length > 0 )
                udalosti.Add( new KeyValuePair<DateTime?, String>( zaznam.dmEvents.dmEvent[0].dmEventTime, zaznam.dmEvents.dmEvent[0].dmEventDescr ) );
            nahled.Udalosti = udalosti;

            // převod vnitřní zprávy
            tDeliveryDmDm zpravaHlavni = zaznam.dmDm;

            nahled.Id = zpravaHlavni.dmID;
            nahled.IdOdesilatel = zpravaHlavni.dbIDSender;
            nahled.IdPrijemce = zpravaHlavni.dbIDRecipient;
            nahled.Odesilatel = zpravaHlavni.dmSender;
            nahled.Prijemce = zpravaHlavni.dmRecipient;
            nahled.Predmet = zpravaHlavni.dmAnnotation;

            return nahled;
        }
    }
}
