namespace Scout.Plugins.Core.Client.Login.LocalSettings
{
    /// <summary>
    /// What the login window keeps between runs for one client type; LoginSettingsWriter and
    /// LoginSettingsReader store the fields in this order.
    /// </summary>
    internal class LoginLocalSettings
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public bool DontAskPassword { get; set; }

        /// <summary>
        /// Server addresses, most recent first.
        /// </summary>
        public string[] RecentConnections { get; set; }

        public string TimeZoneOlsonId { get; set; }

        /// <summary>
        /// Name of the chosen culture, as shown in the language list.
        /// </summary>
        public string Culture { get; set; }
    }
}
