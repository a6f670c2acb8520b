/*
 * Encodes slices in the standard layout that the Standard reader decodes. The tank and period
 * framing matches the version-1 format, but with WriteCount for counts and a size-dependent point
 * encoding. Short point lists store slice-relative offsets and absolute volumes. Lists of
 * AdaptiveWriteMinPointsRequiered or more points are first scanned by CreateBoundsInfo for their
 * smallest and largest steps. That bounds record is written, then WriteAdaptive writes the first
 * point in full and every later point as bounded time and fuel deltas. CreateBoundsInfo and
 * WriteAdaptive follow the same rounded running fuel total, so every delta written lies within the
 * bounds.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using KVP = System.Collections.Generic.KeyValuePair<ushort, Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.IxvozoConsumptionMotorSliceTank>;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization.Standard
{
  internal class IxvozoConsumptionMotorSliceWriter
  {
    public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoConsumptionMotorSlice slice)
    {
      // With a null writer or null slice, nothing is written, not even the version byte.
      if (writer == null || slice == null)
        return;

      writer.WriteByte(Version);
      var tanksCount = slice.Tanks.Count;
      // Tanks are written in dictionary enumeration order. The reader keys them by id, so that
      // order does not matter.
      writer.WriteCount(tanksCount);
      foreach (KVP tankKvp in slice.Tanks)
      {
        writer.WriteUInt16(tankKvp.Key);
        WriteTank(writer, sliceTimestamp, tankKvp.Value);
      }
    }

    private static void WriteTank(OlapWriter writer, SliceTimestamp sliceTimestamp,
      IxvozoConsumptionMotorSliceTank tank)
    {
      WritePeriod(writer, sliceTimestamp, tank.Movement);
      WritePeriod(writer, sliceTimestamp, tank.MovementWorkload);
      WritePeriod(writer, sliceTimestamp, tank.MovementTral);
      WritePeriod(writer, sliceTimestamp, tank.Parking);
      WritePeriod(writer, sliceTimestamp, tank.ParkingWorkload);
      WritePeriod(writer, sliceTimestamp, tank.ParkingIdle);
      WritePeriod(writer, sliceTimestamp, tank.Break);
    }

    private static void WritePeriod(OlapWriter writer, SliceTimestamp sliceTimestamp,
      IxvozoConsumptionMotorSlicePeriod period)
    {
      writer.WriteBoolean(period != null);
      if (period != null)
      {
        // For a present period, a second flag says whether an absolute initial point follows.
        writer.WriteBoolean(period.InitialConsumptionPoint.HasValue);
        if (period.InitialConsumptionPoint.HasValue)
        {
          writer.WriteDateTime(period.InitialConsumptionPoint.Value.TimestampUtc);
          writer.WriteDouble(period.InitialConsumptionPoint.Value.TotalFuelVolumeL);
        }

        // A null point list is written as a zero count, which takes the ordinary branch.
        WritePoints(writer, sliceTimestamp, period.ConsumptionPoints ?? new IxvozoConsumptionMotorSlicePoint[0]);
      }
    }

    private static void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp,
      IReadOnlyList<IxvozoConsumptionMotorSlicePoint> points)
    {
      var pointsCount = points.Count;
      writer.WriteCount(pointsCount);

      // This must match the reader's AdaptiveReadMinPointsRequiered. At or above the threshold,
      // the count is followed by a bounds record and deltas; below it, by ordinary points.
      if (pointsCount >= AdaptiveWriteMinPointsRequiered)
      {
        var boundsInfo = CreateBoundsInfo(points);
        WriteBoundsInfo(writer, boundsInfo);
        WriteAdaptive(writer, boundsInfo, points);
      }
      else
        WriteOrdinary(writer, sliceTimestamp, points);
    }

    /// <summary>
    /// Scans consecutive pairs for the smallest and largest time step in whole milliseconds and the
    /// smallest and largest fuel step in litres. It is only called with five or more points, so at
    /// least four steps exist and the zero fallbacks at the end are not reached from WritePoints.
    /// </summary>
    private static IxvozoConsumptionMotorSliceBoundsInfo CreateBoundsInfo(
      IReadOnlyCollection<IxvozoConsumptionMotorSlicePoint> points)
    {
      long? prevTimestampUtc = null;
      long? timestampMsMin = null;
      long? timestampMsMax = null;
      double? prevTotalFuelVolume = null;
      double? totalFuelVolumeMin = null;
      double? totalFuelVolumeMax = null;
      foreach (IxvozoConsumptionMotorSlicePoint point in points)
      {
        if (prevTimestampUtc == null)
          prevTimestampUtc = point.TimestampUtc.Ticks;
        else
        {
          // The difference is taken between whole milliseconds, held in ticks, and converted to
          // milliseconds only at the end. For example, 25,000,000 ticks becomes 2,500 ms.
          var diff = (point.TimestampUtc.Ticks/TimeSpan.TicksPerMillisecond -
                      prevTimestampUtc/TimeSpan.TicksPerMillisecond)*TimeSpan.TicksPerMillisecond;
          if ((timestampMsMin == null) || (timestampMsMin > diff))
            timestampMsMin = diff;
          if ((timestampMsMax == null) || (timestampMsMax < diff))
            timestampMsMax = diff;
          prevTimestampUtc = point.TimestampUtc.Ticks;
        }

        // The first point only seeds the previous fuel value. Every later point adds one step to
        // the minimum and maximum checks.
        if (prevTotalFuelVolume == null)
          prevTotalFuelVolume = point.TotalFuelVolumeL;
        else
        {
          var diff = point.TotalFuelVolumeL - prevTotalFuelVolume.Value;
          if ((totalFuelVolumeMin == null) || (totalFuelVolumeMin > diff))
            totalFuelVolumeMin = diff;
          if ((totalFuelVolumeMax == null) || (totalFuelVolumeMax < diff))
            totalFuelVolumeMax = diff;
          // The previous value advances by the step rounded to FuelPlacesCount places, not to the
          // exact volume, mirroring WriteAdaptive. The steps measured here are therefore the same
          // ones WriteAdaptive writes, and each falls inside the bounds.
          prevTotalFuelVolume += Math.Round(diff, (int)CoreValdiationSliceDataBounds.FuelPlacesCount);
        }
      }

      return new IxvozoConsumptionMotorSliceBoundsInfo
      {
        TimestampMinChangeMs =
          (timestampMsMin == null) ? 0 : timestampMsMin.Value/TimeSpan.TicksPerMillisecond,
        TimestampMaxChangeMs =
          (timestampMsMax == null) ? 0 : timestampMsMax.Value/TimeSpan.TicksPerMillisecond,
        TotalFuelMinChangeL = (totalFuelVolumeMin == null) ? 0 : totalFuelVolumeMin.Value,
        TotalFuelMaxChangeL = (totalFuelVolumeMax == null) ? 0 : totalFuelVolumeMax.Value
      };
    }

    /// <summary>
    /// The field order must match the reader's ReadBoundsInfo: minimum then maximum time step, then
    /// minimum then maximum fuel step.
    /// </summary>
    private static void WriteBoundsInfo(OlapWriter writer, IxvozoConsumptionMotorSliceBoundsInfo boundsInfo)
    {
      writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
      writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);
      writer.WriteDouble(boundsInfo.TotalFuelMinChangeL);
      writer.WriteDouble(boundsInfo.TotalFuelMaxChangeL);
    }

    /// <summary>
    /// Points are enumerated in list order, so the first item enumerated is the point written in
    /// full. WritePoints passes the same list that CreateBoundsInfo scanned, so every step falls
    /// within the bounds built from it.
    /// </summary>
    private static void WriteAdaptive(OlapWriter writer, IxvozoConsumptionMotorSliceBoundsInfo boundsInfo,
      IReadOnlyCollection<IxvozoConsumptionMotorSlicePoint> points)
    {
      var isFirstPoint = true;
      var prevTimestampMs = 0L;
      var prevConsumptionL = 0d;
      var timestampMsBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs,
        boundsInfo.TimestampMaxChangeMs);
      var consumptionLBounds = new CoreValidationRealValueBounds(boundsInfo.TotalFuelMinChangeL,
        boundsInfo.TotalFuelMaxChangeL);
      foreach (IxvozoConsumptionMotorSlicePoint point in points)
        if (isFirstPoint)
        {
          // The first point is written as an absolute DateTime and volume. Its timestamp is kept
          // in whole milliseconds as the base for the next step.
          writer.WriteDateTime(point.TimestampUtc);
          prevTimestampMs = point.TimestampUtc.Ticks/TimeSpan.TicksPerMillisecond;
          writer.WriteDouble(point.TotalFuelVolumeL);
          prevConsumptionL = point.TotalFuelVolumeL;
          isFirstPoint = false;
        }
        else
        {
          // The time step is the difference of the millisecond-truncated timestamps, written
          // within the time bounds.
          writer.WriteInt64(point.TimestampUtc.Ticks/TimeSpan.TicksPerMillisecond -
                            prevTimestampMs, timestampMsBounds);
          // The fuel step is taken from the rounded running total and written at FuelPlacesCount
          // decimal places within the fuel bounds.
          writer.WriteDouble(point.TotalFuelVolumeL - prevConsumptionL, consumptionLBounds,
            CoreValdiationSliceDataBounds.FuelPlacesCount);
          prevTimestampMs = point.TimestampUtc.Ticks/TimeSpan.TicksPerMillisecond;
          // The running total advances by the rounded step rather than jumping to the exact
          // volume. Rounding errors then do not pile up across steps, and the total stays the same
          // as the one CreateBoundsInfo used.
          prevConsumptionL += Math.Round(point.TotalFuelVolumeL - prevConsumptionL, (int)CoreValdiationSliceDataBounds.FuelPlacesCount);
        }
    }

    /// <summary>
    /// Each point stores its offset from the slice timestamp and its absolute volume, as the
    /// reader's ReadOrdinary expects.
    /// </summary>
    private static void WriteOrdinary(OlapWriter writer, SliceTimestamp sliceTimestamp,
      IReadOnlyList<IxvozoConsumptionMotorSlicePoint> points)
    {
      for (var i = 0; i < points.Count; ++i)
      {
        var point = points[i];

        writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
        writer.WriteDouble(point.TotalFuelVolumeL);
      }
    }

    /// <summary>
    /// Must equal the reader's AdaptiveReadMinPointsRequiered (5).
    /// </summary>
    private const int AdaptiveWriteMinPointsRequiered = 5;
    private static readonly byte Version = 1;
  }
}
