namespace Scout.Plugins.Core.Devices.Protocols
{
    /// <summary>
    /// Settings of a device data protocol; serialized by the serializer registered for its protocol id.
    /// </summary>
    public interface IDeviceDataProtocolConfiguration
    {
    }
}
