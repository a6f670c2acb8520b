namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    /// <summary>
    /// A firmware string "a.b.c.d" split by FirmwareParser: the whole string is the version, the
    /// first two parts the firmware and hardware numbers, the last two together the loader.
    /// </summary>
    public class FirmwareInfo : IFirmwareInfo
    {
        /// <summary>
        /// Stands for a unit whose firmware string could not be parsed; all parts are empty.
        /// </summary>
        public static readonly FirmwareInfo Null = new FirmwareInfo(string.Empty, string.Empty, string.Empty, string.Empty);

        public FirmwareInfo(string version, string firmware, string hardware, string loader)
        {
            Version = version;
            Firmware = firmware;
            Hardware = hardware;
            Loader = loader;
        }

        public string Firmware { get; }

        public string Hardware { get; }

        public string Loader { get; }

        public string Version { get; }
    }
}
