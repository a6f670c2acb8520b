namespace Scout.Plugins.Core.Devices.DataProviders
{
    /// <summary>
    /// Settings of a device data provider; serialized by the serializer registered for its provider id.
    /// </summary>
    public interface IDeviceDataProviderConfiguration
    {
    }
}
