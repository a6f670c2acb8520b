/*
 * Deserializes a DVR module state package. The explicit-interface Read hands the stream to a
 * nullable, versioned read helper, which calls back with the stored version. The version switch
 * then picks the matching field layout.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr.Serialization
{
    using System.Runtime.Serialization;

    using Infrastructure.Serialization;

    public class DvrModuleStatePackageReader : ICustomReader<DvrModuleStatePackage>
    {
        DvrModuleStatePackage ICustomReader<DvrModuleStatePackage>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<DvrModuleStatePackage>(this.ReadDvrModuleStatePackageWithVersion);
        }

        private DvrModuleStatePackage ReadDvrModuleStatePackageWithVersion(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return this.ReadDvrModuleStatePackageV1(stream);

                default:
                    // An unknown version throws a SerializationException naming this reader and
                    // the version, instead of reading bytes under the wrong layout.
                    throw new SerializationException(string.Format("{0}, not supported version {1}", this.GetType().Name, version));
            }
        }

        private DvrModuleStatePackage ReadDvrModuleStatePackageV1(DeserializationStream stream)
        {
            // Field order and widths mirror the writer: two UInt32 enum codes, then two
            // single-byte usages; the casts accept numbers the enums do not define.
            DvrModuleStatus status = (DvrModuleStatus)stream.ReadUInt32();
            DvrModuleError error = (DvrModuleError)stream.ReadUInt32();
            byte intCardUsage = stream.ReadByte();
            byte extCardUsage = stream.ReadByte();

            return new DvrModuleStatePackage
            {
                Status = status,
                Error = error,
                IntCardUsage = intCardUsage,
                ExtCardUsage = extCardUsage,
            };
        }
    }
}
