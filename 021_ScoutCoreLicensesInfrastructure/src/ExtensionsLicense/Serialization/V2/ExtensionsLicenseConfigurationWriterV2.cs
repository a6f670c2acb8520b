/*
 * Writes version 2 extensions license data. Each interface Write passes the object to
 * WriteNullableClass together with the matching public WriteConfiguration overload. A reader must
 * therefore consume the fields in this order: extension strings and then the units maximum, or
 * unit ids for bindings.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;




namespace Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization.V2
{
    
    public class ExtensionsLicenseConfigurationWriterV2 : ICustomWriter<ExtensionsLicenseConfiguration>, ICustomWriter<ILicenseConfiguration>, ICustomWriter<ExtensionsLicenseBindingConfiguration>, ICustomWriter<ILicenseBindingConfiguration>
    {
        /// <summary>
        /// Guids are written as their ToString text so the V2 reader can rebuild them with new
        /// Guid(string). A null Extensions array throws here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteConfiguration(SerializationStream stream, ExtensionsLicenseConfiguration configuration)
        {
            var extensions = new string[configuration.Extensions.Length];
            for (int i = 0; i < configuration.Extensions.Length; i++)
            {
                extensions[i] = configuration.Extensions[i].ToString();
            }
			
			stream.WriteArray(extensions, stream.Write);
			stream.Write(configuration.UnitsMaxCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<ExtensionsLicenseConfiguration>.Write(SerializationStream stream, ExtensionsLicenseConfiguration data)
        {
            stream.WriteNullableClass(data, configuration => WriteConfiguration(stream, configuration));
        }

        /// <summary>
        /// The as cast turns any other ILicenseConfiguration implementation into null, so
        /// WriteNullableClass receives null instead of the call failing with a cast exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<ILicenseConfiguration>.Write(SerializationStream stream, ILicenseConfiguration data)
        {
            stream.WriteNullableClass(data as ExtensionsLicenseConfiguration, configuration => WriteConfiguration(stream, configuration));
        }

		/// <summary>
		/// Only Units is written here; the V3 writer also appends Employees.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteConfiguration(SerializationStream stream, ExtensionsLicenseBindingConfiguration configuration)
		{
			stream.WriteCollection(configuration.Units, stream.Write);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICustomWriter<ExtensionsLicenseBindingConfiguration>.Write(SerializationStream stream, ExtensionsLicenseBindingConfiguration data)
		{
			stream.WriteNullableClass(data, configuration => this.WriteConfiguration(stream, configuration));
		}

		/// <summary>
		/// As with the license overload, a binding configuration of another type reaches
		/// WriteNullableClass as null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICustomWriter<ILicenseBindingConfiguration>.Write(SerializationStream stream, ILicenseBindingConfiguration data)
		{
			stream.WriteNullableClass(data as ExtensionsLicenseBindingConfiguration, configuration => this.WriteConfiguration(stream, configuration));
		}
    }
}
