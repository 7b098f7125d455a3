namespace Belvanor.Podatelna.DsLibrary.Vycty
{
    /// <summary>
    /// Values are grouped by tens: 1x public authorities, 2x legal persons, 3x natural persons, 40
    /// FO. Integer division by ten therefore gives the group, e.g. PFO_ADVOK 31 / 10 = 3.
    /// </summary>
    public enum TypyDsSchranek
    {
        /// <summary>
        /// Orgán veřejné moci
        /// </summary>
        OVM = 10,
        /// <summary>
        /// Orgán veřejné moci - notář
        /// </summary>
        OVM_NOTAR = 11,
        /// <summary>
        /// Orgán veřejné moci - soudní exekutor
        /// </summary>
        OVM_EXEKUT = 12,
        /// <summary>
        /// Soudní systém
        /// </summary>
        OVM_REQ = 13,
        /// <summary>
        /// Právnická osoba
        /// </summary>
        PO = 20,
        /// <summary>
        /// Právnická osoba - zákon
        /// </summary>
        PO_ZAK = 21,
        /// <summary>
        /// Právnická osoba alespoň s jednou fyzickou osobou
        /// </summary>
        PO_REQ = 22,
        /// <summary>
        /// Fyzická osoba
        /// </summary>
        PFO = 30,
        /// <summary>
        /// Fyzická osoba - advokát
        /// </summary>
        PFO_ADVOK = 31,
        /// <summary>
        /// Fyzická osoba - daňový poradce
        /// </summary>
        PFO_DANPOR = 32,
        /// <summary>
        /// Fyzická osoba - insolvenční správce
        /// </summary>
        PFO_INSSPR = 33,
        /// <summary>
        /// Fyzická osoba - v rámci předávání prostřednictvím zabezpečeného vnějšího rozhraní
        /// </summary>
        FO = 40
    }
}
