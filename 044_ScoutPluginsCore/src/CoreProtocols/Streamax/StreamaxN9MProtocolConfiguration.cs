/*
 * Holds the protocol settings for this device type as a single TransmitMode flag.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Streamax
{
    public class StreamaxN9MProtocolConfiguration : IDeviceDataProtocolConfiguration
    {
        /// <summary>
        /// A new instance starts with TransmitMode on; the reader then overwrites it from the
        /// stream.
        /// </summary>
        public StreamaxN9MProtocolConfiguration()
        {
            TransmitMode = true;
        }


        #region Implementation of IDeviceDataProtocolConfiguration

        public bool TransmitMode { get; set; }

        #endregion
    }
}
