namespace Belvanor.Podatelna.DsLibrary.Vycty
{
    /// <summary>
    /// https://www.mojedatovaschranka.cz --> Podpora -> Návod pro práci s datovou zprávou
    /// </summary>
    public enum StavyDatovychZprav
    {
        /// <summary>
        /// 1 odeslaná zpráva
        /// </summary>
        Podana = 1,
        /// <summary>
        /// 2 zpráva, které byl oznámen HASH
        /// </summary>
        HashOznacen = 2,
        /// <summary>
        /// 3 doručení bylo aktivně zavirováno
        /// </summary>
        Zavirovana = 3,
        /// <summary>
        /// 4 zpráva byla dodána do schránky
        /// </summary>
        Dodana = 4,
        /// <summary>
        /// 5 zpráva byla doručena fikcí
        /// </summary>
        DorucenaFikci = 5,
        /// <summary>
        /// 6 zpráva byla doručena do schránky s UPN, kdy měl oprávněný přihlášený uživatel šanci jí číst
        /// </summary>
        DorucenaPrihlasenim = 6,
        /// <summary>
        /// 7 zpráva byla přečtena oprávněným uživatelem schránky
        /// </summary>
        Prectena = 7,
        /// <summary>
        /// 8 zpráva nebyla doručena (vypršela), do doby, než byla fyzicky smazána správcem VIS
        /// </summary>
        Nedorucitelna = 8,
        /// <summary>
        /// 9 obsah zprávy byl smazán, hlavička s ISDS číslem zprávy zůstala
        /// </summary>
        Smazana = 9
    }
}
