/*
 * Serializes basic-license settings and terminal bindings into a SerializationStream, mirroring
 * BasicLicenseConfigurationReader field for field. The version given at construction selects the
 * binding layout. Each interface Write hands the matching public WriteConfiguration overload to
 * WriteNullableClass. Interface-typed inputs are narrowed with as, so an implementation other than
 * the basic classes reaches WriteNullableClass as null.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.BasicLicense.Serialization
{
    public class BasicLicenseConfigurationWriter :
        ICustomWriter<BasicLicenseConfiguration>,
        ICustomWriter<ILicenseConfiguration>,
        ICustomWriter<BasicLicenseBindingConfiguration>,
        ICustomWriter<ILicenseBindingConfiguration>
    {
        private readonly int _version;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BasicLicenseConfigurationWriter(int version)
        {
            _version = version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteConfiguration(SerializationStream stream, BasicLicenseConfiguration configuration)
        {
            // Order matters: the reader expects the boolean flag before the Int32 count.
            stream.Write(configuration.IsUniversal);
            stream.Write(configuration.TerminalsMaxCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<BasicLicenseConfiguration>.Write(SerializationStream stream, BasicLicenseConfiguration data)
        {
            stream.WriteNullableClass(data, WriteConfiguration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<ILicenseConfiguration>.Write(SerializationStream stream, ILicenseConfiguration data)
        {
            stream.WriteNullableClass(data as BasicLicenseConfiguration, WriteConfiguration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteConfiguration(SerializationStream stream, BasicLicenseBindingConfiguration configuration)
        {
            // The version 2 layout is also used whenever there are no terminals, since an empty
            // array has no entries whose format could differ. A null Terminals is written as an
            // empty array.
            if (_version == 2 || configuration.Terminals == null || configuration.Terminals.Length == 0)
            {
                stream.WriteArray(configuration.Terminals ?? new DeviceId[0], stream.Write);
            }
            else if (_version == 1)
            {
                // Version 1 writes each terminal as its serial id, then the obsolete device code
                // as a uint. This is the layout the version 1 reader decodes.
                stream.WriteArray(configuration.Terminals, (o, id) =>
                {
                    o.Write(id.SerialId);
                    o.Write((uint)ScoutLicensingDevices.ConvertToObsolete(id.DeviceType));
                });
            }
            else
            {
                // Reached only for a version other than 1 or 2 with at least one terminal.
                throw new SerializationException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<BasicLicenseBindingConfiguration>.Write(SerializationStream stream, BasicLicenseBindingConfiguration data)
        {
            // The lambda takes just the configuration and writes through the captured outer
            // stream.
            stream.WriteNullableClass(data, configuration => WriteConfiguration(stream, configuration));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<ILicenseBindingConfiguration>.Write(SerializationStream stream, ILicenseBindingConfiguration data)
        {
            stream.WriteNullableClass(data as BasicLicenseBindingConfiguration, configuration => WriteConfiguration(stream, configuration));
        }
    }
}
