/*
 * Encodes slices in the version-1 layout that the Obsolete reader decodes: a version byte, a tank
 * count, then each tank's id and its seven periods. Write calls WriteTank, WriteTank calls
 * WritePeriod, and WritePeriod calls WritePoints. Null slices, null periods, null point lists and
 * null initial points are each replaced by flags or zero counts, so the output stays readable.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization.Obsolete
{
  internal class IxvozoConsumptionMotorSliceWriter
  {
    public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoConsumptionMotorSlice slice)
    {
      // A null writer writes nothing and raises no error.
      if (writer == null)
        return;

      writer.WriteByte(Version);
      // A null slice or null tank map is written as a version byte followed by a zero tank
      // count.
      if (slice == null || slice.Tanks == null)
      {
        writer.WriteInt32(0);
        return;
      }

      var tankCount = slice.Tanks.Count;
      writer.WriteInt32(tankCount);
      // Tanks are written in the order the dictionary enumerates them. The reader rebuilds them by
      // id, so that order does not matter.
      foreach (var kvp in slice.Tanks)
      {
        writer.WriteUInt16(kvp.Key);
        WriteTank(writer, sliceTimestamp, kvp.Value);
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
      // The presence flag comes first. When it is false, nothing else is written for that period,
      // and the reader returns null.
      writer.WriteBoolean(period != null);
      if (period != null)
      {
        writer.WriteBoolean(period.InitialConsumptionPoint != null);
        if (period.InitialConsumptionPoint != null)
        {
          writer.WriteDateTime(period.InitialConsumptionPoint.Value.TimestampUtc);
          writer.WriteDouble(period.InitialConsumptionPoint.Value.TotalFuelVolumeL);
        }

        // A null point list is written as an empty one, that is, a zero count.
        WritePoints(writer, sliceTimestamp, period.ConsumptionPoints ?? new IxvozoConsumptionMotorSlicePoint[0]);
      }
    }

    private static void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp,
      IReadOnlyList<IxvozoConsumptionMotorSlicePoint> points)
    {
      var pointsCount = points.Count;

      writer.WriteInt32(pointsCount);
      for (var i = 0; i < pointsCount; ++i)
      {
        var point = points[i];

        // Only the offset from the slice timestamp is stored, so points are expected to fall in
        // the range WriteSliceTimeOffset can hold.
        writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
        writer.WriteDouble(point.TotalFuelVolumeL);
      }
    }

    /// <summary>
    /// Must equal the value the Obsolete reader checks for (1).
    /// </summary>
    private const byte Version = 1;
  }
}
