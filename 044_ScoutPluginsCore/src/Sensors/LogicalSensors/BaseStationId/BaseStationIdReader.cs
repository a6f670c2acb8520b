/*
 * Reads a base-station package from a deserialization stream. It reads a UInt16 version, which
 * must be 1, then three single bytes for the network identifier, a UInt32 local area code and an
 * Int16 cell identifier, in the order BaseStationIdWriter writes them.
 */
using Scout.Infrastructure.Serialization;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.BaseStationId
{
    /// <summary>
    /// Класс представляющий десериализатор пакета данных идентификатора базовой станции
    /// </summary>
    public class BaseStationIdReader : ICustomReader<BaseStationIdPackage>
    {
        /// <inheritdoc />
        BaseStationIdPackage ICustomReader<BaseStationIdPackage>.Read(DeserializationStream stream)
        {
            return ReadBaseStationIdPackage(stream);
        }

        private static BaseStationIdPackage ReadBaseStationIdPackage(DeserializationStream stream)
        {
            var version = stream.ReadUInt16();
            // Any version other than 1 throws SerializationException, so the rest of the payload
            // is never read under a wrong layout.
            return version != 0x01 ? throw new SerializationException() : ReadBaseStationIdPackageV1(stream);
        }

        private static BaseStationIdPackage ReadBaseStationIdPackageV1(DeserializationStream stream)
        {
            var networkIdentifier = new byte[]
{
                stream.ReadByte(),
                stream.ReadByte(),
                stream.ReadByte()
            };

            // Initializer assignments run top to bottom, so the area code is read before the cell
            // identifier, matching the writer's order.
            return new BaseStationIdPackage
            {
                NetworkIdentifier = networkIdentifier,
                LocalAreaCode = stream.ReadUInt32(),
                CellIdentifier = stream.ReadInt16()
            };
        }
    }
}
