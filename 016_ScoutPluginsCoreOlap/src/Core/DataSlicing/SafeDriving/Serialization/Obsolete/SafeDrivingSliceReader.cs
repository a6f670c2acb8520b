/*
 * Rebuilds a safe-driving slice from an OlapReader stream in the layout that
 * SafeDrivingSliceWriter produces, and also accepts older layouts chosen by the leading version
 * byte. Read takes that byte and walks the stream in a fixed order: the slice's analyze periods,
 * then named speed profiles, then default speed statistics, then defiances grouped by type. Each
 * section starts with a length, and every nested list goes through ReadArray with a per-item
 * function, so the version decides which item reader is passed in. All times in the stream are
 * offsets from the slice timestamp, so the caller must supply the same timestamp that was used
 * when writing. Every call consumes bytes in strict sequence, so fields must be read in exactly
 * the order the writer emits them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.SafeDriving;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.SafeDriving.Serialization.Obsolete
{
    /// <summary>
    /// Читатель среза данных безопасного вождения.
    /// </summary>
    public class SafeDrivingSliceReader
    {
        /// <summary>
        /// Returns null for a null reader rather than throwing. Versions 3 and 4 each have their
        /// own layout, and any version below 3 falls through to the V2 layouts.
        /// </summary>
        public SafeDrivingSlice Read(OlapReader reader, SliceTimestamp timestamp)
        {
            if (reader == null)
            {
                return null;
            }

            var version = reader.ReadByte();

            // A version above 4 is not interpreted at all, so nothing after the version byte is
            // read. The result has empty collections rather than null ones, which lets callers
            // iterate it without null checks.
            if (version > 4)
            {
                return new SafeDrivingSlice(
                    new List<SafeDrivingSliceAnalyzePeriod>(),
                    new Dictionary<int, SafeDrivingSliceProfile>(),
                    new Dictionary<int, SafeDrivingSliceProfileSpeed>(),
                    new Dictionary<DefianceOlapType, IReadOnlyList<SafeDrivingSliceDefiance>>());
            }
            // The slice's own analyze periods come right after the version byte, the same position
            // the writer uses.
            var analyzePeriods = ReadAnalyzePeriods(reader, timestamp);
            var profileCount = reader.ReadLength();
            // Keyed by profile id, so if two profiles in the stream share an id, the later one
            // replaces the earlier. A profile whose statistics or profile header is null still has
            // its bytes consumed, but it is not stored.
            var speedProfileDefiances = new Dictionary<int, SafeDrivingSliceProfile>();

            for (var i = 0; i < profileCount; i++)
            {
                // Version 3 uses the V3 layout, version 4 the V4 layout and version 2 the V2
                // layout. The writer always emits version 4 with the V4 defiance layout, so a
                // profile written by this writer reads back through ReadDefianceV4.
                var profile = version == 3 ? ReadSpeedProfileV3(reader, timestamp) : version == 4 ? ReadSpeedProfileV4(reader, timestamp) : ReadSpeedProfileV2(reader, timestamp);
                if (profile != null && profile.SpeedDefiances != null && profile.SpeedDefiances.Profile != null)
                {
                    speedProfileDefiances[profile.SpeedDefiances.Profile.Id] = profile;
                }
            }
            // Default speed statistics have no analyze periods of their own. Each entry is just a
            // profile header plus the allowed and critical defiance arrays.
            var defaultCount = reader.ReadLength();
            var defaultSpeedProfileDefiances = new Dictionary<int, SafeDrivingSliceProfileSpeed>();
            for (var i = 0; i < defaultCount; i++)
            {
                // The same version split applies here as for the named profiles: V3 for
                // version 3, V4 for version 4, V2 otherwise.
                var defaultSpeedProfileStatistics = version == 3 ? ReadSpeedDefiancesV3(reader, timestamp) : version == 4 ? ReadSpeedDefiancesV4(reader, timestamp) : ReadSpeedDefiancesV2(reader, timestamp);
                if (defaultSpeedProfileStatistics != null && defaultSpeedProfileStatistics.Profile != null)
                {
                    defaultSpeedProfileDefiances[defaultSpeedProfileStatistics.Profile.Id] = defaultSpeedProfileStatistics;
                }
            }

            // Each defiance group is a type byte followed by an array of items. If a type byte
            // repeats, the later group replaces the earlier one in the dictionary.
            var defencesTypesCount = reader.ReadLength();
            var defences = new Dictionary<DefianceOlapType, IReadOnlyList<SafeDrivingSliceDefiance>>();

            // Below version 4, the group items use the V3 layout for version 3 and the V2 layout
            // for anything lower. Versions above 4 never reach this point because of the early
            // return.
            if (version < 4)
            {
                for (var i = 0; i < defencesTypesCount; i++)
                {
                    var type = (DefianceOlapType)reader.ReadByte();
                    var typeItems = version == 3 ? ReadDefiancesV3(reader, timestamp) : ReadDefiancesV2(reader, timestamp);
                    defences[type] = typeItems;
                }
            }
            else if (version == 4)
            {
                for (var i = 0; i < defencesTypesCount; i++)
                {
                    var type = (DefianceOlapType)reader.ReadByte();
                    var typeItems = ReadDefiancesV4(reader, timestamp);
                    defences[type] = typeItems;
                }
            }

            return new SafeDrivingSlice(analyzePeriods, speedProfileDefiances, defaultSpeedProfileDefiances, defences);
        }

        /// <summary>
        /// Метод чтения массива элементов с заданием функции сериализации. 
        /// </summary>
        /// <typeparam name="TItem">Тип элемента.</typeparam>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <param name="deserializeMethod">Метод сериализаци.</param>
        /// <returns>Последовательность элементов.</returns>
        private TItem[] ReadArray<TItem>(OlapReader reader, SliceTimestamp timestamp, Func<OlapReader, SliceTimestamp, TItem> deserializeMethod)
        {
            // Every array is a length prefix followed by that many items, each read in turn by
            // deserializeMethod. The items share the reader position, so an item reader that
            // consumes too few or too many bytes shifts every later field.
            var count = reader.ReadLength();
            // A zero length returns a new empty array without calling deserializeMethod.
            if (count == 0)
            {
                return new TItem[0];
            }

            var values = new TItem[count];
            for (var i = 0; i < count; i++)
            {
                values[i] = deserializeMethod(reader, timestamp);
            }

            return values;
        }

        /// <summary>Десериализиует объект заданного типа.</summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <param name="readValueMethod">Метод десериализации объекта типа <typeparamref name="T"></typeparamref></param>
        /// <returns>Объект.</returns>
        public T ReadNullableClass<T>(OlapReader reader, SliceTimestamp timestamp, Func<OlapReader, SliceTimestamp, T> readValueMethod)
            where T : class
        {
            // A leading boolean says whether a value follows, matching WriteNullableClass in the
            // writer. When it is false, nothing more is read for this field and null is returned.
            if (reader.ReadBoolean())
            {
                return readValueMethod(reader, timestamp);
            }
            return null;
        }

        /// <summary>
        /// Метод десериализации последовательности SafeDrivingSliceDefiance
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <returns>Список элементов SafeDrivingSliceDefiance.</returns>
        private IReadOnlyList<SafeDrivingSliceDefiance> ReadDefiancesV2(OlapReader reader, SliceTimestamp timestamp)
        {
            // The V2, V3 and V4 list readers differ only in the item reader they pass to
            // ReadArray. Each wraps the resulting array in a ReadOnlyCollection, so the slice
            // receives a read-only list.
            return new ReadOnlyCollection<SafeDrivingSliceDefiance>(this.ReadArray(reader, timestamp, this.ReadDefianceV2));
        }

        /// <summary>
        /// Метод, десериализующий последовательность SafeDrivingSliceDefiance.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <returns>Последовательность элементов SafeDrivingSliceDefiance.</returns>
        private IReadOnlyList<SafeDrivingSliceDefiance> ReadDefiancesV3(OlapReader reader, SliceTimestamp timestamp)
        {
            return new ReadOnlyCollection<SafeDrivingSliceDefiance>(this.ReadArray(reader, timestamp, this.ReadDefianceV3));
        }

        /// <summary>
        /// Метод, десериализующий последовательность объектов <see cref="SafeDrivingSliceDefiance" />.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <returns>Последовательность объектов.</returns>
        private IReadOnlyList<SafeDrivingSliceDefiance> ReadDefiancesV4(OlapReader reader, SliceTimestamp timestamp)
        {
            return new ReadOnlyCollection<SafeDrivingSliceDefiance>(this.ReadArray(reader, timestamp, this.ReadDefianceV4));
        }

        /// <summary>
        /// Метод чтения объекта SafeDrivingSliceProfile.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <returns>Объект SafeDrivingSliceProfile.</returns>
        private SafeDrivingSliceProfile ReadSpeedProfileV2(OlapReader reader, SliceTimestamp timestamp)
        {
            // A profile is its speed statistics followed by its own analyze periods, the same
            // order WriteSpeedProfile uses. Swapping the two calls would misread both parts.
            var statistics = this.ReadSpeedDefiancesV2(reader, timestamp);
            var analyzePeriods = this.ReadAnalyzePeriods(reader, timestamp);
            return new SafeDrivingSliceProfile(statistics, analyzePeriods);
        }

        private SafeDrivingSliceProfile ReadSpeedProfileV3(OlapReader reader, SliceTimestamp timestamp)
        {
            // Same as the V2 profile, except that the defiance items use the V3 layout.
            var statistics = this.ReadSpeedDefiancesV3(reader, timestamp);
            var analyzePeriods = this.ReadAnalyzePeriods(reader, timestamp);
            return new SafeDrivingSliceProfile(statistics, analyzePeriods);
        }

        private SafeDrivingSliceProfile ReadSpeedProfileV4(OlapReader reader, SliceTimestamp timestamp)
        {
            // Same again, with V4 defiance items, which is what the current writer produces.
            var statistics = this.ReadSpeedDefiancesV4(reader, timestamp);
            var analyzePeriods = this.ReadAnalyzePeriods(reader, timestamp);
            return new SafeDrivingSliceProfile(statistics, analyzePeriods);
        }

        /// <summary>
        /// Метод десериализации периодов расчетов.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <returns>Периоды расчетов.</returns>
        private IReadOnlyList<SafeDrivingSliceAnalyzePeriod> ReadAnalyzePeriods(OlapReader reader, SliceTimestamp timestamp)
        {
            // Analyze periods are stored as a count, then (only when the count is positive) one
            // absolute begin time, then a pair of slice offsets per period.
            var periodCount = reader.ReadLength();
            var analyzePeriods = new List<SafeDrivingSliceAnalyzePeriod>(periodCount);

            // Only the first period carries the separately stored begin time, because the writer
            // writes BeginTimeUtc for the first period alone.
            if (periodCount > 0)
            {
                var beginTimeUtc = reader.ReadDateTime();
                var period = ReadDateTimeRange(reader, timestamp);
                var analyzePeriod = new SafeDrivingSliceAnalyzePeriod(beginTimeUtc, period);
                analyzePeriods.Add(analyzePeriod);
            }

            // The loop starts at index 1 because the first offset pair was already consumed above.
            // Each later period uses its range start as its begin time. For example, with a count
            // of 3 the stream holds one date and then three offset pairs, and periods two and
            // three get begin times equal to their own range starts.
            for (var i = 1; i < periodCount; i++)
            {
                var period = ReadDateTimeRange(reader, timestamp);
                var analyzePeriod = new SafeDrivingSliceAnalyzePeriod(period.Begin, period);
                analyzePeriods.Add(analyzePeriod);
            }

            return analyzePeriods;
        }

        private SafeDrivingSliceProfileSpeed ReadSpeedDefiancesV2(OlapReader reader, SliceTimestamp timestamp)
        {
            // The header comes first: id, name, allowed speed and critical speed. Then comes the
            // allowed-speed defiance array, then the critical-speed one. The two arrays share one
            // format and are told apart only by position.
            var profile = ReadSpeedProfileInfo(reader);

            var allowedSpeedDefiances = this.ReadArray(reader, timestamp, this.ReadDefianceV2);
            var criticalSpeedDefiances = this.ReadArray(reader, timestamp, this.ReadDefianceV2);

            return new SafeDrivingSliceProfileSpeed(profile, allowedSpeedDefiances, criticalSpeedDefiances);
        }

        private SafeDrivingSliceProfileSpeed ReadSpeedDefiancesV3(OlapReader reader, SliceTimestamp timestamp)
        {
            // Same order as V2, with V3 defiance items.
            var profile = this.ReadSpeedProfileInfo(reader);

            var allowedSpeedDefiances = this.ReadArray(reader, timestamp, this.ReadDefianceV3);
            var criticalSpeedDefiances = this.ReadArray(reader, timestamp, this.ReadDefianceV3);

            return new SafeDrivingSliceProfileSpeed(profile, allowedSpeedDefiances, criticalSpeedDefiances);
        }

        private SafeDrivingSliceProfileSpeed ReadSpeedDefiancesV4(OlapReader reader, SliceTimestamp timestamp)
        {
            // Same order again, with V4 defiance items, mirroring WriteSpeedDefiances.
            var profile = this.ReadSpeedProfileInfo(reader);

            var allowedSpeedDefiances = this.ReadArray(reader, timestamp, this.ReadDefianceV4);
            var criticalSpeedDefiances = this.ReadArray(reader, timestamp, this.ReadDefianceV4);

            return new SafeDrivingSliceProfileSpeed(profile, allowedSpeedDefiances, criticalSpeedDefiances);
        }

        /// <summary>
        /// Метод, читающий объект <see cref="SafeDrivingSliceDefiance"/> из потока.
        /// </summary>
        /// <param name="reader">Поток чтения.</param>
        /// <param name="timestamp">Временная метка среза.</param>
        /// <returns>Заполненный объект <see cref="SafeDrivingSliceDefiance"/>.</returns>
        private SafeDrivingSliceDefiance ReadDefianceV2(OlapReader reader, SliceTimestamp timestamp)
        {
            // A V2 defiance holds: type byte, begin and end offsets, an optional value, an
            // optional geofence, an optional location, and a bare address string with no type byte
            // or distance.
            var defianceType = reader.ReadByte();
            // Offsets are relative to the slice timestamp, the inverse of the writer's Begin -
            // timestamp. An offset of X read here gives timestamp + X.
            var startTimeUtc = timestamp + reader.ReadSliceTimeOffset();
            var endTimeUtc = timestamp + reader.ReadSliceTimeOffset();
            // Each optional field is prefixed by a boolean flag. When the flag is false, no double
            // follows.
            var value = reader.ReadBoolean() ? (double?)reader.ReadDouble() : null;
            var geofence = this.ReadNullableClass(reader, timestamp, this.ReadGeofenceInfo);
            Location? location = null;
            if (reader.ReadBoolean())
            {
                var latitude = reader.ReadDouble();
                var longitude = reader.ReadDouble();
                location = new Location(latitude, longitude);
            }

            // A null string means no address. Otherwise the text is wrapped with type Unknown and
            // distance 0, since V2 stores neither of those values.
            var addressText = reader.ReadString();
            var address = addressText == null ? null : (GeocodingOlapAddress?)new GeocodingOlapAddress(GeocodingOlapAddressType.Unknown, addressText, 0);

            return new SafeDrivingSliceDefiance((DefianceOlapType)defianceType, new DateTimeRange(startTimeUtc, endTimeUtc), value, geofence, location, address);
        }

        private SafeDrivingSliceDefiance ReadDefianceV3(OlapReader reader, SliceTimestamp timestamp)
        {
            // Identical to V2 up to and including the location. Only the address encoding differs.
            var defianceType = reader.ReadByte();
            var startTimeUtc = timestamp + reader.ReadSliceTimeOffset();
            var endTimeUtc = timestamp + reader.ReadSliceTimeOffset();
            var value = reader.ReadBoolean() ? (double?)reader.ReadDouble() : null;
            var geofence = this.ReadNullableClass(reader, timestamp, this.ReadGeofenceInfo);
            Location? location = null;
            if (reader.ReadBoolean())
            {
                var latitude = reader.ReadDouble();
                var longitude = reader.ReadDouble();
                location = new Location(latitude, longitude);
            }

            // Вместо адреса тут его тип, если адреса нет - то всегда 0.
            GeocodingOlapAddress? address = null;
            // The type byte decides whether any text follows, so an Unknown type consumes only
            // this one byte.
            var addressType = (GeocodingOlapAddressType)reader.ReadByte();
            if (addressType != GeocodingOlapAddressType.Unknown)
            {
                var addressText = reader.ReadString();
                //через геокодинг с задаваемым геокодером адрес не запишется, поэтому - дефолт.
                address = new GeocodingOlapAddress(addressType, addressText, 0);
            }

            return new SafeDrivingSliceDefiance((DefianceOlapType)defianceType, new DateTimeRange(startTimeUtc, endTimeUtc), value, geofence, location, address);
        }

        /// <summary>
        /// Метод, десериализующий объект <see cref="SafeDrivingSliceDefiance"/> из потока.
        /// </summary>
        /// <param name="reader">Поток чтения данных.</param>
        /// <param name="timestamp">Временная метка среза.</param>
        /// <returns>Объект, полученный из потока <see cref="SafeDrivingSliceDefiance"/>.</returns>
        private SafeDrivingSliceDefiance ReadDefianceV4(OlapReader reader, SliceTimestamp timestamp)
        {
            // Same as V3, except that a known address type is followed by both the text and a
            // distance. This is the layout WriteDefiance emits.
            var defianceType = reader.ReadByte();
            var startTimeUtc = timestamp + reader.ReadSliceTimeOffset();
            var endTimeUtc = timestamp + reader.ReadSliceTimeOffset();
            var value = reader.ReadBoolean() ? (double?)reader.ReadDouble() : null;
            var geofence = this.ReadNullableClass(reader, timestamp, this.ReadGeofenceInfo);
            Location? location = null;
            if (reader.ReadBoolean())
            {
                var latitude = reader.ReadDouble();
                var longitude = reader.ReadDouble();
                location = new Location(latitude, longitude);
            }

            GeocodingOlapAddress? address = null;

            // Вместо адреса тут его тип, если адреса нет - то всегда 0
            var addressType = (GeocodingOlapAddressType)reader.ReadByte();
            if (addressType != GeocodingOlapAddressType.Unknown)
            {
                var addressText = reader.ReadString();
                // The distance is read after the text, matching the writer's order.
                var addressDistance = reader.ReadDouble();
                address = new GeocodingOlapAddress(addressType, addressText, addressDistance);
            }

            return new SafeDrivingSliceDefiance((DefianceOlapType)defianceType, new DateTimeRange(startTimeUtc, endTimeUtc), value, geofence, location, address);

        }

        /// <summary>
        /// Метод десериализации диапазона <see cref="DateTimeRange"/>
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <returns>Диапозон <see cref="DateTimeRange" />.</returns>
        private DateTimeRange ReadDateTimeRange(OlapReader reader, SliceTimestamp timestamp)
        {
            // The begin offset is read before the end offset because C# evaluates constructor
            // arguments left to right. Both offsets are added to the slice timestamp.
            return new DateTimeRange(timestamp + reader.ReadSliceTimeOffset(), timestamp + reader.ReadSliceTimeOffset());
        }

        /// <summary>
        /// Метод, читающий информацию о профиле с заданной версией.
        /// </summary>
        /// <param name="reader">Поток чтения.</param>
        /// <returns>Объект, содержащий информацию о профиле <see cref="SafeDrivingSliceProfileInfo" />.</returns>
        private SafeDrivingSliceProfileInfo ReadSpeedProfileInfo(OlapReader reader)
        {
            // The field order (id, name, allowed speed, critical speed) matches
            // WriteSpeedProfileInfo. There is no presence flag, so a header is always expected at
            // this point.
            var id = reader.ReadInt32();
            var name = reader.ReadString();
            var allowedSpeedKmh = reader.ReadDouble();
            var criticalSpeedKmh = reader.ReadDouble();

            return new SafeDrivingSliceProfileInfo(id, name, allowedSpeedKmh, criticalSpeedKmh);
        }

        /// <summary>
        /// Метод десериализации информации о геозоне <see cref="SafeDrivingSliceGeofenceInfo" />.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="timestamp"></param>
        /// <returns>Информация о геозоне <see cref="SafeDrivingSliceGeofenceInfo" />.</returns>
        private SafeDrivingSliceGeofenceInfo ReadGeofenceInfo(OlapReader reader, SliceTimestamp timestamp)
        {
            // Geofence info is the id followed by the name. Its presence flag is handled by
            // ReadNullableClass. The timestamp parameter is not used here, but it keeps the
            // signature that ReadNullableClass's delegate requires.
            var id = reader.ReadInt32();
            var name = reader.ReadString();
            return new SafeDrivingSliceGeofenceInfo(id, name);
        }
    }
}
