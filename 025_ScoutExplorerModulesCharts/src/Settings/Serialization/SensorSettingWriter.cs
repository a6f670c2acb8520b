/*
 * Serializes sensor chart settings as a versioned nullable record. The record holds, for each unit
 * id, a list of sensor entries, and each entry is written as type, optional number and value
 * format. The order of the writes fixes the binary layout.
 */
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Charts.Settings;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Charts.Settings.Serialization
{
    internal sealed class SensorSettingWriter : ICustomWriter<ISetting>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SerializationStream stream, ISetting data)
        {
            // Any ISetting that is not a SensorChartSetting becomes null through the as cast and
            // goes down the null path; version 1 is written with the record.
            stream.WriteNullableClassWithVersion(data as SensorChartSetting, 1, WriteSensorChartSetting);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteSensorChartSetting(SerializationStream stream, SensorChartSetting data)
        {
            stream.WriteArray(data.SensorSettingsByUnit, WriteUnitChartSetting);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteUnitChartSetting(SerializationStream stream, System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.IReadOnlyList<SensorSettingData>> data)
        {
            // Each pair is written as the int unit key followed by that unit's sensor list.
            stream.Write(data.Key);
            stream.WriteCollection(data.Value, WriteSensorSettingData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteSensorSettingData(SerializationStream stream, SensorSettingData data)
        {
            // The unchecked narrowing to ushort here and to byte below truncates out-of-range
            // values instead of throwing.
            stream.Write(unchecked((ushort)data.SensorType));
            stream.WriteNullable(data.Number, stream.Write);
            stream.Write(unchecked((byte)data.ValueFormat));
        }
    }
}
