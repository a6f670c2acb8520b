/*
 * Deserializes geofence visit statistics and their settings, the reverse of
 * GeofenceVisitsStatisticsWriter. Each of the two Read paths first consumes one version byte and
 * accepts only 0x1, throwing SerializationException for any other value. It then reads a nullable
 * record with its V1 routine. Statistics are read as a duration, per-geozone entries, mileage, an
 * optional out-of-zone entry and a flat visit list; each geozone entry nests its own visit list.
 * Settings are read as a flag, an optional array of geozone settings and a minimum time between
 * visits to the same zone.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sgv.Serialization
{
    public class GeofenceVisitsStatisticsReader : ICustomReader<IStatistics>, ICustomReader<IStatisticsSettings>
    {
        /// <summary>
        /// Reached only through the IStatistics interface, since the public Read below serves
        /// settings; the version byte is consumed before the null marker, so even a null record is
        /// preceded by a version.
        /// </summary>
        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
        {
            if (stream.ReadByte() == 0x1)
                return stream.ReadNullableClass(ReadStatisticsV1);

            throw new SerializationException();
        }

        public IStatisticsSettings Read(DeserializationStream stream)
        {
            // Same version check as the statistics path, so a stream with any other version byte
            // throws here instead of being misread.
            if (stream.ReadByte() == 0x1)
                return stream.ReadNullableClass(ReadStatisticsSettingsV1);

            throw new SerializationException();
        }

        private GeofenceVisitsStatisticsSettings ReadStatisticsSettingsV1(DeserializationStream stream)
        {
            // Initializer members are evaluated in the order written, and that order must equal
            // the writer's field order.
            return new GeofenceVisitsStatisticsSettings
                   {
                       ExcludeVisitsWithoutParkings = stream.ReadBoolean(),
                       Geozones = stream.ReadNullableClass(ReadGeozonesSettingsV1),
                       MinTimeBetweenSameGeoZoneVisit = stream.ReadTimeSpan()
                   };
        }

        private GeofenceVisitsStatistics ReadStatisticsV1(DeserializationStream stream)
        {
            var duration = stream.ReadTimeSpan();
            var geozones = ReadGeozonesV1(stream);
            var mileage = stream.ReadDouble();
            // The out-of-zone entry reuses the geozone format, so it carries a GeozoneId and its
            // own visit list.
            var outOfZone = stream.ReadNullableClass(ReadGeozoneV1);
            var visits = ReadVisitsV1(stream);

            var geozoneVisitStatistics = new GeofenceVisitsStatistics
            {
                Duration = duration,
                Geozones = geozones,
                MileageKm = mileage,
                OutOfGeozones = outOfZone,
                Visits = visits
            };
            return geozoneVisitStatistics;
        }

        private GeofenceVisitsStatisticsGeozoneVisit[] ReadVisitsV1(DeserializationStream stream)
        {
            return stream.ReadNullableArray(ReadVisitV1);
        }

        private GeofenceVisitsStatisticsGeozone[] ReadGeozonesV1(DeserializationStream stream)
        {
            return stream.ReadNullableArray(ReadGeozoneV1);
        }

        private GeofenceVisitsStatisticsGeozone ReadGeozoneV1(DeserializationStream stream)
        {
            var geozone = new GeofenceVisitsStatisticsGeozone
                          {
                              GeozoneId = stream.ReadInt32(), Visits = ReadVisitsV1(stream)
                          };
            return geozone;
        }

        #region -- Static methods --

        /// <summary>
        /// Required and nullable fields are interleaved; the optional mileages and periods go
        /// through ReadNullable, while Period is always present.
        /// </summary>
        private static GeofenceVisitsStatisticsGeozoneVisit ReadVisitV1(DeserializationStream stream)
        {
            var visit = new GeofenceVisitsStatisticsGeozoneVisit
                        {
                            GeozoneId = stream.ReadInt32(),
                            InnerMileageKm = stream.ReadDouble(),
                            NumberOfVisit = stream.ReadInt32(),
                            OutOfZoneTowardsMileageKm = stream.ReadNullable(stream.ReadDouble),
                            OutOfZoneTowardsPeriod = stream.ReadNullable(stream.ReadDateTimeRange),
                            Period = stream.ReadDateTimeRange(),
                            PreviousVisitTowardsMileageKm = stream.ReadNullable(stream.ReadDouble),
                            PreviousVisitTowardsPeriod = stream.ReadNullable(stream.ReadDateTimeRange)
                        };
            return visit;
        }

        #endregion

        #region -- Settings reading --

        private GeofenceVisitsStatisticsSettingsGeozone[] ReadGeozonesSettingsV1(DeserializationStream stream)
        {
            // Uses the non-nullable array read; the optional wrapper for this list is read one
            // level up through ReadNullableClass.
            return stream.ReadArray(ReadGeozoneSettingsV1);
        }

        private GeofenceVisitsStatisticsSettingsGeozone ReadGeozoneSettingsV1(DeserializationStream stream)
        {
            var geozone = new GeofenceVisitsStatisticsSettingsGeozone
                          {
                              GeoZoneId = stream.ReadInt32(), MinVisitTime = stream.ReadTimeSpan()
                          };
            return geozone;
        }

        #endregion
    }
}
