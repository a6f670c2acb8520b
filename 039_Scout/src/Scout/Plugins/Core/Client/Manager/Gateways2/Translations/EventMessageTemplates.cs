namespace Scout.Plugins.Core.Client.Manager.Gateways2.Translations
{
    /// <summary>
    /// Text patterns of the translation dialog's terminal tree.
    /// </summary>
    internal static class EventMessageTemplates
    {
        /// <summary>
        /// A terminal node: serial number, then the device type title in brackets (as on the ports dialog).
        /// </summary>
        public const string TreeNodeName = "{0} ({1})";
    }
}
