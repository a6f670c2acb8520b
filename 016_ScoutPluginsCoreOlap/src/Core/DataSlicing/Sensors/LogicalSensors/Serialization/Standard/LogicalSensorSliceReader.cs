/*
 * Rebuilds a logical-sensor slice from a version-1 stream. For each item, Read takes the sensor
 * number, value type, optional initial point and point count, then picks a layout by count. Fewer
 * than five points go to ReadOrdinary as slice-relative offsets with plain values. Five or more
 * are preceded by a bounds block from ReadBoundsInfo and are decoded by ReadAdaptive as one full
 * timestamp followed by millisecond deltas, with IsInteger and IsReal choosing the value encoding.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization.Standard;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Infrastructure.Serialization;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization.Standard
{
	class LogicalSensorSliceReader
	{
		/// <summary>
		/// A null reader yields null without reading; otherwise the stream is consumed strictly in
		/// order, so every field below must match the order it was written in.
		/// </summary>
		public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
		{
			if (reader == null)
			{
				return null;
			}

			// Only version 1 is accepted; any other leading byte throws SerializationException
			// before anything else is read.
			Byte ver = reader.ReadByte();
			if (ver != Version)
			{
				throw new SerializationException();
			}

			Int32 itemsCount = reader.ReadCount();

			var items = new List<LogicalSensorSliceItem>(itemsCount);

			for (Int32 itemNo = 0; itemNo < itemsCount; itemNo++)
			{
				UInt16 sensorNumber = reader.ReadUInt16();
				// The value type is stored as one byte and cast straight to ClrType; it drives
				// every later value read for this item.
				ClrType valueType = (ClrType)reader.ReadByte();

				LogicalSensorSlicePoint? initialPoint = null;

				// A true flag means an initial point follows, stored as a full DateTime plus a
				// value of the item's type.
				if (reader.ReadBoolean())
				{
					var dateTime = reader.ReadDateTime();
					var value = reader.ReadValueType(valueType);

					initialPoint = new LogicalSensorSlicePoint(dateTime, value);
				}

				Int32 pointsCount = reader.ReadCount();

				List<LogicalSensorSlicePoint> points;

				// With 4 points ReadOrdinary runs; with 5 a bounds block comes first and
				// ReadAdaptive decodes the points.
				if (pointsCount >= AdaptiveWriteMinPointsRequiered)
				{
					var boundsInfo = ReadBoundsInfo(reader, valueType);
					points = ReadAdaptive(reader, valueType, boundsInfo, pointsCount);
				}
				else
				{
					points = ReadOrdinary(reader, valueType, sliceTimestamp, pointsCount);
				}

				var item = new LogicalSensorSliceItem(sensorNumber, valueType, initialPoint, points);

				items.Add(item);
			}

			return new LogicalSensorSlice(items);
		}

		/// <summary>
		/// Reads two Int64 timestamp delta limits, then value limits only for integer or real
		/// types; for strings and booleans the value limits stay zero.
		/// </summary>
		private static LogicalSensorSliceBoundsInfo ReadBoundsInfo(OlapReader reader, ClrType valueType)
		{
			var info = new LogicalSensorSliceBoundsInfo();

			info.TimestampMinChangeMs = reader.ReadInt64();
			info.TimestampMaxChangeMs = reader.ReadInt64();

			if (IsInteger(valueType))
			{
				info.IntegerValueMin = Convert.ToInt64(reader.ReadValueType(valueType));
				info.IntegerValueMax = Convert.ToInt64(reader.ReadValueType(valueType));
			}

			if (IsReal(valueType))
			{
				// The limits span -2^31 to 2^31-1: 1024*1024*1024 is 1073741824 as an int, and
				// multiplying by 2.0 moves to double, so no int overflow occurs.
				info.RealValueMin = reader.ReadDouble(
					new CoreValidationRealValueBounds(-1024 * 1024 * 1024 * 2.0, (1024 * 1024 * 1024 * 2.0) - 1),
					DecimalPlaces.Three);

				info.RealValueMax = reader.ReadDouble(
					new CoreValidationRealValueBounds(-1024 * 1024 * 1024 * 2.0, (1024 * 1024 * 1024 * 2.0) - 1),
					DecimalPlaces.Three);
			}

			return info;
		}

		/// <summary>
		/// The first point carries a full DateTime; each later one adds a bounded millisecond delta
		/// to a running total. For example, a first point at 1000 ms followed by deltas 250 and 0
		/// gives 1250 ms and 1250 ms. Values are read whole, not as deltas.
		/// </summary>
		private static List<LogicalSensorSlicePoint> ReadAdaptive(
			OlapReader reader,
			ClrType valueType,
			LogicalSensorSliceBoundsInfo boundsInfo,
			Int32 pointsCount)
		{
			const DecimalPlaces valueDecimalPlaces = DecimalPlaces.Three;

			var points = new List<LogicalSensorSlicePoint>(pointsCount);

			bool first = true;

			Int64 timestampMs = 0;

			var timestampValueBounds = new CoreValidationIntegerValueBounds(
					boundsInfo.TimestampMinChangeMs,
					boundsInfo.TimestampMaxChangeMs);

			// Integer values use the item's stored limits and real values the fixed 32-bit range;
			// for other types these bounds are built empty and never read.
			var integerValueBounds = IsInteger(valueType) ?
				new CoreValidationIntegerValueBounds(boundsInfo.IntegerValueMin, boundsInfo.IntegerValueMax) :
				new CoreValidationIntegerValueBounds();

			var realValueBounds = IsReal(valueType) ?
				new CoreValidationRealValueBounds(-1024 * 1024 * 1024 * 2.0, (1024 * 1024 * 1024 * 2.0) - 1) :
				new CoreValidationRealValueBounds();

			bool readInteger = IsInteger(valueType);
			bool readReal = IsReal(valueType);

			for (Int32 pointNo = 0; pointNo < pointsCount; pointNo++)
			{
				LogicalSensorSlicePoint point = new LogicalSensorSlicePoint();

				if (first)
				{
					point.TimestampUtc = reader.ReadDateTime();
					// Truncates to whole milliseconds, so later points carry none of the first
					// point's sub-millisecond ticks.
					timestampMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;

					if (readInteger)
					{
						point.Value = reader.ReadInt64(integerValueBounds);
					}

					if (readReal)
					{
						point.Value = reader.ReadDouble(realValueBounds, valueDecimalPlaces);
					}

					if (
						valueType == ClrType.String ||
						valueType == ClrType.BinaryData)
					{
						point.Value = (ScoutString)reader.ReadString();
					}

					if (valueType == ClrType.Boolean)
					{
						point.Value = reader.ReadBoolean();
					}

					points.Add(point);
					first = false;
				}
				else
				{
					// The delta must lie within the min and max change from the bounds block.
					Int64 timestampDeltaMs = reader.ReadInt64(timestampValueBounds);
					Int64 timestampNowMs = timestampMs + timestampDeltaMs;

					point.TimestampUtc = new DateTime(timestampNowMs * TimeSpan.TicksPerMillisecond);

					if (readInteger)
					{
						point.Value = reader.ReadInt64(integerValueBounds);
					}

					if (readReal)
					{
						point.Value = reader.ReadDouble(realValueBounds, valueDecimalPlaces);
					}

					if (
						valueType == ClrType.String ||
						valueType == ClrType.BinaryData)
					{
						point.Value = (ScoutString)reader.ReadString();
					}

					if (valueType == ClrType.Boolean)
					{
						point.Value = reader.ReadBoolean();
					}

					points.Add(point);
					// Advancing the running total makes each delta relative to the previous point
					// rather than the first.
					timestampMs = timestampNowMs;
				}
			}

			return points;
		}

		/// <summary>
		/// Each point is an offset added to the slice timestamp plus a value read by its type, with
		/// no bounds involved.
		/// </summary>
		private static List<LogicalSensorSlicePoint> ReadOrdinary(
			OlapReader reader,
			ClrType valueType,
			SliceTimestamp sliceTimestamp,
			Int32 pointsCount)
		{
			var points = new List<LogicalSensorSlicePoint>(pointsCount);

			for (Int32 pointNo = 0; pointNo < pointsCount; pointNo++)
			{
				var sliceTimeOffset = reader.ReadSliceTimeOffset();

				var timestampUtc = sliceTimestamp + sliceTimeOffset;

				var value = reader.ReadValueType(valueType);

				LogicalSensorSlicePoint point = new LogicalSensorSlicePoint(timestampUtc, value);

				points.Add(point);
			}

			return points;
		}

		/// <summary>
		/// No type matched here is also matched by IsReal, so ReadAdaptive sets a point's value
		/// through at most one branch.
		/// </summary>
		private static bool IsInteger(ClrType valueType)
		{
			return
				valueType == ClrType.SByte ||
				valueType == ClrType.Int16 ||
				valueType == ClrType.UInt16 ||
				valueType == ClrType.Int32 ||
				valueType == ClrType.UInt32 ||
				valueType == ClrType.Int64;
		}

		private static bool IsReal(ClrType valueType)
		{
			return
				valueType == ClrType.Single ||
				valueType == ClrType.Double;
		}

		private static readonly byte Version = 1;
		/// <summary>
		/// Counts of 5 and above use the adaptive layout; the writer must use the same threshold or
		/// every later field is misread.
		/// </summary>
		private const int AdaptiveWriteMinPointsRequiered = 5;
	}
}
