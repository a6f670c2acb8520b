/*
 * Writes a device sensor slice in one of two layouts chosen by item count. Below five items, each
 * timestamp is written as a full DateTime. From five items on, the writer first scans all items
 * for the minimum and maximum initial and final timestamps in milliseconds. It writes those four
 * bounds, then writes each timestamp as an Int64 millisecond value along with the bounds for its
 * side. Both layouts start with the version byte and the item count and use the same per-item
 * field order. No marker records which layout was used, so a reader has to repeat the count
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors.Serialization.Standard
{
    #region class DeviceSensorSliceWriter

    internal class DeviceSensorSliceWriter
    {
        #region Private members

        /// <summary>
        /// Item count from which the adaptive layout is used: 4 items go through WriteOrdinary,
        /// while 5 or more go through the bounds header and WriteAdaptive.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;
        private static readonly Byte Version = 1;

        #endregion
        #region Public members

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, DeviceSensorSlice slice)
        {
            // Here a null slice writes nothing at all, not even the version byte, unlike a slice
            // whose Items is null.
            if (writer == null || slice == null)
                return;

            writer.WriteByte(Version);
            if (slice.Items == null)
            {
                writer.WriteCount(0);
                return;
            }

            writer.WriteCount(slice.Items.Count);
            // The count is already in the stream at this point, so a reader can compare it with
            // the same threshold before deciding how to read what follows.
            if (slice.Items.Count >= AdaptiveWriteMinPointsRequiered)
            {
                var boundsInfo = CreateBoundsInfo(slice.Items);

                WriteBoundsInfo(writer, boundsInfo);
                WriteAdaptive(writer, boundsInfo, slice.Items);
            }
            else
            {
                WriteOrdinary(writer, slice.Items);
            }
        }

        #endregion
        #region Private helpers

        /// <summary>
        /// Tracks minimum and maximum in ticks and converts only at the end, dividing by 10,000
        /// ticks per millisecond with truncation; for example, 637,000,000,012,345 ticks becomes
        /// 63,700,000,001 ms. WriteAdaptive applies the same division to each timestamp, and the
        /// division keeps order, so every written millisecond value lies within its side's bounds.
        /// </summary>
        private static DeviceSensorSliceBoundsInfo CreateBoundsInfo(IReadOnlyList< DeviceSensorSliceItem > items)
        {
            Int64? initialPointMin     = null, initialPointMax      = null;
            Int64? finalPointMin       = null, finalPointMax        = null;

            foreach (var item in items)
            {
                if (item.InitialPoint.HasValue)
                {
                    var point = item.InitialPoint.Value;
                    if (!initialPointMin.HasValue ||
                         initialPointMin.Value > point.TimestampUtc.Ticks)
                    {
                        initialPointMin = point.TimestampUtc.Ticks;
                    }
                    if (!initialPointMax.HasValue ||
                         initialPointMax.Value < point.TimestampUtc.Ticks)
                    {
                        initialPointMax = point.TimestampUtc.Ticks;
                    }
                }

                if (item.FinalPoint.HasValue)
                {
                    var point = item.FinalPoint.Value;
                    if (!finalPointMin.HasValue ||
                         finalPointMin.Value > point.TimestampUtc.Ticks)
                    {
                        finalPointMin = point.TimestampUtc.Ticks;
                    }
                    if (!finalPointMax.HasValue || 
                         finalPointMax.Value < point.TimestampUtc.Ticks)
                    {
                        finalPointMax = point.TimestampUtc.Ticks;
                    }
                }
            }

            // A side with no points gets 0 for both bounds; for example, if no item has a final
            // point, both final bounds are 0 and no final timestamp is ever written against them.
            return new DeviceSensorSliceBoundsInfo
            {
                InitialTimestampMinMs = (initialPointMin.HasValue) ? initialPointMin.Value / TimeSpan.TicksPerMillisecond : 0,
                InitialTimestampMaxMs = (initialPointMax.HasValue) ? initialPointMax.Value / TimeSpan.TicksPerMillisecond : 0,
                FinalTimestampMinMs   = (finalPointMin  .HasValue) ? finalPointMin  .Value / TimeSpan.TicksPerMillisecond : 0,
                FinalTimestampMaxMs   = (finalPointMax  .HasValue) ? finalPointMax  .Value / TimeSpan.TicksPerMillisecond : 0,
            };
        }

        /// <summary>
        /// These four values sit between the count and the first item, and appear only in the
        /// adaptive layout.
        /// </summary>
        private static void WriteBoundsInfo(OlapWriter writer, DeviceSensorSliceBoundsInfo boundsInfo)
        {
            writer.WriteInt64(boundsInfo.InitialTimestampMinMs);
            writer.WriteInt64(boundsInfo.InitialTimestampMaxMs);
            writer.WriteInt64(boundsInfo.FinalTimestampMinMs);
            writer.WriteInt64(boundsInfo.FinalTimestampMaxMs);
        }

        private static void WriteAdaptive(OlapWriter writer, DeviceSensorSliceBoundsInfo boundsInfo, IReadOnlyCollection<DeviceSensorSliceItem> items)
        {
            // The same pairs that WriteBoundsInfo just wrote are passed with each timestamp, so
            // every timestamp is written against the range already in the header.
            var initialPointTimestampMsBounds = new CoreValidationIntegerValueBounds(boundsInfo.InitialTimestampMinMs, boundsInfo.InitialTimestampMaxMs);
            var finalPointTimestampMsBounds   = new CoreValidationIntegerValueBounds(boundsInfo.FinalTimestampMinMs, boundsInfo.FinalTimestampMaxMs);

            foreach (var item in items)
            {
                writer.WriteUInt16(item.SensorIdentity.SensorPort);
                writer.WriteUInt16((UInt16)item.SensorIdentity.DataSourceType);

                writer.WriteBoolean(item.InitialPoint.HasValue);
                if (item.InitialPoint.HasValue)
                {
                    var point = item.InitialPoint.Value;

                    // Sub-millisecond ticks are dropped here, while WriteOrdinary keeps the full
                    // DateTime.
                    writer.WriteInt64(point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond, initialPointTimestampMsBounds);
                    writer.WriteByte((Byte)point.ValueType);
                    writer.WriteValueType(point.Value, point.ValueType);
                }

                writer.WriteBoolean(item.FinalPoint.HasValue);
                if (item.FinalPoint.HasValue)
                {
                    var point = item.FinalPoint.Value;

                    writer.WriteInt64(point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond, finalPointTimestampMsBounds);
                    writer.WriteByte((Byte)point.ValueType);
                    writer.WriteValueType(point.Value, point.ValueType);
                }
            }
        }

        /// <summary>
        /// Same item layout as the DeviceSensorSliceWriter in the Obsolete namespace, with full
        /// DateTime timestamps and no bounds header.
        /// </summary>
        private static void WriteOrdinary(OlapWriter writer, IReadOnlyCollection<DeviceSensorSliceItem> items)
        {
            foreach (var item in items)
            {
                writer.WriteUInt16(item.SensorIdentity.SensorPort);
                writer.WriteUInt16((UInt16)item.SensorIdentity.DataSourceType);

                writer.WriteBoolean(item.InitialPoint.HasValue);
                if (item.InitialPoint.HasValue)
                {
                    var point = item.InitialPoint.Value;

                    writer.WriteDateTime(point.TimestampUtc);
                    writer.WriteByte((Byte)point.ValueType);
                    writer.WriteValueType(point.Value, point.ValueType);
                }

                writer.WriteBoolean(item.FinalPoint.HasValue);
                if (item.FinalPoint.HasValue)
                {
                    var point = item.FinalPoint.Value;

                    writer.WriteDateTime(point.TimestampUtc);
                    writer.WriteByte((Byte)point.ValueType);
                    writer.WriteValueType(point.Value, point.ValueType);
                }
            }
        }

		#endregion
    }

    #endregion
}
