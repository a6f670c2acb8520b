/*
 * Holds the Galileosky protocol settings and a fixed descriptor. The configuration carries two
 * immutable flags, and its extra-filter answer is simply the unregistered-terminals flag. The
 * descriptor reports the same literal for name, title and description.
 */
namespace Scout.Plugins.Core.CoreProtocols.Galileo
{
    using Scout.Plugins.Core.Devices.Protocols;

    public class GalileoProtocolConfiguration : IDeviceDataProtocolConfiguration, IDeviceDataProtocolConfigurationExtraFilter
    {
        public readonly bool AcceptUnregisteredTerminals;
        public readonly bool IsLogEnabled;

        public GalileoProtocolConfiguration(bool acceptUnregisteredTerminals, bool isLogEnabled)
        {
            AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
            IsLogEnabled = isLogEnabled;
        }

        /// <summary>
        /// The parameterless form gives the same result as passing (false, false).
        /// </summary>
        public GalileoProtocolConfiguration()
        {
            AcceptUnregisteredTerminals = false;
            IsLogEnabled = false;
        }

        public bool IsFilteringByAllDb()
        {
            return AcceptUnregisteredTerminals;
        }
    }

    public class GalileoProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "Galileosky"; }
        }

        public string Title
        {
            get { return "Galileosky"; }
        }

        public string Description
        {
            get { return "Galileosky"; }
        }
    }
}
