namespace Scout.Plugins.Core.Client.UnitGroupSources
{
    /// <summary>
    /// Provides the types of unit group sources a unit group can 
    /// consist of.
    /// </summary>
    public enum UnitGroupSource : byte
    {
        /// <summary>
        /// Unknown unit group source.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Unit group source is based on the server rules.
        /// </summary>
        Server = 1,

        /// <summary>
        /// The source is based on the client rules.
        /// </summary>
        Client = 2
    }
}
