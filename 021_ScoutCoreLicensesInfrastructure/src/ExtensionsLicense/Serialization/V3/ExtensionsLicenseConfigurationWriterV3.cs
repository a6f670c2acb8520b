/*
 * Writes version 3 extensions license data in the version 2 layout plus one extra value per
 * object: the employees maximum after the units maximum, and the employee collection after the
 * unit collection. Each interface Write passes the object to WriteNullableClass with the matching
 * WriteConfiguration overload. An object of another implementing type arrives there as null
 * through the as cast. A reader must take the fields in exactly this order.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;




namespace Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization.V3
{
    
    public class ExtensionsLicenseConfigurationWriterV3 : ICustomWriter<ExtensionsLicenseConfiguration>, ICustomWriter<ILicenseConfiguration>, ICustomWriter<ExtensionsLicenseBindingConfiguration>, ICustomWriter<ILicenseBindingConfiguration>
    {
        /// <summary>
        /// Example: extensions {g1, g2}, 10 units and 5 employees are written as a two-string array
        /// of the Guid texts, then 10, then 5.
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
            stream.Write(configuration.EmployeesMaxCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<ExtensionsLicenseConfiguration>.Write(SerializationStream stream, ExtensionsLicenseConfiguration data)
        {
            stream.WriteNullableClass(data, configuration => WriteConfiguration(stream, configuration));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<ILicenseConfiguration>.Write(SerializationStream stream, ILicenseConfiguration data)
        {
            stream.WriteNullableClass(data as ExtensionsLicenseConfiguration, configuration => WriteConfiguration(stream, configuration));
        }

        /// <summary>
        /// Units come before Employees; swapping them would make a reader assign each collection to
        /// the other property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteConfiguration(SerializationStream stream, ExtensionsLicenseBindingConfiguration configuration)
        {
            
            stream.WriteCollection(configuration.Units, stream.Write);
			stream.WriteCollection(configuration.Employees, stream.Write);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<ExtensionsLicenseBindingConfiguration>.Write(SerializationStream stream, ExtensionsLicenseBindingConfiguration data)
        {
            stream.WriteNullableClass(data, configuration => WriteConfiguration(stream, configuration));
        }

        /// <summary>
        /// Works like the V2 binding writer, except that the Employees collection is written after
        /// the units.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICustomWriter<ILicenseBindingConfiguration>.Write(SerializationStream stream, ILicenseBindingConfiguration data)
        {
            stream.WriteNullableClass(data as ExtensionsLicenseBindingConfiguration, configuration => WriteConfiguration(stream, configuration));
        }
    }
}
