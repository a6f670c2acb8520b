/*
 * Serializes fueling/defueling statistics and settings into a SerializationStream in the exact
 * order FuelingDefuelingReader expects. The public entry points wrap private helpers in
 * WriteNullableClass. The IStatistics and IStatisticsSettings overloads downcast and forward to
 * the typed ones, which lets FuelingDefuelingSerializer hand out this single instance for both
 * roles.
 */
using Scout.Plugins.Core.Statistics;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Sfd
{
    internal class FuelingDefuelingWriter : ICustomWriter<FuelingDefuelingStatistics>,
        ICustomWriter<IStatistics>, ICustomWriter<FuelingDefuelingStatisticsSettings>,
        ICustomWriter<IStatisticsSettings>
    {
        public void Write(SerializationStream stream, FuelingDefuelingStatistics data)
        {
            stream.WriteNullableClass(data, WriteFuelingDefuelingStatistics);
        }

        /// <summary>
        /// An argument of any other IStatistics type becomes null after the as cast and is passed
        /// on as null.
        /// </summary>
        public void Write(SerializationStream stream, IStatistics data)
        {
            Write(stream, data as FuelingDefuelingStatistics);
        }

        public void Write(SerializationStream stream, FuelingDefuelingStatisticsSettings data)
        {
            stream.WriteNullableClass(data, WriteFuelingDefuelingStatisticsSettings);
        }

        public void Write(SerializationStream stream, IStatisticsSettings data)
        {
            Write(stream, data as FuelingDefuelingStatisticsSettings);
        }

        /// <summary>
        /// The field order here must equal that of ReadFuelingDefuelingStatisticsEvent. The event
        /// type is cast to byte, so only its low byte is stored.
        /// </summary>
        private static void WriteFuelingDefuelingStatisticsEvent(
            SerializationStream stream, FuelingDefuelingStatisticsEvent data)
        {
            stream.Write(data.Period);
            stream.Write(data.OriginalPeriod);

            stream.Write(data.Timestamp);
            stream.Write(data.AjustedTimestamp);

            stream.Write((byte)data.EventType);

            stream.Write(data.BeginFuelVolumeL);
            stream.Write(data.EndFuelVolumeL);

            stream.Write(data.OriginalBeginFuelVolumeL);
            stream.Write(data.OriginalEndFuelVolumeL);

            stream.WriteNullable(data.Location, stream.Write);
        }

        /// <summary>
        /// Writes thirteen nullable doubles in declaration order, then the events, then the raw and
        /// adjusted points. ReadFuelingDefuelingStatistics reads them back in the same sequence.
        /// </summary>
        private static void WriteFuelingDefuelingStatistics(SerializationStream stream, FuelingDefuelingStatistics data)
        {
            stream.WriteNullable(data.BeginFuelVolumeL, stream.Write);
            stream.WriteNullable(data.EndFuelVolumeL, stream.Write);

            stream.WriteNullable(data.MinFuelVolumeL, stream.Write);
            stream.WriteNullable(data.MaxFuelVolumeL, stream.Write);

            stream.WriteNullable(data.TotalFuelConsumptionL, stream.Write);

            stream.WriteNullable(data.TotalMovementFuelConsumptionL, stream.Write);

            stream.WriteNullable(data.TotalActiveWorkMovementFuelConsumptionL, stream.Write);
            stream.WriteNullable(data.TotalTralMovementFuelConsumptionL, stream.Write);

            stream.WriteNullable(data.TotalParkingFuelConsumptionL, stream.Write);

            stream.WriteNullable(data.TotalIdleParkingFuelConsumptionL, stream.Write);
            stream.WriteNullable(data.TotalActiveWorkParkingFuelConsumptionL, stream.Write);

            stream.WriteNullable(data.TotalBreakFuelConsumptionL, stream.Write);

            stream.WriteNullable(data.TotalNoDataFuelConsumptionL, stream.Write);

            // Events use the nullable-array call and points use the plain array call, paired with
            // ReadNullableArray and ReadArray in the reader.
            stream.WriteNullableArray(data.Events, WriteFuelingDefuelingStatisticsEvent);

            stream.WriteArray(data.RawFuelPointsL, WriteFuelPoint);
            stream.WriteArray(data.AdjustedFuelPointsL, WriteFuelPoint);
        }

        /// <summary>
        /// Writes the timestamp, then the volume; ReadFuelPoint reads them back in this order.
        /// </summary>
        private static void WriteFuelPoint(SerializationStream stream, FuelPoint point)
        {
            stream.Write(point.Timestamp);
            stream.Write(point.FuelVolumeL);
        }

        /// <summary>
        /// Only the optional sensor number is written.
        /// </summary>
        private static void WriteFuelingDefuelingStatisticsSettings(SerializationStream stream, FuelingDefuelingStatisticsSettings data)
        {
            stream.WriteNullable(data.FuelSensorNumber, stream.Write);
        }
    }
}
