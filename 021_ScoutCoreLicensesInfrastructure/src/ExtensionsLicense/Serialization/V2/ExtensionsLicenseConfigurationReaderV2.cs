/*
 * Reads version 2 extensions license data from a deserialization stream. Each typed or interface
 * Read wraps one of the two public parsers in ReadNullableClass, so the same parsing code serves
 * both the concrete and the interface views. The field order must match
 * ExtensionsLicenseConfigurationWriterV2: extension GUIDs as strings and then the units maximum,
 * or an array of unit ids for bindings.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;




namespace Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization.V2
{    
		public class ExtensionsLicenseConfigurationReaderV2 : ICustomReader<ExtensionsLicenseConfiguration>, ICustomReader<ILicenseConfiguration>, ICustomReader<ExtensionsLicenseBindingConfiguration>, ICustomReader<ILicenseBindingConfiguration>    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        ExtensionsLicenseConfiguration ICustomReader<ExtensionsLicenseConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseConfiguration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ILicenseConfiguration ICustomReader<ILicenseConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseConfiguration);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		ExtensionsLicenseBindingConfiguration ICustomReader<ExtensionsLicenseBindingConfiguration>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadBindingConfiguration);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		ILicenseBindingConfiguration ICustomReader<ILicenseBindingConfiguration>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadBindingConfiguration);
		}

        /// <summary>
        /// Each string is parsed with the Guid constructor. If any parse throws, the exception is
        /// logged and null is returned before the units Int32 is read, so that value stays
        /// unconsumed in the stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtensionsLicenseConfiguration ReadLicenseConfiguration(DeserializationStream stream)
        {
            var extensions = stream.ReadArray(stream.ReadString);
            var result = new Guid[extensions.Length];
            try
            {
                for (int i = 0; i < extensions.Length; i++)
                {
                    result[i] = new Guid(extensions[i]);
                }                
            }
            catch (Exception e)
            {
                LogManager.ExceptionLog.Error(e);
                return null;
            }
            
            var unitsMaxCount = stream.ReadInt32();
            return new ExtensionsLicenseConfiguration
                       {
						   Extensions = result,
                           UnitsMaxCount = unitsMaxCount
                       };
        }

        /// <summary>
        /// Reads only unit ids. A payload from the V3 writer also carries an employee collection
        /// after them, and this method does not read it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  ExtensionsLicenseBindingConfiguration ReadBindingConfiguration(DeserializationStream stream)
        {
			var units = stream.ReadArray(stream.ReadInt32);            
            return new ExtensionsLicenseBindingConfiguration{ Units = new ReadOnlySet<int>(units) };
        }
    }
}
