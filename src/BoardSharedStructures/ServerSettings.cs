namespace BoardSharedStructures
{
    /// <summary>
    /// Settings of the Board server that the adapters read
    /// </summary>
    public sealed class ServerSettings : global::System.Configuration.ApplicationSettingsBase
    {
        private static ServerSettings defaultInstance = ((ServerSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ServerSettings())));

        /// <summary>
        /// The settings in use
        /// </summary>
        public static ServerSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Folder that holds Board's files, ending with a separator; the host sets it at start
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BoardPath
        {
            get
            {
                return ((string)(this["BoardPath"]));
            }
            set
            {
                this["BoardPath"] = value;
            }
        }
    }
}
