namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption.Serialization.Obsolete
{
    using System.Collections.Generic;

    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

    /// <summary>
    /// Ответственный за сериализацию данных слепка.
    /// </summary>
    internal class IxvozoConsumptionSliceWriter
    {
        #region ISliceDataSerializer<PetrolConsumptionSlice> Members

        /// <summary>
        /// The older layout writes version 1 and matches the obsolete reader.
        /// </summary>
        private const byte Version = 1;

        /// <summary>
        /// Записывает сериализованные данные среза в выходной поток данных.
        /// </summary>
        /// <param name="writer">Поток данных, в котрый записываются сериализованные данные.</param>
        /// <param name="sliceTimestamp">Временная метка среза.</param>
        /// <param name="slice">Экземпляр среза, котрый необходимо сериализовать.</param>
        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoConsumptionSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);
            // Unlike the standard writer, a null slice still writes the version byte and a zero
            // count.
            if (slice == null || slice.Tanks == null)
            {
                // The empty case uses WriteInt32 like the normal path, since the obsolete reader
                // reads an Int32 in both cases.
                writer.WriteInt32(0);
                return;
            }

            var tanksCount = slice.Tanks.Count;
            writer.WriteInt32(tanksCount);
            foreach (var pair in slice.Tanks)
            {
                writer.WriteUInt16(pair.Key);
                WriteTank(writer, sliceTimestamp, pair.Value);
            }
        }

        private static void WriteTank(
            OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoConsumptionSliceTank tank)
        {
            writer.WriteBoolean(tank.InitialConsumptionPoint.HasValue);
            if (tank.InitialConsumptionPoint.HasValue)
            {
                writer.WriteDateTime(tank.InitialConsumptionPoint.Value.TimestampUtc);
                writer.WriteDouble(tank.InitialConsumptionPoint.Value.TotalFuelVolumeL);
            }

            // A null point list is written as zero points.
            WritePoints(writer, sliceTimestamp, tank.ConsumptionPoints ?? new IxvozoConsumptionSlicePoint[0]);
        }

        private static void WritePoints(
            OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyList<IxvozoConsumptionSlicePoint> points)
        {
            var pointsCount = points.Count;
            writer.WriteInt32(pointsCount);
            for (var i = 0; i < pointsCount; ++i)
            {
                var point = points[i];
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                writer.WriteDouble(point.TotalFuelVolumeL);
            }
        }
        #endregion
    }
}
