/*
 * Decodes the standard slice layout. Tanks and periods use the same framing as the version-1
 * format, but counts are read with ReadCount, and point lists switch encoding by size. Lists
 * shorter than AdaptiveReadMinPointsRequiered use ordinary encoding, with slice-relative offsets
 * and absolute volumes. Longer lists use adaptive encoding: a bounds record, one absolute first
 * point, then bounded time and fuel deltas. Read passes through ReadTank and ReadPeriod to
 * ReadPoints, which picks ReadOrdinary, or ReadBoundsInfo followed by ReadAdaptive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization.Standard
{
  internal class IxvozoConsumptionMotorSliceReader
  {
    public IxvozoConsumptionMotorSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
    {
      if (reader == null)
        return null;

      var version = reader.ReadByte();
      // Any version other than 1 throws "Version mismatch" before anything else is consumed.
      if (!version.Equals(Version))
        throw new SerializationException("Version mismatch");
      
      var tanksCount = reader.ReadCount();
      var tanks = new Dictionary<ushort, IxvozoConsumptionMotorSliceTank>(tanksCount);
      for (var i = 0; i < tanksCount; ++i)
      {
        var tankId = reader.ReadUInt16();
        var tank = ReadTank(reader, sliceTimestamp);
        // A repeated tank id overwrites the earlier entry rather than throwing.
        tanks[tankId] = tank;
      }

      return new IxvozoConsumptionMotorSlice(tanks);
    }

    private static IxvozoConsumptionMotorSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp)
    {
      var movement = ReadPeriod(reader, sliceTimestamp);
      var movementWorkload = ReadPeriod(reader, sliceTimestamp);
      var movementTral = ReadPeriod(reader, sliceTimestamp);
      var parking = ReadPeriod(reader, sliceTimestamp);
      var parkingWorkload = ReadPeriod(reader, sliceTimestamp);
      var parkingIdle = ReadPeriod(reader, sliceTimestamp);
      var @break = ReadPeriod(reader, sliceTimestamp);
      return new IxvozoConsumptionMotorSliceTank(movement, movementWorkload, movementTral, parking, parkingWorkload,
        parkingIdle, @break);
    }

    private static IxvozoConsumptionMotorSlicePeriod ReadPeriod(OlapReader reader, SliceTimestamp sliceTimestamp)
    {
      if (!reader.ReadBoolean())
        return null;

      IxvozoConsumptionMotorSlicePoint? initialConsumptionPoint = null;
      if (reader.ReadBoolean())
      {
        var timestampUtc = reader.ReadDateTime();
        var totalFuelVolumeL = reader.ReadDouble();
        initialConsumptionPoint = new IxvozoConsumptionMotorSlicePoint(timestampUtc, totalFuelVolumeL);
      }

      var points = ReadPoints(reader, sliceTimestamp);
      return new IxvozoConsumptionMotorSlicePeriod(initialConsumptionPoint, points);
    }

    private static IReadOnlyList<IxvozoConsumptionMotorSlicePoint> ReadPoints(OlapReader reader,
      SliceTimestamp sliceTimestamp)
    {
      var pointsCount = reader.ReadCount();
      IxvozoConsumptionMotorSlicePoint[] points;
      // This threshold must equal the writer's AdaptiveWriteMinPointsRequiered, or the reader
      // would expect a bounds record the writer never wrote, or skip one it did. Example: 4 points
      // are read ordinarily, while 5 points are read as bounds followed by deltas.
      if (pointsCount < AdaptiveReadMinPointsRequiered)
        points = ReadOrdinary(reader, sliceTimestamp, pointsCount);
      else
      {
        // The bounds record sits between the count and the first point, and must be read before
        // ReadAdaptive uses it.
        var boundsInfo = ReadBoundsInfo(reader);
        points = ReadAdaptive(reader, boundsInfo, pointsCount);
      }

      return points;
    }

    /// <summary>
    /// The field order must match the writer's WriteBoundsInfo: minimum then maximum time step,
    /// then minimum then maximum fuel step.
    /// </summary>
    private static IxvozoConsumptionMotorSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
    {
      return new IxvozoConsumptionMotorSliceBoundsInfo
      {
        TimestampMinChangeMs = reader.ReadInt64(),
        TimestampMaxChangeMs = reader.ReadInt64(),
        TotalFuelMinChangeL = reader.ReadDouble(),
        TotalFuelMaxChangeL = reader.ReadDouble()
      };
    }

    /// <summary>
    /// Rebuilds points from one absolute first point plus running sums of deltas. The slice
    /// timestamp is not used on this path. Example: a first point at 10:00:00.000 holding 100.0 L,
    /// followed by deltas of 2500 ms and -0.5 L, gives a second point at 10:00:02.500 holding 99.5
    /// L.
    /// </summary>
    private static IxvozoConsumptionMotorSlicePoint[] ReadAdaptive(OlapReader reader,
      IxvozoConsumptionMotorSliceBoundsInfo boundsInfo, int pointsCount)
    {
      var points = new IxvozoConsumptionMotorSlicePoint[pointsCount];
      var isFirstPoint = true;
      var timestampMs = default(long);
      var consumptionL = default(double);
      var timestampMsBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs,
        boundsInfo.TimestampMaxChangeMs);
      var consumptionLBounds = new CoreValidationRealValueBounds(boundsInfo.TotalFuelMinChangeL,
        boundsInfo.TotalFuelMaxChangeL);
      for (var i = 0; i < points.Length; ++i)
        if (isFirstPoint)
        {
          //first point read
          timestampMs = reader.ReadDateTime().Ticks/TimeSpan.TicksPerMillisecond;
          consumptionL = reader.ReadDouble();
          var point = new IxvozoConsumptionMotorSlicePoint(
            new DateTime(timestampMs*TimeSpan.TicksPerMillisecond), consumptionL);
          points[i] = point;
          isFirstPoint = false;
        }
        else
        {
          //next point read
          var nextTimestampMs = timestampMs + reader.ReadInt64(timestampMsBounds);
          // The fuel step is read with FuelPlacesCount decimal places, the same precision the
          // writer used when it wrote the step.
          var nextConsumptionL = consumptionL + reader.ReadDouble(consumptionLBounds,
                                               CoreValdiationSliceDataBounds.FuelPlacesCount);
          var point =
            new IxvozoConsumptionMotorSlicePoint(
              new DateTime(nextTimestampMs*TimeSpan.TicksPerMillisecond),
              nextConsumptionL);
          points[i] = point;
          // The running totals carry forward, so each point is the first point plus the sum of
          // every step before it.
          timestampMs = nextTimestampMs;
          consumptionL = nextConsumptionL;
        }

      return points;
    }

    private static IxvozoConsumptionMotorSlicePoint[] ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp,
      int pointsCount)
    {
      var points = new IxvozoConsumptionMotorSlicePoint[pointsCount];
      for (var i = 0; i < points.Length; ++i)
      {
        // Ordinary points store an offset from the slice timestamp and an absolute volume, just as
        // in the version-1 format.
        var timestampUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
        var consumptionL = reader.ReadDouble();
        var point = new IxvozoConsumptionMotorSlicePoint(timestampUtc, consumptionL);
        points[i] = point;
      }

      return points;
    }

    /// <summary>
    /// Point lists with at least this many points are adaptive-encoded.
    /// </summary>
    private const int AdaptiveReadMinPointsRequiered = 5;
    private static readonly byte Version = 1;
  }
}
