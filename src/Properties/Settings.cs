namespace CysaFen.Properties
{
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one shared instance so property access is thread-safe; all
        /// callers use Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// User-scoped, so Save writes it per user; the empty default means no server has been
        /// picked yet.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string _Servidor
        {
            get { return ((string)(this["_Servidor"])); }
            set { this["_Servidor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string _ExecutavelServidor
        {
            get { return ((string)(this["_ExecutavelServidor"])); }
            set { this["_ExecutavelServidor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string _PastaServidor
        {
            get { return ((string)(this["_PastaServidor"])); }
            set { this["_PastaServidor"] = value; }
        }

        /// <summary>
        /// Off by default, so the server is only restarted once the user turns this on.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool _ReinicioAutomatico
        {
            get { return ((bool)(this["_ReinicioAutomatico"])); }
            set { this["_ReinicioAutomatico"] = value; }
        }

        /// <summary>
        /// "BR" selects Portuguese; the English flag stores "USA" in its place.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BR")]
        public string _Idioma
        {
            get { return ((string)(this["_Idioma"])); }
            set { this["_Idioma"] = value; }
        }
    }
}
