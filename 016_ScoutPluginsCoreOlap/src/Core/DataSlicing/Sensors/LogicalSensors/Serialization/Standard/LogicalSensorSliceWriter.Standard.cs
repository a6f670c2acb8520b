/*
 * Encodes logical sensor slices in version 1 of the standard format. Each item writes its header
 * and optional initial point, then its point count. An item with five or more points has its
 * bounds computed and written, followed by compact adaptive points. Adaptive points give the first
 * timestamp in full and every later one as a millisecond gap, and integer values are written
 * against the item's own min and max. Smaller items fall back to offsets from the slice timestamp.
 * The chosen layout depends only on the point count written just before it.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization.Standard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Scout.Plugins.Core.Olap.Core.DataValidation;
    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

    internal class LogicalSensorSliceWriter
    {
        /// <summary>
        /// At four points the ordinary layout is used, and from five points on the adaptive one;
        /// the comparison is greater than or equal.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        private static readonly byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, LogicalSensorSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);

            if (slice == null || slice.Items == null)
            {
                writer.WriteCount(0);
                return;
            }

            writer.WriteCount(slice.Items.Count);

            foreach (var item in slice.Items)
            {
                writer.WriteUInt16(item.SensorNumber);
                writer.WriteByte((byte)item.ValueType);
                writer.WriteBoolean(item.InitialPoint.HasValue);

                if (item.InitialPoint.HasValue)
                {
                    writer.WriteDateTime(item.InitialPoint.Value.TimestampUtc);
                    writer.WriteValueType(item.InitialPoint.Value.Value, item.ValueType);
                }

                // The point count goes out before the layout branch, so a reader can tell from the
                // count alone whether a bounds header follows.
                writer.WriteCount(item.Points.Count);

                if (item.Points.Count >= AdaptiveWriteMinPointsRequiered)
                {
                    // Bounds are computed over the same points, in the same enumeration order,
                    // that WriteAdaptive then writes, so every gap and integer value lies within
                    // them.
                    var boundsInfo = CreateBoundsInfo(item.ValueType, item.Points);
                    WriteBoundsInfo(writer, item.ValueType, boundsInfo);
                    WriteAdaptive(writer, item.ValueType, boundsInfo, item.Points);
                }
                else
                {
                    WriteOrdinary(writer, item.ValueType, sliceTimestamp, item.Points);
                }
            }
        }

        /// <summary>
        /// Scans the points once to find the smallest and largest gap between neighbouring
        /// timestamps, plus the integer or real value range depending on the value type. Values of
        /// other types leave their bounds at zero.
        /// </summary>
        private static LogicalSensorSliceBoundsInfo CreateBoundsInfo(Scout.Infrastructure.Serialization.ClrType valueType, IReadOnlyCollection<LogicalSensorSlicePoint> points)
        {
            long? timestampMinChange = null;
            long? timestampMaxChange = null;

            long? integerValueMin = null;
            long? integerValueMax = null;

            double? realValueMin = null;
            double? realValueMax = null;

            long? previousTimestamp = null;

            // At most one of these flags holds for a given type, since the two type lists share no
            // member.
            var valueIsInteger = IsInteger(valueType);
            var valueIsReal = IsReal(valueType);

            foreach (var point in points)
            {
                // Timestamp:

                if (previousTimestamp == null)
                {
                    // The first point only seeds the previous timestamp; it contributes no gap.
                    previousTimestamp = point.TimestampUtc.Ticks;
                }
                else
                {
                    // Both timestamps are truncated to whole milliseconds before subtracting, then
                    // scaled back to ticks. For example, ticks 10,005,000 (1000.5 ms) and
                    // 10,019,999 (1001.9999 ms) give (1001 − 1000) × 10,000 = 10,000 ticks, which
                    // is 1 ms. This matches the truncated gaps that WriteAdaptive writes.
                    var timestampChange = (point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - previousTimestamp.Value / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond;

                    // Gaps follow enumeration order, so out-of-order points produce negative gaps,
                    // and the minimum captures them.
                    if (timestampMinChange == null || timestampMinChange > timestampChange)
                    {
                        timestampMinChange = timestampChange;
                    }

                    if (timestampMaxChange == null || timestampMaxChange < timestampChange)
                    {
                        timestampMaxChange = timestampChange;
                    }

                    previousTimestamp = point.TimestampUtc.Ticks;
                }

                // Value:

                if (valueIsInteger)
                {
                    // Convert.ToInt64 widens every listed integer type, UInt32 included, into a
                    // long without loss.
                    long integerValue = Convert.ToInt64(point.Value);

                    if (integerValueMin == null || integerValueMin > integerValue)
                    {
                        integerValueMin = integerValue;
                    }

                    if (integerValueMax == null || integerValueMax < integerValue)
                    {
                        integerValueMax = integerValue;
                    }
                }

                if (valueIsReal)
                {
                    double realValue = Convert.ToDouble(point.Value);

                    if (realValueMin == null || realValueMin > realValue)
                    {
                        realValueMin = realValue;
                    }

                    if (realValueMax == null || realValueMax < realValue)
                    {
                        realValueMax = realValue;
                    }
                }
            }

            // Bounds that were never set fall back to 0. The two gap bounds were already whole
            // milliseconds in ticks, so dividing by TicksPerMillisecond is exact.
            return new LogicalSensorSliceBoundsInfo
            {
                // NOTE (System.DateTime.Ticks) - The value represents the number 
                // of 100-nanosecond intervals that have elapsed since 12:00:00 midnight, 
                // January 1, 0001, and does not include the number of ticks that are 
                // attributable to leap seconds (see TimeSpan) [$262].

                TimestampMinChangeMs = (timestampMinChange == null ? 0 : timestampMinChange.Value / TimeSpan.TicksPerMillisecond),
                TimestampMaxChangeMs = (timestampMaxChange == null ? 0 : timestampMaxChange.Value / TimeSpan.TicksPerMillisecond),
                IntegerValueMin = (integerValueMin == null ? 0 : integerValueMin.Value),
                IntegerValueMax = (integerValueMax == null ? 0 : integerValueMax.Value),
                RealValueMin = (realValueMin == null ? 0 : realValueMin.Value),
                RealValueMax = (realValueMax == null ? 0 : realValueMax.Value)
            };
        }

        /// <summary>
        /// Writes the gap bounds, then the value bounds, and only those that match the value type:
        /// two Int64 values, then two integers or two doubles.
        /// </summary>
        private static void WriteBoundsInfo(OlapWriter writer, Scout.Infrastructure.Serialization.ClrType valueType, LogicalSensorSliceBoundsInfo boundsInfo)
        {
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);

            if (IsInteger(valueType))
            {
                // The integer bounds are written with the item's own value type rather than as
                // Int64.
                writer.WriteValueType(boundsInfo.IntegerValueMin, valueType);
                writer.WriteValueType(boundsInfo.IntegerValueMax, valueType);
            }

            if (IsReal(valueType))
            {
                // The stored real bounds use the fixed int range and three decimal places, the
                // same settings WriteAdaptive uses for each real value.
                writer.WriteDouble(
                    boundsInfo.RealValueMin,
                    new CoreValidationRealValueBounds(int.MinValue, int.MaxValue),
                    DecimalPlaces.Three);

                writer.WriteDouble(
                    boundsInfo.RealValueMax,
                    new CoreValidationRealValueBounds(int.MinValue, int.MaxValue),
                    DecimalPlaces.Three);
            }
        }

        /// <summary>
        /// Writes the first point with its full DateTime and every later point as a millisecond gap
        /// from the one before, each followed by its value in the encoding chosen by the value
        /// type.
        /// </summary>
        private static void WriteAdaptive(OlapWriter writer, Scout.Infrastructure.Serialization.ClrType valueType, LogicalSensorSliceBoundsInfo boundsInfo, IReadOnlyCollection<LogicalSensorSlicePoint> points)
        {
            bool isInitialPoint = true;
            // Holds the previous point's timestamp in whole milliseconds, not ticks, so each gap
            // is a plain difference of truncated milliseconds.
            long previousTimestamp = 0;

            // Gap bounds come from differences of timestamps truncated to milliseconds, the same
            // gaps that are written here.
            var timestampValidationBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);

            var valueIsInteger = IsInteger(valueType);
            var valueIsReal = IsReal(valueType);

            // Only the bounds for the item's kind of value are built; the other is left at its
            // default and never used.
            var integerValueValidationBounds = (valueIsInteger ?
                new CoreValidationIntegerValueBounds(boundsInfo.IntegerValueMin, boundsInfo.IntegerValueMax) : default(CoreValidationIntegerValueBounds));

            var realValueValidationBounds = (valueIsReal ?
                new CoreValidationRealValueBounds(int.MinValue, int.MaxValue) : default(CoreValidationRealValueBounds));

            foreach (var point in points)
            {
                if (isInitialPoint)
                {
                    // The first timestamp keeps full tick precision in the stream, while its
                    // truncated millisecond value becomes the base for the next gap.
                    writer.WriteDateTime(point.TimestampUtc);
                    previousTimestamp = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;

                    if (valueIsInteger)
                    {
                        writer.WriteInt64(Convert.ToInt64(point.Value), integerValueValidationBounds);
                    }

                    if (valueIsReal)
                    {
                        writer.WriteDouble(Convert.ToDouble(point.Value), realValueValidationBounds, DecimalPlaces.Three);
                    }

                    // String and BinaryData values are both written as strings, after casting
                    // through ScoutString.
                    if (valueType == Scout.Infrastructure.Serialization.ClrType.String || valueType == Scout.Infrastructure.Serialization.ClrType.BinaryData)
                    {
                        writer.WriteString((string)(Scout.Infrastructure.Serialization.ScoutString)point.Value);
                    }

                    if (valueType == Scout.Infrastructure.Serialization.ClrType.Boolean)
                    {
                        writer.WriteBoolean(Convert.ToBoolean(point.Value));
                    }

                    isInitialPoint = false;
                }
                else
                {
                    // The gap is checked against the min and max gap from the header. For example,
                    // a previous point at 1,000 ms and a current one at 1,250 ms write 250.
                    writer.WriteInt64(point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - previousTimestamp, timestampValidationBounds);

                    if (valueIsInteger)
                    {
                        writer.WriteInt64(Convert.ToInt64(point.Value), integerValueValidationBounds);
                    }

                    if (valueIsReal)
                    {
                        writer.WriteDouble(Convert.ToDouble(point.Value), realValueValidationBounds, DecimalPlaces.Three);
                    }

                    if (valueType == Scout.Infrastructure.Serialization.ClrType.String || valueType == Scout.Infrastructure.Serialization.ClrType.BinaryData)
                    {
                        writer.WriteString((string)(Scout.Infrastructure.Serialization.ScoutString)point.Value);
                    }

                    if (valueType == Scout.Infrastructure.Serialization.ClrType.Boolean)
                    {
                        writer.WriteBoolean(Convert.ToBoolean(point.Value));
                    }

                    // The base advances to this point, so each gap is relative to the point just
                    // before it, not to the first point.
                    previousTimestamp = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                }
            }
        }

        /// <summary>
        /// The small-item layout matches the obsolete format's points: an offset from the slice
        /// timestamp, then the value written with the item's value type.
        /// </summary>
        private static void WriteOrdinary(OlapWriter writer, Scout.Infrastructure.Serialization.ClrType valueType, SliceTimestamp sliceTimestamp, IReadOnlyCollection<LogicalSensorSlicePoint> points)
        {
            foreach (var point in points)
            {
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                writer.WriteValueType(point.Value, valueType);
            }
        }

        /// <summary>
        /// Six types count as integers and share the integer bounds path.
        /// </summary>
        private static bool IsInteger(Scout.Infrastructure.Serialization.ClrType valueType)
        {
            return (
                valueType == Scout.Infrastructure.Serialization.ClrType.Int8 ||
                valueType == Scout.Infrastructure.Serialization.ClrType.Int16 ||
                valueType == Scout.Infrastructure.Serialization.ClrType.UInt16 ||
                valueType == Scout.Infrastructure.Serialization.ClrType.Int32 ||
                valueType == Scout.Infrastructure.Serialization.ClrType.UInt32 ||
                valueType == Scout.Infrastructure.Serialization.ClrType.Int64);
        }

        /// <summary>
        /// Single and Double are the only real types and are written as doubles with three decimal
        /// places.
        /// </summary>
        private static bool IsReal(Scout.Infrastructure.Serialization.ClrType valueType)
        {
            return (
                valueType == Scout.Infrastructure.Serialization.ClrType.Single ||
                valueType == Scout.Infrastructure.Serialization.ClrType.Double);
        }
    }
}
