namespace Scout.Plugins.Core.Client.Manager.Consts
{
    /// <summary>
    /// Ids of the manager modules' navigation items, kept as strings for new Guid(...).
    /// </summary>
    public static class ModuleGuids
    {
        /// <summary>
        /// The terminal gateways item; each gateway's item is placed under it.
        /// </summary>
        public const string TerminalsGatewayModuleGuid = "3F6C1B7A-52D4-4E0B-9A8E-6D2C4B1F7E93";
    }
}
