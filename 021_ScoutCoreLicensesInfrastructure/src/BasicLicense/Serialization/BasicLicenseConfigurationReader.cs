/*
 * Deserializes basic-license settings and terminal bindings from a DeserializationStream, acting
 * as the reader for both the concrete classes and their license interfaces. The version passed at
 * construction picks the binding layout: version 1 stores each terminal as a serial string plus an
 * obsolete numeric device type, and other versions use the stream's own device id reader. Each
 * interface Read passes the matching public read method to ReadNullableClass, so the field order
 * here must mirror BasicLicenseConfigurationWriter.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.BasicLicense.Serialization
{
    public class BasicLicenseConfigurationReader :
        ICustomReader<BasicLicenseConfiguration>,
        ICustomReader<ILicenseConfiguration>,
        ICustomReader<BasicLicenseBindingConfiguration>,
        ICustomReader<ILicenseBindingConfiguration>
    {
        private readonly int _version;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BasicLicenseConfigurationReader(int version)
        {
            _version = version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BasicLicenseConfiguration ReadLicenseConfiguration(DeserializationStream stream)
        {
            // Fields are read in the order the writer emits them: the universal flag first, then
            // the maximum terminal count.
            var isUniversal = stream.ReadBoolean();
            var terminalsMaxCount = stream.ReadInt32();

            return new BasicLicenseConfiguration
            {
                IsUniversal = isUniversal,
                TerminalsMaxCount = terminalsMaxCount
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        BasicLicenseConfiguration ICustomReader<BasicLicenseConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseConfiguration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ILicenseConfiguration ICustomReader<ILicenseConfiguration>.Read(DeserializationStream stream)
        {
            // Shares the concrete reader's body, so the ILicenseConfiguration returned comes from
            // the same ReadLicenseConfiguration logic.
            return stream.ReadNullableClass(ReadLicenseConfiguration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BasicLicenseBindingConfiguration ReadBindingConfiguration(DeserializationStream stream)
        {
            if (_version == 2)
            {
                // Version 2 reads each terminal with the stream's own DeviceId reader. This is the
                // same layout the writer uses for version 2.
                var terminals = stream.ReadArray<DeviceId>(stream.ReadDeviceId);
                return new BasicLicenseBindingConfiguration
                {
                    Terminals = terminals
                };
            }

            if (_version == 1)
            {
                var terminals = stream.ReadArray(s =>
                {
                    // Version 1 entries are a serial string followed by an unsigned 32-bit device
                    // code. The code is cast to int and mapped by ConvertFromObsolete to the
                    // current device type.
                    var serialId = s.ReadString();
                    var deviceType = ScoutLicensingDevices.ConvertFromObsolete((int)s.ReadUInt32());
                    return new DeviceId(serialId, deviceType);
                });

                return new BasicLicenseBindingConfiguration
                {
                    Terminals = terminals
                };
            }

            {
                // Any version other than 1 or 2 falls through to the version 2 layout instead of
                // failing.
                var terminals = stream.ReadArray<DeviceId>(stream.ReadDeviceId);

                return new BasicLicenseBindingConfiguration
                {
                    Terminals = terminals
                };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        BasicLicenseBindingConfiguration ICustomReader<BasicLicenseBindingConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadBindingConfiguration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ILicenseBindingConfiguration ICustomReader<ILicenseBindingConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadBindingConfiguration);
        }
    }
}
