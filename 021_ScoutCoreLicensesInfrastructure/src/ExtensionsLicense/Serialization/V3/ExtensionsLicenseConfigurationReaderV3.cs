/*
 * Decodes the version 3 layout of extensions license data from a DeserializationStream. Each of
 * the four interface Read methods wraps one of two public routines in ReadNullableClass, so the
 * same code answers requests for both the concrete types and the interface types. A license
 * configuration is stored as an array of GUID strings followed by two Int32 values, the units cap
 * and then the employees cap. A binding configuration is stored as two Int32 arrays, units first
 * and then employees.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization.V3
{
    public class ExtensionsLicenseConfigurationReaderV3 : 
        ICustomReader<ExtensionsLicenseConfiguration>, ICustomReader<ILicenseConfiguration>,
        ICustomReader<ExtensionsLicenseBindingConfiguration>, ICustomReader<ILicenseBindingConfiguration>
    {
        ExtensionsLicenseConfiguration ICustomReader<ExtensionsLicenseConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseConfiguration);
        }

        ILicenseConfiguration ICustomReader<ILicenseConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseConfiguration);
        }

        ExtensionsLicenseBindingConfiguration ICustomReader<ExtensionsLicenseBindingConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadBindingConfiguration);
        }

        ILicenseBindingConfiguration ICustomReader<ILicenseBindingConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadBindingConfiguration);
        }

        public ExtensionsLicenseConfiguration ReadLicenseConfiguration(DeserializationStream stream)
        {
            // GUIDs are stored as strings and are parsed one by one into an array of the same
            // length.
            var extensions = stream.ReadArray(stream.ReadString);
            var guids = new Guid[extensions.Length];

            try
            {
                for (int i = 0; i < extensions.Length; i++)
                {
                    guids[i] = new Guid(extensions[i]);
                }
            }
            catch (Exception ex)
            {
                // If any string is not a valid GUID, the whole configuration is dropped: the
                // exception is logged and null is returned before the two counts are read.
                LogManager.ExceptionLog.Error(ex);
                return null;
            }

            // The order matters, because the units cap comes before the employees cap in the
            // stream.
            var intUnits = stream.ReadInt32();
            var employees = stream.ReadInt32();

            return new ExtensionsLicenseConfiguration
            {
                Extensions = guids,
                UnitsMaxCount = intUnits,
                EmployeesMaxCount = employees
            };
        }

        public ExtensionsLicenseBindingConfiguration ReadBindingConfiguration(DeserializationStream stream)
        {
            var intUnits = stream.ReadArray(stream.ReadInt32);
            var employees = stream.ReadArray(stream.ReadInt32);

            return new ExtensionsLicenseBindingConfiguration
            {
                Units = new ReadOnlySet<int>(intUnits),
                Employees = new ReadOnlySet<int>(employees)
            };
        }
    }
}
