/*
 * Serializes raw sensor statistics and their settings into a SerializationStream, each as a
 * nullable block tagged with a version. Both public Write overloads narrow the interface argument
 * to the concrete Rs type and pass it to a private body writer. WriteRsStatistics writes five
 * collections in a fixed order and hands each element to a per-type writer, and chart data nests a
 * further array of points. Field order is the binary layout, so a reader has to consume values in
 * exactly this sequence, and every null collection is written as an empty one.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs.Serialization
{
    public class RsStatisticsWriter : ICustomWriter<IStatistics>, ICustomWriter<IStatisticsSettings>
    {
        /// <summary>
        /// Version tags written ahead of each block so a reader can tell which fields follow;
        /// changing a body layout changes what these numbers describe.
        /// </summary>
        private const byte StatisticsWriterVersion = 4;
        private const byte StatisticsSettingsWriterVersion = 3;


        public void Write(SerializationStream stream, IStatistics data)
        {
            // The as cast turns any IStatistics that is not RsStatistics into null, so such input
            // reaches the nullable writer exactly as a null argument would.
            var rsStatistics = data as RsStatistics;
            stream.WriteNullableClassWithVersion(rsStatistics, StatisticsWriterVersion, WriteRsStatistics);
        }

        public void Write(SerializationStream stream, IStatisticsSettings data)
        {
            // Same narrowing as for statistics: a value of any other settings type is passed on as
            // null.
            var rsStatisticsSettings = data as RsStatisticsSettings;
            stream.WriteNullableClassWithVersion(rsStatisticsSettings, StatisticsSettingsWriterVersion, WriteRsStatisticsSettings);
        }

        private void WriteRsStatisticsSettings(SerializationStream stream, RsStatisticsSettings statisticsSettings)
        {
            // Null id arrays are replaced by empty ones, so WriteArray never receives null.
            stream.WriteArray(statisticsSettings.Sensors ?? new ushort[0], stream.Write);
            stream.WriteArray(statisticsSettings.GeofenceIds ?? new int[0], stream.Write);
            stream.Write(statisticsSettings.IsDefault);
            stream.WriteNullable(statisticsSettings.GroupedStatesInterval, stream.Write);
            stream.Write(statisticsSettings.IsAnalogChartsVisible);
            stream.Write(statisticsSettings.IsSingleUnitSelected);
            //new in stat settings v2
            ushort? selectedSensorType = statisticsSettings.SelectedSensorType.HasValue ? (ushort)statisticsSettings.SelectedSensorType.Value : (ushort?)null;
            // SelectedSensorType is an enum, so the preceding statement converts it to its ushort
            // value for the primitive nullable writer; an unset type stays null.
            stream.WriteNullable(selectedSensorType, stream.Write);

            //new in stat settings v3
            stream.Write(statisticsSettings.NameFilter);
        }

        /// <summary>
        /// Order is state periods, summaries, geofence summaries, grouped periods, then chart data.
        /// Each null collection becomes an empty array first, so WriteNullableArray here only ever
        /// gets a non-null array.
        /// </summary>
        private void WriteRsStatistics(SerializationStream stream, RsStatistics statistics)
        {
            //StatesChangesReportDto 
            stream.WriteNullableArray(statistics.SensorStatePeriods ?? new RsSensorStatePeriod[0], WriteRsSensorStatePeriod);
            
            //TotalReportDto (SensorSummaryDto)
            stream.WriteNullableArray(statistics.SensorSummaries ?? new RsSensorSummary[0], WriteRsSensorSummary);

            //geofence information
            stream.WriteNullableArray(statistics.GeofenceSensorSummaries ?? new RsGeofenceSensorSummary[0], WriteRsGeofenceSensorSummary);

            //grouped sensor states dtos
            stream.WriteNullableArray(statistics.GroupedSensorStatePeriods ?? new RsGroupedSensorStatePeriod[0], WriteRsGroupedSensorStatePeriod);

            //chart data
            stream.WriteNullableArray(statistics.ChartSensorDatas ?? new RsChartSensorData[0], WriteRsChartSensorData);
        }
        
        /// <summary>
        /// One state change row: identifiers, period and address, an optional location, the state
        /// first as text and then as a value, an optional speed and an optional geofence flag.
        /// </summary>
        private void WriteRsSensorStatePeriod(SerializationStream stream, RsSensorStatePeriod dto)
        {
            stream.Write(dto.SensorId);
            stream.Write(dto.SensorName);
            stream.Write(dto.Period);
            stream.Write(dto.Address);
            stream.WriteNullable(dto.Location, stream.Write);
            stream.Write(dto.SensorStateString);
            stream.Write(dto.SensorState);
            stream.WriteNullable(dto.SpeedKmh, stream.Write);
            stream.WriteNullableBoolean(dto.IsInsideOfGeozones);
        }
                
        /// <summary>
        /// Fields go in three groups: totals, then the start state and the end state with the same
        /// five fields each, then the in-geofence totals last.
        /// </summary>
        private void WriteRsSensorSummary(SerializationStream stream, RsSensorSummary dto)
        {
            stream.Write(dto.SensorId);
            stream.Write(dto.SensorName);
            stream.Write(dto.ActivationsCount);
            stream.Write(dto.OnDuration);
            stream.Write(dto.OffDuration);

            stream.WriteNullable(dto.StartStateDateTime, stream.Write);
            stream.WriteNullableBoolean(dto.StartState);
            stream.Write(dto.StartStateString);
            stream.WriteNullable(dto.StartLocation, stream.Write);
            stream.Write(dto.StartAddress);


            stream.WriteNullable(dto.EndStateDateTime, stream.Write);
            stream.WriteNullableBoolean(dto.EndState);
            stream.Write(dto.EndStateString);
            stream.WriteNullable(dto.EndLocation, stream.Write);
            stream.Write(dto.EndAddress);

            stream.Write(dto.OnDurationInGeozone);
            stream.Write(dto.OffDurationInGeozone);
            stream.Write(dto.ActivationsCountWithGeozone);
        }
        
        /// <summary>
        /// Shorter than a sensor summary: only the time and state are written for start and end,
        /// with no text, location or address.
        /// </summary>
        private void WriteRsGeofenceSensorSummary(SerializationStream stream, RsGeofenceSensorSummary dto)
        {
            stream.Write(dto.GeofenceId);
            stream.Write(dto.GeofenceName);
            stream.Write(dto.SensorId);
            stream.Write(dto.SensorName);
            stream.Write(dto.ActivationsCount);
            stream.Write(dto.OnDuration);
            stream.Write(dto.OffDuration);
            stream.WriteNullable(dto.StartStateDateTime, stream.Write);
            stream.WriteNullableBoolean(dto.StartState);
            stream.WriteNullable(dto.EndStateDateTime, stream.Write);
            stream.WriteNullableBoolean(dto.EndState);
        }
        
        private void WriteRsGroupedSensorStatePeriod(SerializationStream stream, RsGroupedSensorStatePeriod dto)
        {
            stream.Write(dto.SensorId);
            stream.Write(dto.SensorName);
            stream.Write(dto.Period);
            stream.Write(dto.ActivationsCount);
            stream.Write(dto.OnDuration);
            stream.Write(dto.OffDuration);
            stream.WriteNullable(dto.Location, stream.Write);
            stream.Write(dto.Address);
            stream.Write(dto.SensorStateString);
            stream.WriteNullableBoolean(dto.IsInsideOfGeozones);
        }

        private void WriteRsChartSensorData(SerializationStream stream, RsChartSensorData dto)
        {
            stream.Write(dto.UniversalSensorNumber);
            stream.Write(dto.SensorName);
            stream.Write(dto.UpperThreshold);
            stream.Write(dto.LowerThreshold);
            // Points are nested inside each sensor's record after the thresholds; a null point
            // list is written as empty.
            stream.WriteNullableArray(dto.ChartPoints ?? new RsChartPoint[0], WriteRsChartPoint);
        }
        
        /// <summary>
        /// Each point is two values, the timestamp and then the value.
        /// </summary>
        private void WriteRsChartPoint(SerializationStream stream, RsChartPoint dto)
        {
            stream.Write(dto.Timestamp);
            stream.Write(dto.Value);
        }
    }
}
