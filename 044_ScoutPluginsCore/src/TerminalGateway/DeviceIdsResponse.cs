using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.TerminalGateway
{
    /// <summary>
    /// Reply carrying device ids and a success flag.
    /// </summary>
    public class DeviceIdsResponse
    {
        /// <summary>
        /// A default instance reports failure with an empty array, not null.
        /// </summary>
        public DeviceIdsResponse()
        {
            Success = false;

            DeviceIds = new DeviceId[0];
        }

        public DeviceIdsResponse(DeviceId[] deviceIds, bool success)
        {
            DeviceIds = deviceIds;

            Success = success;
        }

        public DeviceId[] DeviceIds { get; set; }

        public bool Success { get; set; }
    }
}
