/*
 * Reads saved statistics and statistics settings for the Rs report from a DeserializationStream,
 * handling every format version written so far. The two explicit Read methods pass a version-aware
 * callback to ReadNullableClassWithVersion. The helper calls back with a version byte, and the
 * dispatch methods then pick the matching version reader. Each version reader takes fields
 * strictly in sequence and builds RsStatistics or RsStatisticsSettings. It hands each array
 * element to a per-record reader of the same version, or of an older version when that record's
 * layout did not change. The class has no fields, so RsStatisticsSerializer can reuse one instance
 * for every read.
 */
using System;

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs.Serialization
{
	/// <summary>
	/// Both reader interfaces are implemented explicitly, so Read can only be called through an
	/// ICustomReader&lt;IStatistics&gt; or ICustomReader&lt;IStatisticsSettings&gt; reference,
	/// never on the class type itself.
	/// </summary>
	public class RsStatisticsReader : ICustomReader<IStatistics>, ICustomReader<IStatisticsSettings>
    {
        /// <summary>
        /// The version is not read here: the shared stream helper supplies it to
        /// ReadRsStatisticsWithVersion, which keeps version framing in one place for every
        /// versioned class.
        /// </summary>
        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
	    {
            return stream.ReadNullableClassWithVersion<IStatistics>(ReadRsStatisticsWithVersion);
	    }

        /// <summary>
        /// Same pattern as the statistics entry point, but settings have their own version
        /// numbering, which ReadRsStatisticsSettingsWithVersion handles.
        /// </summary>
        IStatisticsSettings ICustomReader<IStatisticsSettings>.Read(DeserializationStream stream)
	    {
	        return stream.ReadNullableClassWithVersion<IStatisticsSettings>(ReadRsStatisticsSettingsWithVersion);
	    }

        private IStatistics ReadRsStatisticsWithVersion(DeserializationStream stream, byte version)
        {
            // Each later version only appends fields to the earlier layout, so a payload must be
            // read by exactly its own version. For example, version 2 bytes read as V1 would leave
            // the grouped-period and chart arrays unread, and read as V3 they would consume bytes
            // past the end of each period.
            switch (version)
            {
                case 1:
                    return ReadRsStatisticsV1(stream);

                case 2:
                    return ReadRsStatisticsV2(stream);

                case 3:
                    return ReadRsStatisticsV3(stream);

                case 4:
                    return ReadRsStatisticsV4(stream);

                // Any other version, including 0 or anything above 4, yields null instead of
                // throwing.
                default:
                    return null;
            }
        }
        
        private IStatisticsSettings ReadRsStatisticsSettingsWithVersion(DeserializationStream stream, byte version)
        {
            // Settings stop at version 3 while statistics go up to 4; the two numbers are
            // independent, so settings V3 is unrelated to statistics V3.
            switch (version)
            {
                case 1:
                    return ReadRsStatisticsSettingsV1(stream);

                case 2:
                    return ReadRsStatisticsSettingsV2(stream);

                case 3:
                    return ReadRsStatisticsSettingsV3(stream);

                // Unknown settings versions also produce null rather than an exception.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Oldest settings layout with three fields. GroupedStatesInterval, IsAnalogChartsVisible
        /// and the V3 properties are not assigned here, so they keep whatever RsStatisticsSettings
        /// gives them by default.
        /// </summary>
        private IStatisticsSettings ReadRsStatisticsSettingsV1(DeserializationStream stream)
        {
            // ReadArray takes the element reader as a method group and calls ReadUInt16 once per
            // element. The order of sensors, then geofence ids, then the flag must match the
            // writer, because every read starts where the previous one stopped.
            var sensors = stream.ReadArray(stream.ReadUInt16);
            var geofenceIds = stream.ReadArray(stream.ReadInt32);
            var isDefault = stream.ReadBoolean();

            return new RsStatisticsSettings
                {
                    Sensors = sensors,
                    GeofenceIds = geofenceIds,
                    IsDefault = isDefault
                };
        }

        /// <summary>
        /// The first three reads are identical to V1, so a V2 payload starts with a complete V1
        /// payload and then adds the interval and the chart flag.
        /// </summary>
        private IStatisticsSettings ReadRsStatisticsSettingsV2(DeserializationStream stream)
        {
            var sensors = stream.ReadArray(stream.ReadUInt16);
            var geofenceIds = stream.ReadArray(stream.ReadInt32);
            var isDefault = stream.ReadBoolean();
            // ReadNullable wraps ReadTimeSpan to give a TimeSpan?, so an unset interval stays null
            // instead of turning into TimeSpan.Zero.
            var groupedStatesInterval = stream.ReadNullable(stream.ReadTimeSpan);
            var isAnalogChartsVisible = stream.ReadBoolean();

            return new RsStatisticsSettings
                {
                    Sensors = sensors,
                    GeofenceIds = geofenceIds,
                    IsDefault = isDefault,
                    GroupedStatesInterval = groupedStatesInterval,
                    IsAnalogChartsVisible = isAnalogChartsVisible
                };
        }

        /// <summary>
        /// Adds single-unit selection, an optional sensor type and a name filter after the full V2
        /// field sequence.
        /// </summary>
        private IStatisticsSettings ReadRsStatisticsSettingsV3(DeserializationStream stream)
        {
            var sensors = stream.ReadArray(stream.ReadUInt16);
            var geofenceIds = stream.ReadArray(stream.ReadInt32);
            var isDefault = stream.ReadBoolean();
            var groupedStatesInterval = stream.ReadNullable(stream.ReadTimeSpan);
            var isAnalogChartsVisible = stream.ReadBoolean();
            var isSingleUnitSelected = stream.ReadBoolean();
            // The sensor type is stored as a nullable UInt16 and cast to SensorType? below. Null
            // stays null, and a stored 5 becomes (SensorType)5 whether or not the enum defines
            // that value.
            var selectedSensorType = stream.ReadNullable(stream.ReadUInt16);
            var nameFilter = stream.ReadString();

            return new RsStatisticsSettings
                {
                    Sensors = sensors,
                    GeofenceIds = geofenceIds,
                    IsDefault = isDefault,
                    GroupedStatesInterval = groupedStatesInterval,
                    IsAnalogChartsVisible = isAnalogChartsVisible,
                    IsSingleUnitSelected = isSingleUnitSelected,
                    SelectedSensorType = (SensorType?) selectedSensorType,
                    NameFilter = nameFilter
                };
        }    
     
        /// <summary>
        /// Version 1 statistics are three nullable arrays read back to back, all with V1 element
        /// readers. GroupedSensorStatePeriods and ChartSensorDatas are left unassigned.
        /// </summary>
        private IStatistics ReadRsStatisticsV1(DeserializationStream stream)
        {
            // ReadNullableArray runs the whole period layout once per element, so every period is
            // consumed before the first summary byte is read.
            var sensorsStatesHistory = stream.ReadNullableArray(ReadRsSensorStatePeriodV1);
            var sensorsSummary = stream.ReadNullableArray(ReadRsSensorSummaryV1);
            var geofenceSummary = stream.ReadNullableArray(ReadRsGeofenceSensorSummaryV1);

            return new RsStatistics
            {
                SensorStatePeriods = sensorsStatesHistory,
                SensorSummaries = sensorsSummary,
                GeofenceSensorSummaries = geofenceSummary
            };
        }

        /// <summary>
        /// One state period: sensor id, name, date range, address, optional location, state text
        /// and the on/off boolean, in that order.
        /// </summary>
        private RsSensorStatePeriod ReadRsSensorStatePeriodV1(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var stateDateTime = stream.ReadDateTimeRange();
            var address = stream.ReadString();
            // Location is optional and read through ReadNullable, so a missing value is
            // distinguished from a present one.
            var location = stream.ReadNullable(stream.ReadLocation);
            var stateString = stream.ReadString();
            var state = stream.ReadBoolean();

            return new RsSensorStatePeriod
            {
                SensorId = sensorId,
                SensorName = sensorName,
                Period = stateDateTime,
                Address = address,
                Location = location,
                SensorStateString = stateString,
                SensorState = state
            };
        }

        /// <summary>
        /// Per-sensor totals, followed by a start block and an end block. Each block holds an
        /// optional time, an optional state, state text, an optional location and an address.
        /// </summary>
        private RsSensorSummary ReadRsSensorSummaryV1(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            // The explicit DateTime type argument makes the result DateTime?, so the start and end
            // times are each independently optional.
            var startStateDateTime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            // ReadNullableBoolean gives a bool?, so the start state can be true, false or null.
            var startState = stream.ReadNullableBoolean();
            var startStateString = stream.ReadString();
            var startLocation = stream.ReadNullable(stream.ReadLocation);
            var startAddress = stream.ReadString();
            var endStateDateTime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var endState = stream.ReadNullableBoolean();
            var endStateString = stream.ReadString();
            var endLocation = stream.ReadNullable(stream.ReadLocation);
            var endAddress = stream.ReadString();

            return new RsSensorSummary
            {
                SensorId = sensorId,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                StartStateDateTime = startStateDateTime,
                StartState = startState,
                StartStateString = startStateString,
                StartLocation = startLocation,
                StartAddress = startAddress,
                EndStateDateTime = endStateDateTime,
                EndState = endState,
                EndStateString = endStateString,
                EndLocation = endLocation,
                EndAddress = endAddress
            };
        }

        /// <summary>
        /// One summary per geofence and sensor pair. Unlike RsSensorSummary, its start and end
        /// carry only a time and a state, with no text, location or address.
        /// </summary>
        private RsGeofenceSensorSummary ReadRsGeofenceSensorSummaryV1(DeserializationStream stream)
        {
            // The geofence id is an Int32, like the GeofenceIds in settings, while the sensor id
            // read after the name is a UInt16.
            var geofenceId = stream.ReadInt32();
            var geofenceName = stream.ReadString();
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var startStateDatetime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var startState = stream.ReadNullableBoolean();
            var endStateDatetime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var endState = stream.ReadNullableBoolean();

            return new RsGeofenceSensorSummary
            {
                GeofenceId = geofenceId,
                GeofenceName = geofenceName,
                SensorId = sensorId,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                StartStateDateTime = startStateDatetime,
                StartState = startState,
                EndStateDateTime = endStateDatetime,
                EndState = endState
            };
        }

        /// <summary>
        /// Version 2 keeps the three V1 arrays and appends grouped state periods and chart data.
        /// Its period, summary and geofence element layouts are the same as in V1.
        /// </summary>
        private IStatistics ReadRsStatisticsV2(DeserializationStream stream)
        {
            var sensorsStatesHistory = stream.ReadNullableArray(ReadRsSensorStatePeriodV2);
            var sensorsSummary = stream.ReadNullableArray(ReadRsSensorSummaryV2);
            var geofenceSummary = stream.ReadNullableArray(ReadRsGeofenceSensorSummaryV2);
            var groupedSensorStates = stream.ReadNullableArray(ReadRsGroupedSensorStatePeriodV2);
            var chartSensorData = stream.ReadNullableArray(ReadRsChartSensorDataV2);

            return new RsStatistics
            {
                SensorStatePeriods = sensorsStatesHistory,
                SensorSummaries = sensorsSummary,
                GeofenceSensorSummaries = geofenceSummary,
                GroupedSensorStatePeriods = groupedSensorStates,
                ChartSensorDatas = chartSensorData,
            };
        }

        /// <summary>
        /// One chart series: sensor number, name, upper then lower threshold, then the optional
        /// point array. Both thresholds are doubles, so reading them in the wrong order would swap
        /// them without any error.
        /// </summary>
        private RsChartSensorData ReadRsChartSensorDataV2(DeserializationStream stream)
        {
            var universalSensorNumber = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var upperThreshold = stream.ReadDouble();
            var lowerThreshold = stream.ReadDouble();
            // Points are a nested nullable array inside each chart element, so a chart consumes
            // its own points before the next chart starts.
            var chartPoints = stream.ReadNullableArray(ReadRsChartPointV2);

            return new RsChartSensorData
            {
                UniversalSensorNumber = universalSensorNumber,
                SensorName = sensorName,
                UpperThreshold = upperThreshold,
                LowerThreshold = lowerThreshold,
                ChartPoints = chartPoints
            };
        }

        /// <summary>
        /// A point is a timestamp followed by a double value, passed to the RsChartPoint
        /// constructor rather than set as properties.
        /// </summary>
        private RsChartPoint ReadRsChartPointV2(DeserializationStream stream)
        {
            var time = stream.ReadDateTime();
            var value = stream.ReadDouble();
            return new RsChartPoint(time, value);
        }

        /// <summary>
        /// Same field layout as the V1 period reader; V2 changed only the outer statistics
        /// structure.
        /// </summary>
        private RsSensorStatePeriod ReadRsSensorStatePeriodV2(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var stateDateTime = stream.ReadDateTimeRange();
            var address = stream.ReadString();
            var location = stream.ReadNullable(stream.ReadLocation);
            var stateString = stream.ReadString();
            var state = stream.ReadBoolean();

            return new RsSensorStatePeriod
            {
                SensorId = sensorId,
                SensorName = sensorName,
                Period = stateDateTime,
                Address = address,
                Location = location,
                SensorStateString = stateString,
                SensorState = state
            };
        }

        /// <summary>
        /// Same layout as the V1 summary reader.
        /// </summary>
        private RsSensorSummary ReadRsSensorSummaryV2(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var startStateDateTime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var startState = stream.ReadNullableBoolean();
            var startStateString = stream.ReadString();
            var startLocation = stream.ReadNullable(stream.ReadLocation);
            var startAddress = stream.ReadString();
            var endStateDateTime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var endState = stream.ReadNullableBoolean();
            var endStateString = stream.ReadString();
            var endLocation = stream.ReadNullable(stream.ReadLocation);
            var endAddress = stream.ReadString();

            return new RsSensorSummary
            {
                SensorId = sensorId,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                StartStateDateTime = startStateDateTime,
                StartState = startState,
                StartStateString = startStateString,
                StartLocation = startLocation,
                StartAddress = startAddress,
                EndStateDateTime = endStateDateTime,
                EndState = endState,
                EndStateString = endStateString,
                EndLocation = endLocation,
                EndAddress = endAddress
            };
        }

        /// <summary>
        /// Same layout as the V1 geofence summary reader.
        /// </summary>
        private RsGeofenceSensorSummary ReadRsGeofenceSensorSummaryV2(DeserializationStream stream)
        {
            var geofenceId = stream.ReadInt32();
            var geofenceName = stream.ReadString();
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var startStateDatetime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var startState = stream.ReadNullableBoolean();
            var endStateDatetime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var endState = stream.ReadNullableBoolean();

            return new RsGeofenceSensorSummary
            {
                GeofenceId = geofenceId,
                GeofenceName = geofenceName,
                SensorId = sensorId,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                StartStateDateTime = startStateDatetime,
                StartState = startState,
                EndStateDateTime = endStateDatetime,
                EndState = endState
            };
        }

        /// <summary>
        /// Like a state period, but with an activation count and on/off durations where a state
        /// period has its state text and boolean.
        /// </summary>
        private RsGroupedSensorStatePeriod ReadRsGroupedSensorStatePeriodV2(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            // The period is read as one date range value, just as Period is on state periods.
            var period = stream.ReadDateTimeRange();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var location = stream.ReadNullable(stream.ReadLocation);
            var address = stream.ReadString();
            
            return new RsGroupedSensorStatePeriod
            {
                SensorId = sensorId,
                SensorName = sensorName,
                Period = period,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                Location = location,
                Address = address
            };
        }

        /// <summary>
        /// Version 3 keeps the five V2 arrays. State periods gain an optional speed and grouped
        /// periods gain a state text, while summaries, geofence summaries and charts keep their V2
        /// layouts.
        /// </summary>
        private IStatistics ReadRsStatisticsV3(DeserializationStream stream)
        {
            var sensorsStatesHistory = stream.ReadNullableArray(ReadRsSensorStatePeriodV3);
            var sensorsSummary = stream.ReadNullableArray(ReadRsSensorSummaryV3);
            var geofenceSummary = stream.ReadNullableArray(ReadRsGeofenceSensorSummaryV3);
            var groupedSensorStates = stream.ReadNullableArray(ReadRsGroupedSensorStatePeriodV3);
            var chartSensorData = stream.ReadNullableArray(ReadRsChartSensorDataV3);

            return new RsStatistics
            {
                SensorStatePeriods = sensorsStatesHistory,
                SensorSummaries = sensorsSummary,
                GeofenceSensorSummaries = geofenceSummary,
                GroupedSensorStatePeriods = groupedSensorStates,
                ChartSensorDatas = chartSensorData,
            };
        }

        /// <summary>
        /// Identical to the V2 chart reader; ReadRsStatisticsV4 also uses this method, so changing
        /// it affects both version 3 and version 4 streams.
        /// </summary>
        private RsChartSensorData ReadRsChartSensorDataV3(DeserializationStream stream)
        {
            var universalSensorNumber = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var upperThreshold = stream.ReadDouble();
            var lowerThreshold = stream.ReadDouble();
            var chartPoints = stream.ReadNullableArray(ReadRsChartPointV3);

            return new RsChartSensorData
            {
                UniversalSensorNumber = universalSensorNumber,
                SensorName = sensorName,
                UpperThreshold = upperThreshold,
                LowerThreshold = lowerThreshold,
                ChartPoints = chartPoints
            };
        }

        /// <summary>
        /// Same two fields as the V2 point reader.
        /// </summary>
        private RsChartPoint ReadRsChartPointV3(DeserializationStream stream)
        {
            var time = stream.ReadDateTime();
            var value = stream.ReadDouble();
            return new RsChartPoint(time, value);
        }

        private RsSensorStatePeriod ReadRsSensorStatePeriodV3(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var stateDateTime = stream.ReadDateTimeRange();
            var address = stream.ReadString();
            var location = stream.ReadNullable(stream.ReadLocation);
            var stateString = stream.ReadString();
            var state = stream.ReadBoolean();
            // Speed is a nullable double read after the state boolean. V1 and V2 periods never
            // read it, so SpeedKmh stays unassigned for them.
            var speedKmh = stream.ReadNullable(stream.ReadDouble);

            return new RsSensorStatePeriod
            {
                SensorId = sensorId,
                SensorName = sensorName,
                Period = stateDateTime,
                Address = address,
                Location = location,
                SensorStateString = stateString,
                SensorState = state,
                SpeedKmh = speedKmh
            };
        }

        /// <summary>
        /// Unchanged from the V1 and V2 summary layout.
        /// </summary>
        private RsSensorSummary ReadRsSensorSummaryV3(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var startStateDateTime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var startState = stream.ReadNullableBoolean();
            var startStateString = stream.ReadString();
            var startLocation = stream.ReadNullable(stream.ReadLocation);
            var startAddress = stream.ReadString();
            var endStateDateTime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var endState = stream.ReadNullableBoolean();
            var endStateString = stream.ReadString();
            var endLocation = stream.ReadNullable(stream.ReadLocation);
            var endAddress = stream.ReadString();

            return new RsSensorSummary
            {
                SensorId = sensorId,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                StartStateDateTime = startStateDateTime,
                StartState = startState,
                StartStateString = startStateString,
                StartLocation = startLocation,
                StartAddress = startAddress,
                EndStateDateTime = endStateDateTime,
                EndState = endState,
                EndStateString = endStateString,
                EndLocation = endLocation,
                EndAddress = endAddress
            };
        }

        /// <summary>
        /// Unchanged from V1 and V2. Version 4 still reads geofence summaries with this method, so
        /// its layout is shared by three versions in a row.
        /// </summary>
        private RsGeofenceSensorSummary ReadRsGeofenceSensorSummaryV3(DeserializationStream stream)
        {
            var geofenceId = stream.ReadInt32();
            var geofenceName = stream.ReadString();
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var startStateDatetime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var startState = stream.ReadNullableBoolean();
            var endStateDatetime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var endState = stream.ReadNullableBoolean();

            return new RsGeofenceSensorSummary
            {
                GeofenceId = geofenceId,
                GeofenceName = geofenceName,
                SensorId = sensorId,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                StartStateDateTime = startStateDatetime,
                StartState = startState,
                EndStateDateTime = endStateDatetime,
                EndState = endState
            };
        }

        private RsGroupedSensorStatePeriod ReadRsGroupedSensorStatePeriodV3(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var period = stream.ReadDateTimeRange();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var location = stream.ReadNullable(stream.ReadLocation);
            var address = stream.ReadString();
            // New in V3: the state text, read after the address.
            var sensorStateString = stream.ReadString();

            return new RsGroupedSensorStatePeriod
            {
                SensorId = sensorId,
                SensorName = sensorName,
                Period = period,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                Location = location,
                Address = address,
                SensorStateString = sensorStateString
            };
        }

        /// <summary>
        /// Version 4 mixes readers. State periods, summaries and grouped periods use V4 readers
        /// that add geozone fields, while geofence summaries and charts reuse the V3 readers
        /// because their layouts did not change.
        /// </summary>
        private IStatistics ReadRsStatisticsV4(DeserializationStream stream)
        {
            var sensorsStatesHistory = stream.ReadNullableArray(ReadRsSensorStatePeriodV4);
            var sensorsSummary = stream.ReadNullableArray(ReadRsSensorSummaryV4);
            var geofenceSummary = stream.ReadNullableArray(ReadRsGeofenceSensorSummaryV3);
            var groupedSensorStates = stream.ReadNullableArray(ReadRsGroupedSensorStatePeriodV4);
            var chartSensorData = stream.ReadNullableArray(ReadRsChartSensorDataV3);

            return new RsStatistics
            {
                SensorStatePeriods = sensorsStatesHistory,
                SensorSummaries = sensorsSummary,
                GeofenceSensorSummaries = geofenceSummary,
                GroupedSensorStatePeriods = groupedSensorStates,
                ChartSensorDatas = chartSensorData,
            };
        }

        /// <summary>
        /// Extends the V3 summary layout with two geozone durations and a geozone activation count
        /// at the end.
        /// </summary>
        private RsSensorSummary ReadRsSensorSummaryV4(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var startStateDateTime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var startState = stream.ReadNullableBoolean();
            var startStateString = stream.ReadString();
            var startLocation = stream.ReadNullable(stream.ReadLocation);
            var startAddress = stream.ReadString();
            var endStateDateTime = stream.ReadNullable<DateTime>(stream.ReadDateTime);
            var endState = stream.ReadNullableBoolean();
            var endStateString = stream.ReadString();
            var endLocation = stream.ReadNullable(stream.ReadLocation);
            var endAddress = stream.ReadString();
            // The stream order is on duration, off duration, then the count. The initializer below
            // assigns Off before On, which has no effect because the values were already read in
            // stream order.
            var onDurationInGeozone = stream.ReadTimeSpan();
            var offDurationInGeozone = stream.ReadTimeSpan();
            var activationsCountWithGeozone = stream.ReadInt32();

            return new RsSensorSummary
            {
                SensorId = sensorId,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                StartStateDateTime = startStateDateTime,
                StartState = startState,
                StartStateString = startStateString,
                StartLocation = startLocation,
                StartAddress = startAddress,
                EndStateDateTime = endStateDateTime,
                EndState = endState,
                EndStateString = endStateString,
                EndLocation = endLocation,
                EndAddress = endAddress,
                OffDurationInGeozone = offDurationInGeozone,
                OnDurationInGeozone = onDurationInGeozone,
                ActivationsCountWithGeozone = activationsCountWithGeozone,
            };
        }

        /// <summary>
        /// The V3 period layout plus a nullable inside-geozones flag at the end.
        /// </summary>
        private RsSensorStatePeriod ReadRsSensorStatePeriodV4(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var stateDateTime = stream.ReadDateTimeRange();
            var address = stream.ReadString();
            var location = stream.ReadNullable(stream.ReadLocation);
            var stateString = stream.ReadString();
            var state = stream.ReadBoolean();
            var speedKmh = stream.ReadNullable(stream.ReadDouble);
            // The flag is a bool?, so each period's geozone result can be true, false or null.
            var isInsideOfGeozones = stream.ReadNullableBoolean();

            return new RsSensorStatePeriod
            {
                SensorId = sensorId,
                SensorName = sensorName,
                Period = stateDateTime,
                Address = address,
                Location = location,
                SensorStateString = stateString,
                SensorState = state,
                SpeedKmh = speedKmh,
                IsInsideOfGeozones = isInsideOfGeozones
            };
        }

        /// <summary>
        /// The V3 grouped layout with the same nullable geozone flag appended.
        /// </summary>
        private RsGroupedSensorStatePeriod ReadRsGroupedSensorStatePeriodV4(DeserializationStream stream)
        {
            var sensorId = stream.ReadUInt16();
            var sensorName = stream.ReadString();
            var period = stream.ReadDateTimeRange();
            var activationsCount = stream.ReadInt32();
            var onDuration = stream.ReadTimeSpan();
            var offDuration = stream.ReadTimeSpan();
            var location = stream.ReadNullable(stream.ReadLocation);
            var address = stream.ReadString();
            var sensorStateString = stream.ReadString();
            var isInsideOfGeozones = stream.ReadNullableBoolean();

            return new RsGroupedSensorStatePeriod
            {
                SensorId = sensorId,
                SensorName = sensorName,
                Period = period,
                ActivationsCount = activationsCount,
                OnDuration = onDuration,
                OffDuration = offDuration,
                Location = location,
                Address = address,
                SensorStateString = sensorStateString,
                IsInsideOfGeozones = isInsideOfGeozones
            };
        }
    }
}
