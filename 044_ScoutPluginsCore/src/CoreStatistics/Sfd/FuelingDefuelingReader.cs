/*
 * Deserializes fueling/defueling statistics and their settings from a DeserializationStream,
 * mirroring FuelingDefuelingWriter field for field. Through the four explicit interface
 * implementations, one instance serves as a typed reader and as the IStatistics or
 * IStatisticsSettings reader that FuelingDefuelingSerializer hands out. Each entry point wraps a
 * private builder in ReadNullableClass, which pairs with the writer's WriteNullableClass. Reads
 * are strictly sequential, so any change to field order or encoding must be made the same way in
 * the writer.
 */
using System;

using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;
using Scout.Plugins.Core.CoreReports.Rfd;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Sfd
{
    internal class FuelingDefuelingReader : ICustomReader<FuelingDefuelingStatistics>,
        ICustomReader<IStatistics>, ICustomReader<FuelingDefuelingStatisticsSettings>,
        ICustomReader<IStatisticsSettings>
    {
        FuelingDefuelingStatistics ICustomReader<FuelingDefuelingStatistics>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadFuelingDefuelingStatistics);
        }

        /// <summary>
        /// Returns the concrete statistics as IStatistics, reading the same byte layout as the
        /// typed overload above.
        /// </summary>
        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadFuelingDefuelingStatistics);
        }

        FuelingDefuelingStatisticsSettings ICustomReader<FuelingDefuelingStatisticsSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadFuelingDefuelingStatisticsSettings);
        }

        /// <summary>
        /// Settings counterpart of the IStatistics reader, with the same layout as the typed
        /// settings overload.
        /// </summary>
        IStatisticsSettings ICustomReader<IStatisticsSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadFuelingDefuelingStatisticsSettings);
        }

        /// <summary>
        /// Reads one event in exactly the order WriteFuelingDefuelingStatisticsEvent writes it: two
        /// date ranges, two timestamps, a one-byte event type, four doubles and an optional
        /// location. Reading any field out of order shifts every field after it.
        /// </summary>
        private FuelingDefuelingStatisticsEvent ReadFuelingDefuelingStatisticsEvent(DeserializationStream stream)
        {
            var period = stream.ReadDateTimeRange();
            var originalPeriod = stream.ReadDateTimeRange();

            var timestamp = stream.ReadDateTime();
            var ajustedTimestamp = stream.ReadDateTime();

            // The writer stores the event type as a single byte, so it is cast back to the enum
            // here.
            var eventType = (RfdStatisticsFuelEventType)stream.ReadByte();

            var beginFuelVolumeL = stream.ReadDouble();
            var endFuelVolumeL = stream.ReadDouble();

            var originalBeginFuelVolumeL = stream.ReadDouble();
            var originalEndFuelVolumeL = stream.ReadDouble();

            // Location is optional, and ReadNullable here pairs with the writer's WriteNullable.
            var location = stream.ReadNullable(stream.ReadLocation);

            return new FuelingDefuelingStatisticsEvent
            {
                Period = period,
                OriginalPeriod = originalPeriod,

                Timestamp = timestamp,
                AjustedTimestamp = ajustedTimestamp,

                EventType = eventType,

                BeginFuelVolumeL = beginFuelVolumeL,
                EndFuelVolumeL = endFuelVolumeL,

                OriginalBeginFuelVolumeL = originalBeginFuelVolumeL,
                OriginalEndFuelVolumeL = originalEndFuelVolumeL,

                Location = location
            };
        }

        /// <summary>
        /// Reads the aggregate block written by WriteFuelingDefuelingStatistics. The order of the
        /// local reads defines the layout, not the order of the initializer below.
        /// </summary>
        private FuelingDefuelingStatistics ReadFuelingDefuelingStatistics(DeserializationStream stream)
        {
            // Each volume and consumption total is a nullable double, read in the declaration
            // order of the statistics class.
            var beginFuelVolumeL = stream.ReadNullable(stream.ReadDouble);
            var endFuelVolumeL = stream.ReadNullable(stream.ReadDouble);

            var minFuelVolumeL = stream.ReadNullable(stream.ReadDouble);
            var maxFuelVolumeL = stream.ReadNullable(stream.ReadDouble);

            var totalFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);

            var totalMovementFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);

            var totalActiveWorkMovementFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);
            var totalTralMovementFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);

            var totalParkingFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);

            var totalIdleParkingFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);
            var totalActiveWorkParkingFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);

            var totalBreakFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);

            var totalNoDataFuelConsumptionL = stream.ReadNullable(stream.ReadDouble);

            // Events use the nullable-array form, while the two point arrays use the plain array
            // form. Each must stay paired with the same form in the writer.
            var fuelingEvents = stream.ReadNullableArray(ReadFuelingDefuelingStatisticsEvent);

            var rawFuelPointsL = stream.ReadArray(ReadFuelPoint);
            var adjustedFuelPointsL = stream.ReadArray(ReadFuelPoint);

            return new FuelingDefuelingStatistics
            {
                BeginFuelVolumeL = beginFuelVolumeL,
                EndFuelVolumeL = endFuelVolumeL,

                MinFuelVolumeL = minFuelVolumeL,
                MaxFuelVolumeL = maxFuelVolumeL,

                TotalFuelConsumptionL = totalFuelConsumptionL,

                TotalMovementFuelConsumptionL = totalMovementFuelConsumptionL,
                TotalActiveWorkMovementFuelConsumptionL = totalActiveWorkMovementFuelConsumptionL,
                TotalTralMovementFuelConsumptionL = totalTralMovementFuelConsumptionL,

                TotalParkingFuelConsumptionL = totalParkingFuelConsumptionL,
                TotalIdleParkingFuelConsumptionL = totalIdleParkingFuelConsumptionL,
                TotalActiveWorkParkingFuelConsumptionL = totalActiveWorkParkingFuelConsumptionL,

                TotalBreakFuelConsumptionL = totalBreakFuelConsumptionL,
                TotalNoDataFuelConsumptionL = totalNoDataFuelConsumptionL,

                Events = fuelingEvents,

                RawFuelPointsL = rawFuelPointsL,
                AdjustedFuelPointsL = adjustedFuelPointsL
            };
        }

        /// <summary>
        /// A point is a timestamp followed by a volume in litres, matching WriteFuelPoint.
        /// </summary>
        private static FuelPoint ReadFuelPoint(DeserializationStream stream)
        {
            var timestamp = stream.ReadDateTime();
            var fuelVolumeL = stream.ReadDouble();

            return new FuelPoint(timestamp, fuelVolumeL);
        }

        /// <summary>
        /// The settings carry only an optional sensor number, stored as a 16-bit unsigned value.
        /// </summary>
        private static FuelingDefuelingStatisticsSettings ReadFuelingDefuelingStatisticsSettings(DeserializationStream stream)
        {
            var fuelSensorNumber = stream.ReadNullable(stream.ReadUInt16);

            return new FuelingDefuelingStatisticsSettings
            {
                FuelSensorNumber = fuelSensorNumber
            };
        }
    }
}
