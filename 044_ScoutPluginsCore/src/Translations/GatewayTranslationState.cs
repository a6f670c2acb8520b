namespace Scout.Plugins.Core.Translations
{
    public enum GatewayTranslationState : byte
    {
        Unknown = 0,
        OK = 1,
        Warning = 2,
        Error = 3,
        /// <summary>
        /// Given by the manager to a translation it has just added, edited or stopped, until the
        /// gateway reports its state; shown like Unknown.
        /// </summary>
        NotRunning = 4,
        /// <summary>
        /// The state a translation view starts in until its state is read; shown like Unknown.
        /// </summary>
        Stopped = 5
    }
}
