using System;
using Belvanor.PDSNet.ISDSWS;
using Belvanor.Podatelna.DsLibrary.Vycty;

namespace Belvanor.Podatelna.DsLibrary.Data
{
    /// <summary>
    /// Náhled datové zprávy v přehledu zpráv.
    /// </summary>
    public class NahledZpravy
    {
        /// <summary>
        /// ID datové zprávy.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// ID datové schránky odesílatele.
        /// </summary>
        public string IdOdesilatel { get; set; }
        /// <summary>
        /// ID datové schránky příjemce.
        /// </summary>
        public string IdPrijemce { get; set; }
        public string Odesilatel { get; set; }
        public string Prijemce { get; set; }
        public string Predmet { get; set; }
        /// <summary>
        /// Čas dodání zprávy do datové schránky.
        /// </summary>
        public DateTime? CasDodani { get; set; }
        /// <summary>
        /// Čas doručení zprávy (přihlášením nebo fikcí).
        /// </summary>
        public DateTime? CasDoruceni { get; set; }
        public StavyDatovychZprav Stav { get; set; }

        /// <summary>
        /// Převede záznam seznamu zpráv ISDS na náhled zprávy.
        /// </summary>
        public static NahledZpravy Prevest( tRecord zaznam )
        {
            // Copies the list record field by field. Times stay null when the service omits them.
            NahledZpravy nahled = new NahledZpravy();

            nahled.Id = zaznam.dmID;
            nahled.IdOdesilatel = zaznam.dbIDSender;
            nahled.IdPrijemce = zaznam.dbIDRecipient;
            nahled.Odesilatel = zaznam.dmSender;
            nahled.Prijemce = zaznam.dmRecipient;
            nahled.Predmet = zaznam.dmAnnotation;
            nahled.CasDodani = zaznam.dmDeliveryTime;
            nahled.CasDoruceni = zaznam.dmAcceptanceTime;
            // dmMessageStatus must be an integer string, otherwise int.Parse throws. A number with
            // no matching StavyDatovychZprav member still casts and prints as a number.
            nahled.Stav = (StavyDatovychZprav) int.Parse( zaznam.dmMessageStatus );

            return nahled;
        }

        /// <summary>
        /// Text přijaté zprávy na více řádků.
        /// </summary>
        public string TextPrijata()
        {
            // {4} is the line break. A null CasDodani prints as an empty string.
            return string.Format(
                "Od: {0} ({1}){4}Předmět: {2}{4}Dodáno: {3}{4}Stav: {5}",
                Odesilatel, IdOdesilatel, Predmet, CasDodani, Environment.NewLine, Stav );
        }

        /// <summary>
        /// Text přijaté zprávy na jeden řádek.
        /// </summary>
        public string TextPrijataKratky()
        {
            // The dots are literal, while the colon follows the current culture's time separator.
            // Day, month and hour have no leading zeros. A null CasDodani leaves the time part
            // empty.
            return string.Format( "{0:d.M.yyyy H:mm} {1}: {2}", CasDodani, Odesilatel, Predmet );
        }

        /// <summary>
        /// Text odeslané zprávy na více řádků.
        /// </summary>
        public string TextOdeslana()
        {
            // Same layout as TextPrijata, with the recipient in place of the sender.
            return string.Format(
                "Komu: {0} ({1}){4}Předmět: {2}{4}Dodáno: {3}{4}Stav: {5}",
                Prijemce, IdPrijemce, Predmet, CasDodani, Environment.NewLine, Stav );
        }

        /// <summary>
        /// Text odeslané zprávy na jeden řádek.
        /// </summary>
        public string TextOdeslanaKratky()
        {
            return string.Format( "{0:d.M.yyyy H:mm} {1}: {2}", CasDodani, Prijemce, Predmet );
        }
    }
}
