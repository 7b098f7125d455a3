using System;
using System.Configuration;

namespace Belvanor.PDSNet.PDSNetLibrary.Properties
{
    /// <summary>
    /// Nastavení knihovny (sekce applicationSettings v konfiguraci aplikace).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings) Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Sada webových služeb ISDS v databázi.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("00000000-0000-0000-0000-000000000000")]
        public Guid ISDS_WsSada
        {
            get { return (Guid) this["ISDS_WsSada"]; }
        }
    }
}
