using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.SafeDriving.Serialization.Obsolete
{
    /// <summary>
    /// Писатель среза данных безопасного вождения.
    /// </summary>
    public class SafeDrivingSliceWriter
    {
        /// <summary>
        /// Текущая версия формат сериализации.
        /// </summary>
        private const byte Version = 4;

        /// <summary>
        /// Метод, записывающий <see cref="SafeDrivingSlice"/> в <see cref="OlapWriter"/>.
        /// </summary>
        /// <param name="writer">Поток записи.</param>
        /// <param name="timestamp">Метка времени.</param>
        /// <param name="slice">Записываемый срез <see cref="SafeDrivingSlice"/>.</param>
        public void Write(OlapWriter writer, SliceTimestamp timestamp, SafeDrivingSlice slice)
        {
            // A null writer or slice writes nothing, not even the version byte, so the reader
            // would see whatever bytes come next.
            if (writer == null || slice == null)
            {
                return;
            }

            // Always stamps version 4. The reader treats anything above 4 as an empty slice.
            writer.WriteByte(Version);

            this.WriteAnalyzePeriods(writer, timestamp, slice.AnalyzePeriods);

            // A null collection is written as a zero count with no items, so the reader gets an
            // empty dictionary.
            writer.WriteLength(slice.SpeedProfileDefiances != null ? slice.SpeedProfileDefiances.Count : 0);
            if (slice.SpeedProfileDefiances != null)
            {
                foreach (var item in slice.SpeedProfileDefiances)
                {
                    // Only the dictionary value is written. The reader rebuilds the key from
                    // Profile.Id, so a key that differs from that Id is not preserved.
                    WriteSpeedProfile(writer, timestamp, item.Value);
                }
            }

            writer.WriteLength(slice.DefaultSpeedProfileDefiances != null ? slice.DefaultSpeedProfileDefiances.Count : 0);
            if (slice.DefaultSpeedProfileDefiances != null)
            {
                foreach (var item in slice.DefaultSpeedProfileDefiances)
                {
                    this.WriteSpeedDefiances(writer, timestamp, item.Value);
                }
            }

            // Each entry is a type byte and then a defiance array. The cast to byte keeps only the
            // low 8 bits of the type value.
            writer.WriteLength(slice.Defiances != null ? slice.Defiances.Count : 0);
            if (slice.Defiances != null)
            {
                foreach (var item in slice.Defiances)
                {
                    writer.WriteByte((byte)item.Key);
                    this.WriteDefianceArray(writer, timestamp, item.Value);
                }
            }
        }

        /// <summary>
        /// Метод сериализации массива значений с заданием метода сериализации элемента.
        /// </summary>
        /// <typeparam name="TItem">Тип сериализуемого звначения.</typeparam>
        /// <param name="array">Массив для сериализации.</param>
        /// <param name="writer"></param>
        /// <param name="timestamp"></param>
        /// <param name="writeItemAction">Метод сериализации элемента.</param>
        private void WriteArray<TItem>(IReadOnlyCollection<TItem> array, OlapWriter writer, SliceTimestamp timestamp, Action<OlapWriter, SliceTimestamp, TItem> writeItemAction)
        {
            // The count is always written. A null array is written as 0 with no items. A null item
            // writer still writes the count with no items, which leaves the stream inconsistent
            // for any nonzero count.
            writer.WriteLength(array != null ? array.Count : 0);

            if (array == null || writeItemAction == null)
            {
                return;
            }

            foreach (var item in array)
            {
                writeItemAction(writer, timestamp, item);
            }
        }

        /// <summary>
        /// Сериализует объект типа <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <param name="value">Значение для сериализации.</param>
        /// <param name="writer"></param>
        /// <param name="timestamp"></param>
        /// <param name="writeValueMethod">Метод сериализации.</param>
        private void WriteNullableClass<T>(T value, OlapWriter writer, SliceTimestamp timestamp, Action<OlapWriter, SliceTimestamp, T> writeValueMethod)
            where T : class
        {
            // The presence flag matches ReadNullableClass. False is written with no payload.
            writer.WriteBoolean(value != null);

            if (value != null)
            {
                writeValueMethod(writer, timestamp, value);
            }
        }

        /// <summary>
        /// Записывает в <see cref="OlapWriter" /> последовательность <see cref="SafeDrivingSliceDefiance" />.
        /// </summary>
        /// <param name="writer">Поток записи <see cref="OlapWriter" />.</param>
        /// <param name="timestamp">Метка времени для среза данных.</param>
        /// <param name="defiances">Список объектов <see cref="SafeDrivingSliceDefiance" />.</param>
        private void WriteDefianceArray(OlapWriter writer, SliceTimestamp timestamp, IReadOnlyList<SafeDrivingSliceDefiance> defiances)
        {
            this.WriteArray(defiances, writer, timestamp, this.WriteDefiance);
        }

        /// <summary>
        /// Записывает в <see cref="OlapWriter" /> данные профиля скорости <see cref="SafeDrivingSliceProfile" />.
        /// </summary>
        /// <param name="writer">Поток записи <see cref="OlapWriter" />.</param>
        /// <param name="timestamp">Метка времени.</param>
        /// <param name="statistics">Объект <see cref="SafeDrivingSliceProfile" />.</param>
        private void WriteSpeedProfile(OlapWriter writer, SliceTimestamp timestamp, SafeDrivingSliceProfile statistics)
        {
            this.WriteSpeedDefiances(writer, timestamp, statistics.SpeedDefiances);
            this.WriteAnalyzePeriods(writer, timestamp, statistics.AnalyzePeriods);
        }

        /// <summary>
        /// Записывает в <see cref="OlapWriter" /> массивы данных о превышениях скорости с профилем <see cref="SafeDrivingSliceProfileSpeed" />
        /// </summary>
        /// <param name="writer">Поток записи <see cref="OlapWriter" />.</param>
        /// <param name="timestamp">Метка времени.</param>
        /// <param name="statistics">Объект <see cref="SafeDrivingSliceProfileSpeed" />.</param>
        private void WriteSpeedDefiances(OlapWriter writer, SliceTimestamp timestamp, SafeDrivingSliceProfileSpeed statistics)
        {
            // The profile info is written without a null check, so a null Profile or null
            // statistics throws.
            this.WriteSpeedProfileInfo(writer, statistics.Profile);
            this.WriteArray(statistics.AllowedSpeedDefiances, writer, timestamp, this.WriteDefiance);
            this.WriteArray(statistics.CriticalSpeedDefiances, writer, timestamp, this.WriteDefiance);
        }

        /// <summary>
        /// Метод записи в поток данных о превышении скорости.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="timestamp"></param>
        /// <param name="defiance"></param>
        private void WriteDefiance(OlapWriter writer, SliceTimestamp timestamp, SafeDrivingSliceDefiance defiance)
        {
            writer.WriteByte((byte)defiance.DefianceType);
            // Stored as an offset from the slice timestamp. The reader adds the same timestamp
            // back, so both sides must use the same timestamp.
            writer.WriteSliceTimeOffset(defiance.PeriodUtc.Begin - timestamp);
            writer.WriteSliceTimeOffset(defiance.PeriodUtc.End - timestamp);
            writer.WriteBoolean(defiance.Value != null);
            if (defiance.Value != null)
            {
                writer.WriteDouble(defiance.Value.Value);
            }

            this.WriteNullableClass(defiance.Geofence, writer, timestamp, this.WriteGeofenceInfo);
            writer.WriteBoolean(defiance.Location != null);
            if (defiance.Location != null)
            {
                writer.WriteDouble(defiance.Location.Value.Latitude);
                writer.WriteDouble(defiance.Location.Value.Longitude);
            }

            // Follows the V4 address layout: type, text, distance. Null is written as a single 0
            // byte, which the reader takes as Unknown, meaning no address.
            if (defiance.Address != null)
            {
                 writer.WriteByte((byte)defiance.Address.Value.Type);
                 writer.WriteString(defiance.Address.Value.AddressText);
                 writer.WriteDouble(defiance.Address.Value.Distance);
            }
            else
            {
                writer.WriteByte(0);
            }
        }

        /// <summary>
        /// Метод сериализации информации о геозоне.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="timestamp"></param>
        /// <param name="geofenceInfo"></param>
        private void WriteGeofenceInfo(OlapWriter writer, SliceTimestamp timestamp, SafeDrivingSliceGeofenceInfo geofenceInfo)
        {
            writer.WriteInt32(geofenceInfo.Id);
            writer.WriteString(geofenceInfo.Name);
        }

        /// <summary>
        /// Записывает в <see cref="OlapWriter" /> список периодов вычисления среднего, максимального и соответствующих процентилей скорости <see cref="SafeDrivingSliceAnalyzePeriod" />
        /// </summary>
        /// <param name="writer">Поток записи <see cref="OlapWriter" />.</param>
        /// <param name="timestamp">Метка времени.</param>
        /// <param name="analyzePeriods">список объектов <see cref="SafeDrivingSliceAnalyzePeriod" />.</param>
        private void WriteAnalyzePeriods(OlapWriter writer, SliceTimestamp timestamp, IReadOnlyList<SafeDrivingSliceAnalyzePeriod> analyzePeriods)
        {
            writer.WriteLength(analyzePeriods != null ? analyzePeriods.Count : 0);
            if (analyzePeriods != null && analyzePeriods.Count > 0)
            {
                // Only the first period's BeginTimeUtc is written. The begin times of later
                // periods are dropped, and the reader rebuilds them from each range's begin.
                writer.WriteDateTime(analyzePeriods[0].BeginTimeUtc);
                foreach (var analyzePeriod in analyzePeriods)
                {
                    // Every period's range is written, including the first one, as begin and end
                    // offsets from the timestamp.
                    writer.WriteSliceTimeOffset(analyzePeriod.PartRangeUtc.Begin - timestamp);
                    writer.WriteSliceTimeOffset(analyzePeriod.PartRangeUtc.End - timestamp);
                }
            }

        }

        /// <summary>
        /// Записывает в <see cref="OlapWriter" /> профиль скорости <see cref="SafeDrivingSliceProfileInfo" />.
        /// </summary>
        /// <param name="writer">Поток записи <see cref="OlapWriter" />.</param>
        /// <param name="profile">Профиль скорости <see cref="SafeDrivingSliceProfileInfo" />.</param>
        private void WriteSpeedProfileInfo(OlapWriter writer, SafeDrivingSliceProfileInfo profile)
        {
            // The field order must match ReadSpeedProfileInfo: Id, name, allowed km/h, critical
            // km/h.
            writer.WriteInt32(profile.Id);
            writer.WriteString(profile.Name);
            writer.WriteDouble(profile.AllowedSpeedKmh);
            writer.WriteDouble(profile.CriticalSpeedKmh);
        }
    }
}
