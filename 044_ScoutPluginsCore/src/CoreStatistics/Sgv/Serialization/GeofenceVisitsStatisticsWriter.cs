/*
 * Serializes geofence visit statistics and settings in the layout GeofenceVisitsStatisticsReader
 * expects. Both Write overloads emit a one-byte version first and then a nullable record, so the
 * reader can reject unknown versions before touching the body. The statistics body holds geozone
 * entries, each with its own visit array, next to a top-level visit array and an optional
 * out-of-zone entry. All of these visits are written by WriteVisit.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sgv.Serialization
{
    public class GeofenceVisitsStatisticsWriter : ICustomWriter<IStatistics>, ICustomWriter<IStatisticsSettings>
    {
        /// <summary>
        /// Both versions are 0x01, the only value the reader accepts; changing either one requires
        /// a matching reader branch.
        /// </summary>
        public static readonly byte SettingsVersion = 0x01;
        public static readonly byte StatisticVersion = 0x01;

        public void Write(SerializationStream stream, IStatistics data)
        {
            stream.Write(StatisticVersion);
            // A value of another statistics type becomes null after the cast and is written as a
            // null record after the version byte.
            stream.WriteNullableClass(data as GeofenceVisitsStatistics, WriteStatistic);
        }

        public void Write(SerializationStream stream, IStatisticsSettings data)
        {
            stream.Write(SettingsVersion);
            stream.WriteNullableClass(data as GeofenceVisitsStatisticsSettings, WriteStatisticSetting);
        }

        private void WriteStatistic(SerializationStream stream, GeofenceVisitsStatistics statistics)
        {
            stream.Write(statistics.Duration);
            WriteGeozoneStatistics(stream, statistics.Geozones);
            stream.Write(statistics.MileageKm);
            stream.WriteNullableClass(statistics.OutOfGeozones, WriteGeozoneStatistic);
            WriteVisits(stream, statistics.Visits);
        }

        private void WriteStatisticSetting(SerializationStream stream, GeofenceVisitsStatisticsSettings statistics)
        {
            stream.Write(statistics.ExcludeVisitsWithoutParkings);
            // The settings geozone array is wrapped as a nullable class rather than a nullable
            // array, matching the reader's ReadNullableClass around ReadArray.
            stream.WriteNullableClass(statistics.Geozones, WriteGeozoneSettingsStatistics);
            stream.Write(statistics.MinTimeBetweenSameGeoZoneVisit);
        }

        #region -- Static methods --

        private void WriteGeozoneStatistics(SerializationStream stream, GeofenceVisitsStatisticsGeozone[] geozones)
        {
            stream.WriteNullableArray(geozones, WriteGeozoneStatistic);
        }

        private void WriteGeozoneStatistic(SerializationStream stream, GeofenceVisitsStatisticsGeozone geozone)
        {
            stream.Write(geozone.GeozoneId);
            WriteVisits(stream, geozone.Visits);
        }

        private static void WriteVisits(SerializationStream stream, GeofenceVisitsStatisticsGeozoneVisit[] visit)
        {
            stream.WriteNullableArray(visit, WriteVisit);
        }

        /// <summary>
        /// Fields are written as geozone, inner mileage, visit number, optional out-of-zone mileage
        /// and period, required period, then optional previous-visit mileage and period;
        /// ReadVisitV1 reads them in the same order.
        /// </summary>
        private static void WriteVisit(SerializationStream stream, GeofenceVisitsStatisticsGeozoneVisit visit)
        {
            stream.Write(visit.GeozoneId);
            stream.Write(visit.InnerMileageKm);
            stream.Write(visit.NumberOfVisit);
            stream.WriteNullable(visit.OutOfZoneTowardsMileageKm, stream.Write);
            stream.WriteNullable(visit.OutOfZoneTowardsPeriod, stream.Write);
            stream.Write(visit.Period);
            stream.WriteNullable(visit.PreviousVisitTowardsMileageKm, stream.Write);
            stream.WriteNullable(visit.PreviousVisitTowardsPeriod, stream.Write);
        }

        #endregion

        #region -- Settings writing --

        private void WriteGeozoneSettingsStatistics(SerializationStream stream, GeofenceVisitsStatisticsSettingsGeozone[] geozones)
        {
            // Written as a plain array; the enclosing WriteNullableClass call is what makes the
            // list optional in the format.
            stream.WriteArray(geozones, WriteGeozoneSettingsStatistic);
        }

        private void WriteGeozoneSettingsStatistic(SerializationStream stream, GeofenceVisitsStatisticsSettingsGeozone geozone)
        {
            stream.Write(geozone.GeoZoneId);
            stream.Write(geozone.MinVisitTime);
        }

        #endregion
    }
}
