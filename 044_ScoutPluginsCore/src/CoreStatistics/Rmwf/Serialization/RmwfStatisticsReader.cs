/*
 * Rebuilds report statistics and their settings from a binary DeserializationStream, with one
 * layout per format version. Each public Read hands the stream a callback that receives the
 * version byte and dispatches to a fixed-order reader for that version. These readers take values
 * one after another in exactly the sequence in which they were written, so reordering, adding or
 * dropping a single read shifts every field after it. Later versions extend earlier layouts:
 * settings version 2 adds sensor and function fields and version 3 adds a fill flag, while
 * statistics version 2 adds a second date range per period and a sensor block. Fields that an
 * older version lacks keep their defaults on the built objects.
 */
using System;

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreReports.Rmwf;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Rmwf.Serialization
{
    /// <summary>
    /// One class reads both statistics and settings, so a single instance can be handed out for
    /// both reader interfaces.
    /// </summary>
    internal class RmwfStatisticsReader : ICustomReader<IStatistics>, ICustomReader<IStatisticsSettings>
    {
        #region Implementation of ICustomReader<IStatistics>

        /// <summary>
        /// Implicit implementation, reached through an ICustomReader&lt;IStatistics&gt; reference;
        /// the versioned callback already returns IStatistics.
        /// </summary>
        public IStatistics Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<IStatistics>(ReadRmwfStatisticsWithVersion);
        }

        /// <summary>
        /// Explicit implementation is required because both implemented interfaces declare
        /// Read(DeserializationStream) with different return types; it can be called only through
        /// an ICustomReader&lt;IStatisticsSettings&gt; reference.
        /// </summary>
        IStatisticsSettings ICustomReader<IStatisticsSettings>.Read(DeserializationStream stream)
        {
            // Typed as RmwfStatisticsSettings so the callback yields the concrete class, which is
            // then returned as IStatisticsSettings.
            return stream.ReadNullableClassWithVersion<RmwfStatisticsSettings>(ReadRmwfStatisticsSettingsWithVersion);
        }

        #region RmwfStatisticsSettings

        private RmwfStatisticsSettings ReadRmwfStatisticsSettingsWithVersion(DeserializationStream stream, byte version)
        {
            // Dispatches on the version byte supplied by the stream helper; each case must match
            // the layout that was written under that number.
            switch (version)
            {
                case 1:
                    return ReadRmwfStatisticsSettingsV1(stream);
                case 2:
                    return ReadRmwfStatisticsSettingsV2(stream);
                case 3:
                    return ReadRmwfStatisticsSettingsV3(stream);
                default:
                    // Unlike the statistics dispatch below, an unknown settings version throws
                    // instead of yielding null.
                    throw new Exception("Unknown format version for RmwfStatisticsSettings");
            }
        }

        /// <summary>
        /// Чтение RmwfStatisticsSettings версии 1 из потока
        /// </summary>
        private RmwfStatisticsSettings ReadRmwfStatisticsSettingsV1(DeserializationStream stream)
        {
            // Version 1 holds only the two day-kind flags, weekdays first, then weekend.
            bool needAnalyzeWeekdays = stream.ReadBoolean();
            bool needAnalyzeWeekend = stream.ReadBoolean();

            // Sensor, function and display properties are absent from this version and keep their
            // defaults, for example false for both bool flags.
            return new RmwfStatisticsSettings(needAnalyzeWeekdays, needAnalyzeWeekend);
        }

        /// <summary>
        /// Чтение RmwfStatisticsSettings версии 2 из потока
        /// </summary>
        private RmwfStatisticsSettings ReadRmwfStatisticsSettingsV2(DeserializationStream stream)
        {
            bool needAnalyzeWeekdays = stream.ReadBoolean();
            bool needAnalyzeWeekend = stream.ReadBoolean();
            // SensorType is stored in two bytes and each function type in one byte; a C# enum cast
            // does not check that the number names a defined member, so any stored number passes
            // through unchanged.
            SensorType sensorType = (SensorType)stream.ReadUInt16();
            FunctionType functionTypeForMove = (FunctionType)stream.ReadByte();
            FunctionType functionTypeForStop = (FunctionType)stream.ReadByte();
            bool needShowLogicSensor = stream.ReadBoolean();

            // NeedFillMissingValues is not part of version 2 and stays false.
            return new RmwfStatisticsSettings(needAnalyzeWeekdays, needAnalyzeWeekend)
                       {
                           FunctionTypeForMove = functionTypeForMove, FunctionTypeForStop = functionTypeForStop, SensorType = sensorType,
                           NeedShowLogicSensor = needShowLogicSensor
                       };
        }

        /// <summary>
        /// Version 3 layout is version 2 followed by one more boolean.
        /// </summary>
        private RmwfStatisticsSettings ReadRmwfStatisticsSettingsV3(DeserializationStream stream)
        {
            bool needAnalyzeWeekdays = stream.ReadBoolean();
            bool needAnalyzeWeekend = stream.ReadBoolean();
            SensorType sensorType = (SensorType)stream.ReadUInt16();
            FunctionType functionTypeForMove = (FunctionType)stream.ReadByte();
            FunctionType functionTypeForStop = (FunctionType)stream.ReadByte();
            bool needShowLogicSensor = stream.ReadBoolean();
            // This read must stay last, since it is the only field added after version 2.
            bool needFillMissingValues = stream.ReadBoolean();

            return new RmwfStatisticsSettings(needAnalyzeWeekdays, needAnalyzeWeekend)
                       {
                           FunctionTypeForMove = functionTypeForMove,
                           FunctionTypeForStop = functionTypeForStop,
                           SensorType = sensorType,
                           NeedShowLogicSensor = needShowLogicSensor,
                           NeedFillMissingValues = needFillMissingValues
                       };
        }

        #endregion

        #region RmwfStatisticsReport

        /// <summary>
        /// Statistics version dispatch; each version uses its own matching period reader.
        /// </summary>
        private IStatistics ReadRmwfStatisticsWithVersion(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return ReadRmwfStatisticsV1(stream);
                case 2:
                    return ReadRmwfStatisticsV2(stream);
                default:
                    // An unknown statistics version yields null, so Read returns null for it
                    // instead of throwing.
                    return null;
            }
        }

        /// <summary>
        /// Version 1 layout: mileages, four required durations, engine durations, speeds, fuel
        /// consumption, the period collection, then fuel totals.
        /// </summary>
        private IStatistics ReadRmwfStatisticsV1(DeserializationStream stream)
        {
            // Mileages come in movement, break, total order, each as an optional double.
            double? movementMileageKm = stream.ReadNullable(stream.ReadDouble);
            double? breakMileageKm = stream.ReadNullable(stream.ReadDouble);
            double? totalMileageKm = stream.ReadNullable(stream.ReadDouble);

            // The four durations are read without a nullable wrapper, so each is always present in
            // this layout; the order is movement, parking, break, total.
            var movementDuration = stream.ReadTimeSpan();
            var parkingDuration = stream.ReadTimeSpan();
            var breakDuration = stream.ReadTimeSpan();
            var totalDuration = stream.ReadTimeSpan();

            // Engine durations are optional and follow in on, idle, active work order.
            TimeSpan? engineOnDuration = stream.ReadNullable(stream.ReadTimeSpan);

            TimeSpan? engineIdleDuration = stream.ReadNullable(stream.ReadTimeSpan);

            TimeSpan? engineActiveWorkDuration = stream.ReadNullable(stream.ReadTimeSpan);

            // Speeds are read minimum, maximum, then average.
            double? minimumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
            double? maximumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
            double? averageSpeedKmh = stream.ReadNullable(stream.ReadDouble);

            double? fuelConsumptionEstimateL = stream.ReadNullable(stream.ReadDouble);

            double? averageFuelConsumptionLp100Km = stream.ReadNullable(stream.ReadDouble);
            double? averageFuelConsumptionLph = stream.ReadNullable(stream.ReadDouble);

            // The periods sit mid-layout, between the consumption averages and the fuel totals, so
            // they must be read before any fuel count or volume.
            var periods = stream.ReadNullableCollection(ReadRmwfStatisticsPeriodV1);

            double? fuelingsAndDefuelingsCount = stream.ReadNullable(stream.ReadDouble);
            double? fuelingsVolume = stream.ReadNullable(stream.ReadDouble);
            // Counts use 32-bit integers while volumes use doubles; swapping the readers would
            // misalign everything after this point.
            int? defuelingsCount = stream.ReadNullable(stream.ReadInt32);
            double? defuelingsVolume = stream.ReadNullable(stream.ReadDouble);
            double? defuelingsAndSpentVolume = stream.ReadNullable(stream.ReadDouble);

            // The fuelings count follows the defueling block instead of sitting next to the
            // fuelings volume read above.
            int? fuelingsCount = stream.ReadNullable(stream.ReadInt32);
            double? initialVolume = stream.ReadNullable(stream.ReadDouble);
            double? finalVolume = stream.ReadNullable(stream.ReadDouble);
            double? fuelSpent = stream.ReadNullable(stream.ReadDouble);
            double? minVolume = stream.ReadNullable(stream.ReadDouble);
            double? maxVolume = stream.ReadNullable(stream.ReadDouble);

            // Sensor properties are not in version 1 and stay null, SensorValues included.
            return new RmwfStatistics
                       {
                           AverageFuelConsumptionLp100Km = averageFuelConsumptionLp100Km, AverageFuelConsumptionLph = averageFuelConsumptionLph,
                           AverageSpeedKmh = averageSpeedKmh, BreakDuration = breakDuration, BreakMileageKm = breakMileageKm, DefuelingsCount = defuelingsCount,
                           DefuelingsVolume = defuelingsVolume, DefuelingsAndSpentVolume = defuelingsAndSpentVolume, EngineActiveWorkDuration = engineActiveWorkDuration,
                           EngineIdleDuration = engineIdleDuration, EngineOnDuration = engineOnDuration, FinalVolume = finalVolume, FuelingsCount = fuelingsCount,
                           FuelingsVolume = fuelingsVolume, FuelConsumptionEstimateL = fuelConsumptionEstimateL, FuelSpent = fuelSpent, InitialVolume = initialVolume,
                           MaxVolume = maxVolume, MinVolume = minVolume, MaximumSpeedKmh = maximumSpeedKmh, MinimumSpeedKmh = minimumSpeedKmh, MovementDuration = movementDuration,
                           MovementMileageKm = movementMileageKm, ParkingDuration = parkingDuration, Periods = periods, TotalDuration = totalDuration, TotalMileageKm = totalMileageKm
                       };
        }

        /// <summary>
        /// Reads one version 1 period: type byte, date range, motion measures, engine durations,
        /// place, then fuel levels.
        /// </summary>
        private RmwfStatisticsPeriod ReadRmwfStatisticsPeriodV1(DeserializationStream stream)
        {
            // The period type is stored as one byte and cast without a range check.
            var rmwfPeriodType = (RmwfPeriodType)stream.ReadByte();
            var period = stream.ReadDateTimeRange();

            var mileageKm = stream.ReadNullable(stream.ReadDouble);
            var minimumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
            var maximumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
            var averageSpeedKmh = stream.ReadNullable(stream.ReadDouble);

            var engineIdleDuration = stream.ReadNullable(stream.ReadTimeSpan);
            var engineActiveWorkDuration = stream.ReadNullable(stream.ReadTimeSpan);
            
            // Location is optional, the address a plain string and the geofences an optional
            // collection of strings, read in that order.
            var location = stream.ReadNullable(stream.ReadLocation);
            var address = stream.ReadString();
            var geofences = stream.ReadNullableCollection(stream.ReadString);
            
            double? finalFuelLevelL = stream.ReadNullable(stream.ReadDouble);
            double? initialFuelLevelL = stream.ReadNullable(stream.ReadDouble);
            double? fuelChangeL = stream.ReadNullable(stream.ReadDouble);

            // The parameterless constructor is used, so PeriodBeforeSeparation is not copied from
            // Period and keeps its default.
            return new RmwfStatisticsPeriod
                       {
                           Address = address, AverageSpeedKmh = averageSpeedKmh, EngineActiveWorkDuration = engineActiveWorkDuration,
                           EngineIdleDuration = engineIdleDuration, FinalFuelLevelL = finalFuelLevelL, FuelChangeL = fuelChangeL, Geofences = geofences,
                           InitialFuelLevelL = initialFuelLevelL, MaximumSpeedKmh = maximumSpeedKmh, MinimumSpeedKmh = minimumSpeedKmh, MileageKm = mileageKm,
                           Location = location, Period = period, PeriodType = rmwfPeriodType
                       };
        }

        /// <summary>
        /// Version 2 layout matches version 1 up to maxVolume, except that periods use the version
        /// 2 reader; the sensor block is appended after that.
        /// </summary>
        private IStatistics ReadRmwfStatisticsV2(DeserializationStream stream)
        {
            double? movementMileageKm = stream.ReadNullable(stream.ReadDouble);
            double? breakMileageKm = stream.ReadNullable(stream.ReadDouble);
            double? totalMileageKm = stream.ReadNullable(stream.ReadDouble);

            var movementDuration = stream.ReadTimeSpan();
            var parkingDuration = stream.ReadTimeSpan();
            var breakDuration = stream.ReadTimeSpan();
            var totalDuration = stream.ReadTimeSpan();

            TimeSpan? engineOnDuration = stream.ReadNullable(stream.ReadTimeSpan);

            TimeSpan? engineIdleDuration = stream.ReadNullable(stream.ReadTimeSpan);

            TimeSpan? engineActiveWorkDuration = stream.ReadNullable(stream.ReadTimeSpan);

            double? minimumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
            double? maximumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
            double? averageSpeedKmh = stream.ReadNullable(stream.ReadDouble);

            double? fuelConsumptionEstimateL = stream.ReadNullable(stream.ReadDouble);

            double? averageFuelConsumptionLp100Km = stream.ReadNullable(stream.ReadDouble);
            double? averageFuelConsumptionLph = stream.ReadNullable(stream.ReadDouble);

            // Version 2 periods carry an extra date range each, so the version 1 period reader
            // cannot be used here.
            var periods = stream.ReadNullableCollection(ReadRmwfStatisticsPeriodV2);

            double? fuelingsAndDefuelingsCount = stream.ReadNullable(stream.ReadDouble);
            double? fuelingsVolume = stream.ReadNullable(stream.ReadDouble);
            int? defuelingsCount = stream.ReadNullable(stream.ReadInt32);
            double? defuelingsVolume = stream.ReadNullable(stream.ReadDouble);
            double? defuelingsAndSpentVolume = stream.ReadNullable(stream.ReadDouble);

            int? fuelingsCount = stream.ReadNullable(stream.ReadInt32);
            double? initialVolume = stream.ReadNullable(stream.ReadDouble);
            double? finalVolume = stream.ReadNullable(stream.ReadDouble);
            double? fuelSpent = stream.ReadNullable(stream.ReadDouble);
            double? minVolume = stream.ReadNullable(stream.ReadDouble);
            double? maxVolume = stream.ReadNullable(stream.ReadDouble);
            
            // Sensor summaries come in start, end, average, median, maximum, minimum order;
            // maximum precedes minimum in the stream.
            double? sensorStartValue = stream.ReadNullable(stream.ReadDouble);
            double? sensorEndValue = stream.ReadNullable(stream.ReadDouble);
            double? sensorAvgValue = stream.ReadNullable(stream.ReadDouble);
            double? sensorMedianValue = stream.ReadNullable(stream.ReadDouble);
            double? sensorMaxValue = stream.ReadNullable(stream.ReadDouble);
            double? sensorMinValue = stream.ReadNullable(stream.ReadDouble);
            // The readings form an array of points, each decoded by ReadRmwfSensorValuePointV2.
            var sensorValues = stream.ReadArray(ReadRmwfSensorValuePointV2);

            return new RmwfStatistics
                       {
                           AverageFuelConsumptionLp100Km = averageFuelConsumptionLp100Km, AverageFuelConsumptionLph = averageFuelConsumptionLph,
                           AverageSpeedKmh = averageSpeedKmh, BreakDuration = breakDuration, BreakMileageKm = breakMileageKm, DefuelingsCount = defuelingsCount,
                           DefuelingsVolume = defuelingsVolume, DefuelingsAndSpentVolume = defuelingsAndSpentVolume, EngineActiveWorkDuration = engineActiveWorkDuration,
                           EngineIdleDuration = engineIdleDuration, EngineOnDuration = engineOnDuration, FinalVolume = finalVolume, FuelingsCount = fuelingsCount,
                           FuelingsVolume = fuelingsVolume, FuelConsumptionEstimateL = fuelConsumptionEstimateL, FuelSpent = fuelSpent, InitialVolume = initialVolume,
                           MaxVolume = maxVolume, MinVolume = minVolume, MaximumSpeedKmh = maximumSpeedKmh, MinimumSpeedKmh = minimumSpeedKmh, MovementDuration = movementDuration,
                           MovementMileageKm = movementMileageKm, ParkingDuration = parkingDuration, Periods = periods, TotalDuration = totalDuration, TotalMileageKm = totalMileageKm,
                           SensorStartValue = sensorStartValue, SensorEndValue = sensorEndValue, SensorAvgValue = sensorAvgValue, SensorMedianValue = sensorMedianValue, 
                           SensorMaxValue = sensorMaxValue, SensorMinValue = sensorMinValue, SensorValues = sensorValues
                       };
        }

        /// <summary>
        /// Version 2 period layout equals version 1 except that a second date range follows the
        /// period's own range.
        /// </summary>
        private RmwfStatisticsPeriod ReadRmwfStatisticsPeriodV2(DeserializationStream stream)
        {
            var rmwfPeriodType = (RmwfPeriodType)stream.ReadByte();
            var period = stream.ReadDateTimeRange();
            // PeriodBeforeSeparation takes this stored value rather than a copy of Period, which
            // is what the two-argument constructor would set.
            var periodBeforeSeparation = stream.ReadDateTimeRange();

            var mileageKm = stream.ReadNullable(stream.ReadDouble);
            var minimumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
            var maximumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
            var averageSpeedKmh = stream.ReadNullable(stream.ReadDouble);

            var engineIdleDuration = stream.ReadNullable(stream.ReadTimeSpan);
            var engineActiveWorkDuration = stream.ReadNullable(stream.ReadTimeSpan);
            
            var location = stream.ReadNullable(stream.ReadLocation);
            var address = stream.ReadString();
            var geofences = stream.ReadNullableCollection(stream.ReadString);
            
            double? finalFuelLevelL = stream.ReadNullable(stream.ReadDouble);
            double? initialFuelLevelL = stream.ReadNullable(stream.ReadDouble);
            double? fuelChangeL = stream.ReadNullable(stream.ReadDouble);

            return new RmwfStatisticsPeriod
            {
                Address = address,
                AverageSpeedKmh = averageSpeedKmh,
                EngineActiveWorkDuration = engineActiveWorkDuration,
                EngineIdleDuration = engineIdleDuration,
                FinalFuelLevelL = finalFuelLevelL,
                FuelChangeL = fuelChangeL,
                Geofences = geofences,
                InitialFuelLevelL = initialFuelLevelL,
                MaximumSpeedKmh = maximumSpeedKmh,
                MinimumSpeedKmh = minimumSpeedKmh,
                MileageKm = mileageKm,
                Location = location,
                Period = period,
                PeriodType = rmwfPeriodType,
                PeriodBeforeSeparation = periodBeforeSeparation
            };
        }
        
        /// <summary>
        /// Each reading is a timestamp, a double value and a validity flag, in that order, passed
        /// to the SensorValuePoint constructor.
        /// </summary>
        private SensorValuePoint ReadRmwfSensorValuePointV2(DeserializationStream stream)
        {
            var dateTime = stream.ReadDateTime();
            var value = stream.ReadDouble();
            // The value is read whatever the flag says, so every point keeps the same three-field
            // width in the stream.
            var isValueValid = stream.ReadBoolean();

            return new SensorValuePoint(dateTime, value, isValueValid);
        }

        #endregion

        #endregion
    }
}
