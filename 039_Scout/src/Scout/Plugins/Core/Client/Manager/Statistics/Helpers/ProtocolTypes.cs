namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    /// <summary>
    /// Protocol type names that the firmware statistics keep apart; any other protocol counts as
    /// "other". Matched as a prefix, ignoring case.
    /// </summary>
    public static class ProtocolTypes
    {
        public const string Skypatrol = "Skypatrol";
    }
}
