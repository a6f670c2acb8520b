/*
 * Writes terminals license data to a SerializationStream for both the concrete terminals types and
 * the general license interfaces. Each public Write wraps one of two layout routines in
 * WriteNullableClass. The interface overloads first cast with as, so a configuration of any other
 * type reaches WriteNullableClass as null.
 */
using System.Linq;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;
using Scout.CoreLicenses.Infrastructure.TerminalsLicense;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;

namespace LicenseWriterAdapters
{
    class LicenseConfigurationWriter : ICustomWriter<TerminalsLicenseConfiguration>, ICustomWriter<ILicenseConfiguration>, 
        ICustomWriter<TerminalsLicenseBindingConfiguration>, ICustomWriter<ILicenseBindingConfiguration>
    {
        public void WriteTerminalsConfiguration(SerializationStream o, TerminalsLicenseConfiguration licenseConfiguration)
        {
            // Extensions are written as an array of GUID strings, followed by the terminal cap as
            // a single value.
            o.WriteArray(licenseConfiguration.Extensions.Select(e => e.ToString()).ToArray(), o.Write);
            o.Write(licenseConfiguration.TerminalsMaxCount);
        }

        public void Write(SerializationStream o, TerminalsLicenseConfiguration configuration)
        {
            o.WriteNullableClass(configuration, c => WriteTerminalsConfiguration(o, c));
        }

        public void Write(SerializationStream o, ILicenseConfiguration configuration)
        {
            o.WriteNullableClass(configuration as TerminalsLicenseConfiguration, c => WriteTerminalsConfiguration(o, c));
        }

        public void WriteTerminalsBinding(SerializationStream o, TerminalsLicenseBindingConfiguration licenseBindingConfiguration)
        {
            // A null Terminals list is written as an empty DeviceId array, so the binding body
            // never carries a null array.
            o.WriteArray(licenseBindingConfiguration.Terminals ?? new DeviceId[0], o.Write);
        }

        public void Write(SerializationStream o, TerminalsLicenseBindingConfiguration configuration)
        {
            o.WriteNullableClass(configuration, c => WriteTerminalsBinding(o, c));
        }

        public void Write(SerializationStream o, ILicenseBindingConfiguration configuration)
        {
            o.WriteNullableClass(configuration as TerminalsLicenseBindingConfiguration, c => WriteTerminalsBinding(o, c));
        }
    }
}
