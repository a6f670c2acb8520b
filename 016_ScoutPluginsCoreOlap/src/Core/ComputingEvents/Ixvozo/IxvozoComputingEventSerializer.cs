using System;
using System.IO;

namespace Scout.Plugins.Core.Olap.Core.ComputingEvents.Ixvozo
{
    /// <summary>
    /// The layout is a version byte, ushort, byte, three Int64 tick counts, three doubles and a
    /// bool, which is 53 bytes. Latitude and longitude add 16 more bytes, giving 69, when Location
    /// is present.
    /// </summary>
    public class IxvozoComputingEventSerializer : Olap.ComputingEvents.IComputingEventDataSerializer<IxvozoComputingEventData>,
        Olap.ComputingEvents.IComputingEventDataSerializer
    {
        /// <summary>
        /// Версия реализации структуры сериализованных данных события, записываемой первым байтом сериализованной последовательности.
        /// В случае любого несоответствия - структура данных может быть переразобрана только версией данного же класса
        /// исходя из полученного контекста.
        /// </summary>
        private const byte Version = 1;


        #region Serialization


        /// <summary>
        /// A null event serializes to an empty array, not null. Deserialize turns that array back
        /// into null because it is shorter than 53 bytes.
        /// </summary>
        public byte[] Serialize(IxvozoComputingEventData eventData)
        {
            if (eventData == null)
                return new byte[0];

            // The 68 is only the initial capacity. The stream grows as needed, and ToArray returns
            // exactly the bytes written.
            using (var result = new MemoryStream(68))
                using (var bw = new BinaryWriter(result))
                {
                    //// Специальные служебные данные сериализации:

                    // Версия реализации структуры сериализованных данных события.
                    bw.Write(Version);


                    //// Данные обработки на стороне Unit-а:

                    // SensorNumber
                    bw.Write(eventData.SensorNumber);


                    //// Данные собственно события:

                    // FuelEventType
                    bw.Write((byte)eventData.FuelEventType);

                    // TimestampUtc
                    bw.Write(eventData.TimestampUtc.Ticks);

                    // PeriodBeginUtc
                    bw.Write(eventData.PeriodBeginUtc.Ticks);

                    // PeriodEndUtc
                    bw.Write(eventData.PeriodEndUtc.Ticks);

                    // BeginFuelVolumeL
                    bw.Write(eventData.BeginFuelVolumeL);

                    // EndFuelVolumeL
                    bw.Write(eventData.EndFuelVolumeL);

                    // EventFuelVolumeL
                    bw.Write(eventData.EventFuelVolumeL);

                    // Location
                    bw.Write(eventData.Location != null);
                    // The coordinates are written only when the preceding flag is true. The reader
                    // relies on this flag to know whether 16 more bytes follow.
                    if (eventData.Location != null)
                    {
                        bw.Write(eventData.Location.Value.Latitude);
                        bw.Write(eventData.Location.Value.Longitude);
                    }

                    //// Финализация сериализации:
                    bw.Flush();
                    // This call happens after Flush, so every buffered write is included in the
                    // array.
                    return result.ToArray();
                }
        }

        /// <summary>
        /// An event of any other type fails the cast and becomes null, so it serializes to an empty
        /// array.
        /// </summary>
        public byte[] Serialize(Olap.ComputingEvents.IComputingEventData eventData)
        {
            return Serialize(eventData as IxvozoComputingEventData);
        }


        #endregion


        #region Deserialization


        /// <summary>
        /// 53 bytes is the size of the layout without a location. Shorter input, including an empty
        /// array, returns null instead of throwing.
        /// </summary>
        public IxvozoComputingEventData Deserialize(byte[] data)
        {
            if (data == null || data.Length < 53)
                return null;

            using (var result = new MemoryStream(data))
            using (var br = new BinaryReader(result))
            {
                //// Специальные служебные данные сериализации:

                // В случае любого несоответствия (например, если в последовательность данных попала одна из предыдущих
                // версий реализации данной структуры) - нет никакой возможности достоверно разобрать полученное содержимое другой версии данного
                // класса, т.к. структура содержимого (после первого байта данных) может быть абсолютно другой.
                var version = br.ReadByte();
                // A different version byte means the rest of the layout cannot be interpreted, so
                // this throws instead of guessing.
                if (version != Version)
                    throw new NotSupportedException();


                //// Данные обработки на стороне Unit-а:

                // SensorNumber
                var sensorNumber = br.ReadUInt16();


                //// Данные собственно события:

                // FuelEventType
                var fuelEventType = (Core.Ixvozo.IxvozoFuelEventType)br.ReadByte();
                
                // TimestampUtc
                var timestampUtc = new DateTime(br.ReadInt64());
                
                // PeriodBeginUtc
                var periodBeginUtc = new DateTime(br.ReadInt64());
                
                // PeriodEndUtc
                var periodEndUtc = new DateTime(br.ReadInt64());
                
                // BeginFuelVolumeL
                var eventData = br.ReadDouble();
                
                // EndFuelVolumeL
                var endFuelVolumeL = br.ReadDouble();

                // EventFuelVolumeL
                var eventFuelVolumeL = br.ReadDouble();
                
                // Location
                Infrastructure.Geo.Location? location = null;
                // The read order must exactly mirror the write order in Serialize, because the
                // fields are positional and not tagged.
                if (br.ReadBoolean())
                {
                    var locationLat = br.ReadDouble();
                    var locationLon = br.ReadDouble();
                    location = new Infrastructure.Geo.Location(locationLat, locationLon);
                }


                //// Созидание:
                return new IxvozoComputingEventData(sensorNumber, fuelEventType, timestampUtc, periodBeginUtc,
                    periodEndUtc, eventData, endFuelVolumeL, eventFuelVolumeL, location);
            }
        }

        /// <summary>
        /// This is the explicit interface implementation. It returns the typed result through the
        /// non-generic contract.
        /// </summary>
        Olap.ComputingEvents.IComputingEventData Olap.ComputingEvents.IComputingEventDataSerializer.Deserialize(byte[] data)
        {
            return Deserialize(data);
        }


        #endregion
    }
}
