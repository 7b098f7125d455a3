/*
 * Keeps one AplikaceDataContext, created on first use, which every caller of DataAplikace shares
 * until it is set from outside or replaced by ObnovDataContext.
 */
using Belvanor.TISNet.DataLibrary;

namespace Belvanor.TISNet.AppLibrary.Servis
{
    public static class HistorieServis
    {
        private static AplikaceDataContext dataAplikace;

        /// <summary>
        /// Data context, do kterého se zapisuje historie; bez nastavení výchozí (spojení "Aplikace").
        /// </summary>
        public static AplikaceDataContext DataAplikace
        {
            get
            {
                if (dataAplikace == null)
                    dataAplikace = new AplikaceDataContext();
                return dataAplikace;
            }
            set
            {
                dataAplikace = value;
            }
        }

        public static void ObnovDataContext()
        {
            // The old context is dropped without being disposed, along with any changes it has not
            // yet submitted.
            dataAplikace = new AplikaceDataContext();
        }
    }
}
