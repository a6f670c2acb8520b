/*
 * Decodes the version-1 slice layout. The layout is a version byte, an Int32 tank count, and then
 * for each tank a UInt16 id followed by its seven periods. Each period is a presence flag, an
 * optional absolute initial point, and a list of points whose times are offsets from the slice
 * timestamp. Read calls ReadTank, ReadTank calls ReadPeriod, and ReadPeriod calls ReadPoints,
 * consuming the stream strictly in writer order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization.Obsolete
{
  internal class IxvozoConsumptionMotorSliceReader
  {
    public IxvozoConsumptionMotorSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
    {
      // A null reader gives null rather than an exception.
      if (reader == null)
        return null;

      var version = reader.ReadByte();
      // Only version 1 is accepted. Any other byte throws a SerializationException with no
      // message.
      if (version != 1)
        throw new SerializationException();

      // The count doubles as the dictionary's initial capacity, so a negative value fails here.
      var tanksCount = reader.ReadInt32();
      var tanks = new Dictionary<ushort, IxvozoConsumptionMotorSliceTank>(tanksCount);
      for (var i = 0; i < tanksCount; ++i)
      {
        var tankId = reader.ReadUInt16();
        var tank = ReadTank(reader, sliceTimestamp);
        // The indexer is used instead of Add, so a repeated tank id keeps the last tank read
        // instead of throwing.
        tanks[tankId] = tank;
      }

      return new IxvozoConsumptionMotorSlice(tanks);
    }

    /// <summary>
    /// The seven reads must follow the writer's WriteTank order, because fields carry no tags.
    /// </summary>
    private static IxvozoConsumptionMotorSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp)
    {
      var movement = ReadPeriod(reader, sliceTimestamp);
      var movementWorkload = ReadPeriod(reader, sliceTimestamp);
      var movementTral = ReadPeriod(reader, sliceTimestamp);
      var parking = ReadPeriod(reader, sliceTimestamp);
      var parkingWorkload = ReadPeriod(reader, sliceTimestamp);
      var parkingIdle = ReadPeriod(reader, sliceTimestamp);
      var @break = ReadPeriod(reader, sliceTimestamp);
      return new IxvozoConsumptionMotorSliceTank(movement, movementWorkload, movementTral, parking, parkingWorkload, parkingIdle, @break);
    }

    private static IxvozoConsumptionMotorSlicePeriod ReadPeriod(OlapReader reader, SliceTimestamp sliceTimestamp)
    {
      if (!reader.ReadBoolean())
        return null;

      IxvozoConsumptionMotorSlicePoint? initialConsumptionPoint = null;
      // The initial point is stored with an absolute DateTime, not an offset from the slice
      // timestamp.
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
      var pointsCount = reader.ReadInt32();
      var points = new IxvozoConsumptionMotorSlicePoint[pointsCount];
      for (var i = 0; i < points.Length; ++i)
      {
        var timeOffset = reader.ReadSliceTimeOffset();
        // Each point time is the slice timestamp plus the stored offset, the reverse of the
        // writer's subtraction.
        var timestamp = sliceTimestamp + timeOffset;
        var totalFuelVolumeL = reader.ReadDouble();
        points[i] = new IxvozoConsumptionMotorSlicePoint(timestamp, totalFuelVolumeL);
      }

      return points;
    }
  }
}
