/*
 * Byte codes stored in Zasilka.Stav. ZasilkaServis adds 400 to a stored value to find its history
 * change type.
 */
namespace Belvanor.Spisovka.AppLibrary.Vycty
{
    /// <summary>
    /// Stavy zásilky (Zasilka.Stav).
    /// </summary>
    public enum StavyZasilek : byte
    {
        Nezadana = 0,
        /// <summary>
        /// FiltrPisemnost matches 30 for deliveries waiting to be sent and 60 for received ones not
        /// yet transferred.
        /// </summary>
        PripravenaKOdeslaniDs = 30,
        VypravenaDoDs = 40,
        ZapsanaVisznamZnaceni = 41,
        ZapsanaVisZnaceniKategorie = 42,
        Zavirovana = 43,
        DodanaDoDatoveSchranky = 44,
        DatovaZpravaDorucenaFikci = 45,
        DoruceneDatoveZpravyPrihlaseni = 46,
        DatovaZpravaPrectena = 47,
        NedoruceneDatoveZpravy = 48,
        SmazanaObsahDodan = 49,
        PrijataZDs = 60,
        PrenesenaDoPodatelny = 61
    }
}
