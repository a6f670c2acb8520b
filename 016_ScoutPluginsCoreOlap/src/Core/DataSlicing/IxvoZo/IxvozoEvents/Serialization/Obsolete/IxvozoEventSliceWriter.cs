/*
 * Writes an event slice in the obsolete version-4 layout: a version byte and an Int32 tank count,
 * then for each tank a UInt16 id, the initial fueling and defueling counts and volumes, an Int32
 * event count and the events. Each event carries its type, its period bounds, a timestamp relative
 * to the slice timestamp, three fuel volumes and an optional location, which in turn holds an
 * optional address with its geofence list. Write, WriteTank, WriteEvents and WriteEvent call each
 * other in that nesting, and the field order alone defines the format, since nothing is tagged.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents.Serialization.Obsolete
{
    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

    /// <summary>
    /// Ответственный за сериализацию данных слепка.
    /// </summary>
    internal class IxvozoEventSliceWriter
    {
        #region ISliceDataSerializer<IxvozoEventSlice> Members

        /// <summary>
        /// Written first in every stream, including the empty one.
        /// </summary>
        private const byte Version = 4;

        /// <summary>
        /// Записывает сериализованные данные среза в выходной поток данных.
        /// </summary>
        /// <param name="writer">Поток данных, в котрый записываются сериализованные данные.</param>
        /// <param name="sliceTimestamp">Временная метка среза.</param>
        /// <param name="slice">Экземпляр среза, котрый необходимо сериализовать.</param>
        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoEventSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);
            // A missing slice or tank map still yields a readable header: the version followed by
            // a zero tank count.
            if (slice == null || slice.Tanks == null)
            {
                writer.WriteInt32(0);
                return;
            }

            var tanksCount = slice.Tanks.Count;
            writer.WriteInt32(tanksCount);
            // Tanks follow the dictionary's enumeration order, each preceded by its id.
            foreach (var pair in slice.Tanks)
            {
                writer.WriteUInt16(pair.Key);
                WriteTank(writer, sliceTimestamp, pair.Value);
            }
        }

        /// <summary>
        /// Записывает сериализованные бункера.
        /// </summary>
        /// <param name="writer">Поток данных, в котрый записываются сериализованные данные.</param>
        /// <param name="sliceTimestamp">Временная метка среза.</param>
        /// <param name="tank">Бункер.</param>
        private static void WriteTank(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoEventSliceTank tank)
        {
            // The four initial totals come before the events, with counts as Int32 and volumes as
            // double.
            writer.WriteInt32(tank.InitialFuelingCount);
            writer.WriteDouble(tank.InitialFuelingTotalVolumeL);
            writer.WriteInt32(tank.InitialDefuelingCount);
            writer.WriteDouble(tank.InitialDefuelingTotalVolumeL);

            // A null event list is written as a zero count.
            WriteEvents(writer, sliceTimestamp, tank.Events ?? new IxvozoEventSliceEvent[0]);
        }

        /// <summary>
        /// Записывает сериализованные события.
        /// </summary>
        /// <param name="writer">Поток данных, в котрый записываются сериализованные данные.</param>
        /// <param name="sliceTimestamp">Временная метка среза.</param>
        /// <param name="events">Последовательность событий.</param>
        private static void WriteEvents(OlapWriter writer, SliceTimestamp sliceTimestamp, System.Collections.Generic.IReadOnlyList<IxvozoEventSliceEvent> events)
        {
            var eventsCount = events.Count;
            writer.WriteInt32(eventsCount);

            for (var i = 0; i < eventsCount; ++i)
            {
                WriteEvent(writer, sliceTimestamp, events[i]);
            }
        }

        /// <summary>
        /// Записывает сериализованное событие.
        /// </summary>
        /// <param name="writer">Поток данных, в котрый записываются сериализованные данные.</param>
        /// <param name="sliceTimestamp">Временная метка среза.</param>
        /// <param name="ixvozoEventSliceEvent">Событие.</param>
        private static void WriteEvent(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoEventSliceEvent ixvozoEventSliceEvent)
        {
            // The event type is stored in a single byte.
            writer.WriteByte((byte)ixvozoEventSliceEvent.EventType);
            // Period bounds are written as absolute DateTime values, while the event timestamp
            // below is an offset from the slice timestamp and needs that same slice timestamp when
            // read back.
            writer.WriteDateTime(ixvozoEventSliceEvent.PeriodBegin);
            writer.WriteDateTime(ixvozoEventSliceEvent.PeriodEnd);
            writer.WriteSliceTimeOffset(ixvozoEventSliceEvent.Timestamp - sliceTimestamp);
            writer.WriteDouble(ixvozoEventSliceEvent.BeginFuelVolumeL);
            writer.WriteDouble(ixvozoEventSliceEvent.EndFuelVolumeL);
            writer.WriteDouble(ixvozoEventSliceEvent.EventFuelVolumeL);

            // Address data, including geofences, is written only when a location is present; an
            // address on an event without a location is dropped.
            writer.WriteBoolean(ixvozoEventSliceEvent.Location.HasValue);
            if (ixvozoEventSliceEvent.Location.HasValue)
            {
                writer.WriteDouble(ixvozoEventSliceEvent.Location.Value.Latitude);
                writer.WriteDouble(ixvozoEventSliceEvent.Location.Value.Longitude);
                writer.WriteBoolean(ixvozoEventSliceEvent.Address.HasValue);
                if (ixvozoEventSliceEvent.Address.HasValue)
                {
                    writer.WriteByte((byte)ixvozoEventSliceEvent.Address.Value.Type);
                    writer.WriteString(ixvozoEventSliceEvent.Address.Value.AddressText);
                    writer.WriteDouble(ixvozoEventSliceEvent.Address.Value.Distance);                    

                    // The geofence count goes through WriteLength rather than WriteInt32, so it
                    // must be read back with the matching length call.
                    writer.WriteLength(ixvozoEventSliceEvent.Geofences.Count);
                    foreach (var geofenceInfo in ixvozoEventSliceEvent.Geofences)
                    {
                        writer.WriteInt32(geofenceInfo.Id);
                        writer.WriteString(geofenceInfo.Name);
                    }
                }
            }
        }
        #endregion
    }
}
