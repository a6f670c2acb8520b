/*
 * Pairs a socket configuration writer with its matching reader for the data provider framework.
 * Both are created once per serializer and returned on every call, so all callers share the same
 * instances; neither holds any fields.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;

namespace Scout.Plugins.Core.CoreDataProviders.Serialization
{
    public class SocketPortSerializer : IDeviceDataProviderSerializer
    {
        private readonly SocketPortConfigurationWriter _writer;
        private readonly SocketPortConfigurationReader _reader;

        public SocketPortSerializer()
        {
            _writer = new SocketPortConfigurationWriter();
            _reader = new SocketPortConfigurationReader();
        }

        public ICustomWriter<IDeviceDataProviderConfiguration> GetWriter()
        {
            return _writer;
        }

        public ICustomReader<IDeviceDataProviderConfiguration> GetReader()
        {
            return _reader;
        }
    }
}
