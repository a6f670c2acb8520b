/*
 * Reads a terminals license configuration and its binding configuration from a
 * DeserializationStream. Each type can be requested through its concrete type or its interface,
 * and both requests hand the same public method to stream.ReadNullableClass. The license reader
 * expects an array of Guid strings followed by an Int32, and the binding reader expects an array
 * of device ids, so the writer must emit fields in exactly this order.
 */
using System.Runtime.CompilerServices;
using Scout.CoreLicenses.Infrastructure.TerminalsLicense;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Logging;
using System;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.TerminalsLicense.Serialization
{
    public class TerminalsLicenseConfigurationReader :
        ICustomReader<TerminalsLicenseConfiguration>,
        ICustomReader<ILicenseConfiguration>,
        ICustomReader<TerminalsLicenseBindingConfiguration>,
        ICustomReader<ILicenseBindingConfiguration>
    {
        /// <summary>
        /// Both the concrete and the interface read for the license configuration use
        /// ReadLicenseConfiguration, so they return the same result for the same stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        TerminalsLicenseConfiguration ICustomReader<TerminalsLicenseConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseConfiguration);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        ILicenseConfiguration ICustomReader<ILicenseConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseConfiguration);
        }

        /// <summary>
        /// Both the concrete and the interface read for the binding configuration use
        /// ReadBindingConfiguration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        TerminalsLicenseBindingConfiguration ICustomReader<TerminalsLicenseBindingConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadBindingConfiguration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ILicenseBindingConfiguration ICustomReader<ILicenseBindingConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadBindingConfiguration);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerminalsLicenseConfiguration ReadLicenseConfiguration(DeserializationStream stream)
        {
            // Extensions are stored as strings and turned into Guids below, so the array sizes
            // match one to one.
            var stringArray = stream.ReadArray(stream.ReadString);
            var extensions = new Guid[stringArray.Length];

            // If any string cannot be parsed as a Guid, the exception is logged and null is
            // returned instead of a partially filled configuration.
            try
            {
                for (var i = 0; i < stringArray.Length; ++i)
                    extensions[i] = new Guid(stringArray[i]);
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.Error(ex);
                return null;
            }

            // The maximum terminal count follows the extensions array in the stream, so it is read
            // only after every string has been parsed.
            var terminalsMaxCount = stream.ReadInt32();

            return new TerminalsLicenseConfiguration()
            {
                Extensions = extensions,
                TerminalsMaxCount = terminalsMaxCount
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerminalsLicenseBindingConfiguration ReadBindingConfiguration(DeserializationStream stream)
        {
            // Each element is read with stream.ReadDeviceId, and the result is stored unchanged as
            // Terminals.
            var terminals = stream.ReadArray(stream.ReadDeviceId);

            return new TerminalsLicenseBindingConfiguration
            {
                Terminals = terminals
            };
        }
    }
}
