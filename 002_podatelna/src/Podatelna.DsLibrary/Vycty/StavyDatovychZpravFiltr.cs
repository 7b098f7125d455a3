/*
 * Filter values for message states; each is a distinct power of two, so several can be combined
 * bitwise.
 */
namespace Belvanor.Podatelna.DsLibrary.Vycty
{
    public enum StavyDatovychZpravFiltr
    {
        Vse = 1,
        Podana = 2,
        HashOznacen = 4,
        Zavirovana = 8,
        Dodana = 16,
        DorucenaFikci = 32,
        DorucenaPrihlasenim = 64,
        Prectena = 128,
        Nedorucitelna = 256,
        Smazana = 512
    }
}
