using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
    /// <summary>
    /// Name is "Iot_TaltetixIps20"; Title and Description show the label with the dotted version.
    /// </summary>
    public class IotTaltetixIps20DeviceTypeDescriptor : IDeviceTypeDescriptor
    {
        #region Implementation of IDeviceTypeDescriptor

        public string Name { get { return "Iot_TaltetixIps20"; } }

        public string Title { get { return "Taltetix IPS 2.0  (IoT)"; } }

        public string Description { get { return "Taltetix IPS 2.0  (IoT)"; } }

        #endregion
    }
}
