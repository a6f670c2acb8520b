/*
 * Decodes a version-1 fuel estimation slice by reading four point series back to back in a fixed
 * order: mileage, motor idle, workload, additional consumer. Each series is an optional absolute
 * initial point plus a counted list whose layout depends on its length. Short lists hold each
 * point as an offset from the slice timestamp. Longer ones hold a bounds header, one absolute
 * point and then steps from point to point. No state is kept between calls.
 */
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation.Serialization.Standard
{
    public class TrackFuelEstimationSliceReader
    {
        /// <summary>
        /// Lists of this many points or more use the adaptive layout, so a count of 4 goes to
        /// ReadOrdinary and a count of 5 reads a bounds header first; the choice is made from the
        /// count alone.
        /// </summary>
        private const int AdaptiveReadMinPointsRequiered = 5;

        /// <summary>
        /// Only this exact version byte is accepted; any other value throws.
        /// </summary>
        private static readonly byte Version = 1;

        public TrackFuelEstimationSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
                return null;

            if (reader.ReadByte() != Version)
                throw new SerializationException("Version mismatch");

            TrackFuelEstimationSlicePoint? initialMileagePoint;
            TrackFuelEstimationSlicePoint[] mileagePoints;
            // These four calls must keep this order, as each series begins where the previous one
            // ended in the stream.
            ReadPoints(reader, sliceTimestamp, out initialMileagePoint, out mileagePoints);

            TrackFuelEstimationSlicePoint? initialMotorIdlePoint;
            TrackFuelEstimationSlicePoint[] motorIdlePoints;
            ReadPoints(reader, sliceTimestamp, out initialMotorIdlePoint, out motorIdlePoints);

            TrackFuelEstimationSlicePoint? initialWorkloadPoint;
            TrackFuelEstimationSlicePoint[] workloadPoints;
            ReadPoints(reader, sliceTimestamp, out initialWorkloadPoint, out workloadPoints);

            TrackFuelEstimationSlicePoint? initialAdditionalConsumerPoint;
            TrackFuelEstimationSlicePoint[] additionalConsumerPoints;
            ReadPoints(reader, sliceTimestamp, out initialAdditionalConsumerPoint, out additionalConsumerPoints);

            return new TrackFuelEstimationSlice(
                initialMileagePoint,
                mileagePoints,
                initialMotorIdlePoint,
                motorIdlePoints,
                initialWorkloadPoint,
                workloadPoints,
                initialAdditionalConsumerPoint,
                additionalConsumerPoints);
        }

        private static void ReadPoints(OlapReader reader, SliceTimestamp sliceTimestamp,
            out TrackFuelEstimationSlicePoint? initialPoint,
            out TrackFuelEstimationSlicePoint[] points)
        {
            // A leading boolean tells whether an initial point follows; when it does, the point is
            // stored whole, not relative to the slice timestamp.
            if (reader.ReadBoolean())
            {
                var timestampUtc = (reader.ReadDateTime());
                var totalFuelL = (reader.ReadDouble());
                var isOpenned = (reader.ReadBoolean());
                initialPoint = new TrackFuelEstimationSlicePoint(timestampUtc, totalFuelL, isOpenned);
            }
            else
                initialPoint = null;

            var pointsCount = reader.ReadCount();

            if (pointsCount >= AdaptiveReadMinPointsRequiered)
            {
                //Адаптивное чтение
                var boundsInfo = ReadBoundsInfo(reader);
                points = ReadAdaptive(reader, boundsInfo, pointsCount);
            }
            else
                //Обычное чтение
                points = ReadOrdinary(reader, sliceTimestamp, pointsCount);
        }

        /// <summary>
        /// Stream order: timestamp step minimum and maximum in milliseconds, fuel step minimum and
        /// maximum, then a nullable opened flag.
        /// </summary>
        private static TrackFuelEstimationSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            return new TrackFuelEstimationSliceBoundsInfo
            {
                TimestampMinChangeMs = reader.ReadInt64(),
                TimestampMaxChangeMs = reader.ReadInt64(),
                TotalFuelMinChangeL = reader.ReadDouble(),
                TotalFuelMaxChangeL = reader.ReadDouble(),
                IsOpened = reader.ReadNullableBoolean()
            };
        }

        private static TrackFuelEstimationSlicePoint[] ReadAdaptive(OlapReader reader,
            TrackFuelEstimationSliceBoundsInfo boundsInfo, int pointsCount)
        {
            var result = new TrackFuelEstimationSlicePoint[pointsCount];

            var isFirstPointRead = true;
            var lastTimestampMs = 0L;
            var lastFuel = 0.0;

            var timestampBoundsInfo = new CoreValidationIntegerValueBounds(
                boundsInfo.TimestampMinChangeMs,
                boundsInfo.TimestampMaxChangeMs);

            var fuelBoundsInfo = new CoreValidationRealValueBounds(
                boundsInfo.TotalFuelMinChangeL,
                boundsInfo.TotalFuelMaxChangeL);

            for (var i = 0; i < result.Length; i++)
            {
                TrackFuelEstimationSlicePoint point;

                if (isFirstPointRead)
                {
                    // Ticks are cut to whole milliseconds: 12,345,678 ticks give 1,234 ms and are
                    // rebuilt as 12,340,000 ticks.
                    lastTimestampMs = reader.ReadDateTime().Ticks/System.TimeSpan.TicksPerMillisecond;
                    lastFuel = reader.ReadDouble();
                    // A non-null header flag applies to every point and no per-point boolean is
                    // stored; only when it is null does each point carry its own.
                    var isOpenned = boundsInfo.IsOpened ?? reader.ReadBoolean();
                    point = new TrackFuelEstimationSlicePoint(
                        new System.DateTime(lastTimestampMs*System.TimeSpan.TicksPerMillisecond),
                        lastFuel,
                        isOpenned);
                    result[i] = point;
                    isFirstPointRead = false;
                }
                else
                {
                    // Steps are relative to the previous point, not the first: a previous time of
                    // 1,000 ms and a step of 250 give 1,250 ms, which becomes the base for the
                    // next step.
                    var currentTimestampMs = lastTimestampMs + reader.ReadInt64(timestampBoundsInfo);
                    var currentFuel = lastFuel + reader.ReadDouble(fuelBoundsInfo,
                        CoreValdiationSliceDataBounds.FuelPlacesCount);
                    var isOpenned = boundsInfo.IsOpened ?? reader.ReadBoolean();
                    point = new TrackFuelEstimationSlicePoint(
                        new System.DateTime(currentTimestampMs*System.TimeSpan.TicksPerMillisecond),
                        currentFuel,
                        isOpenned);
                    result[i] = point;
                    lastTimestampMs = currentTimestampMs;
                    lastFuel = currentFuel;
                }
            }

            return result;
        }

        /// <summary>
        /// Points in short lists are independent: each holds its time as an offset from the slice
        /// timestamp, its absolute fuel total and its own opened flag.
        /// </summary>
        private static TrackFuelEstimationSlicePoint[] ReadOrdinary(OlapReader reader,
            SliceTimestamp sliceTimestamp, int pointsCount)
        {
            var result = new TrackFuelEstimationSlicePoint[pointsCount];

            for (var i = 0; i < result.Length; i++)
            {
                var timestampUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
                var fuelL = reader.ReadDouble();
                var isOpenned = reader.ReadBoolean();

                var point = new TrackFuelEstimationSlicePoint(timestampUtc, fuelL, isOpenned);

                result[i] = point;
            }

            return result;
        }
    }
}
