using System;

namespace Belvanor.Podatelna.DsLibrary.Vycty
{
    /// <summary>
    /// Oprávnění uživatele k datové schránce, lze je kombinovat.
    /// </summary>
    [Flags()]
    public enum OpravneniKDs : int
    {
        /// <summary>
        /// Number 1: Prava čtení dat mimo zprávy do vlastních rukou
        /// </summary>
        PRIVIL_READ_NON_PERSONAL = 0x0001,
        /// <summary>
        /// Number 2: Prava čtení všech dat
        /// </summary>
        PRIVIL_READ_ALL = 0x0002,
        /// <summary>
        /// Number 4: Prava podávání dat
        /// </summary>
        PRIVIL_CREATE_DM = 0x0004,
        /// <summary>
        /// Number 8: Prava získávání informaci o schránce
        /// </summary>
        PRIVIL_VIEW_INFO = 0x0008,
        /// <summary>
        /// Number 16: Prava prohledávání adresáře schránek a dálkového hledání
        /// </summary>
        PRIVIL_SEARCH_DB = 0x0010,
        /// <summary>
        /// Number 32: Prava administrátora
        /// </summary>
        PRIVIL_OWNER_ADM = 0x0020,
        /// <summary>
        /// Number 64: Prava pro prístup k trezoru
        /// </summary>
        PRIVIL_READ_VAULT = 0x0040,
        /// <summary>
        /// Number 128: Prava na vymazání cele datové schránky
        /// </summary>
        PRIVIL_ERASE_VAULT = 0x0080
        
    }
}
