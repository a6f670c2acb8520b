/*
 * Rebuilds a SensorChartSetting from a stream. The record is nullable and versioned, and only
 * version 1 is read. It holds an array of unit entries, each an int32 unit id followed by a
 * collection of sensor entries. Each sensor entry is a uint16 type, a nullable uint16 number and
 * one byte for the format.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Charts.Settings.Serialization
{
    internal sealed class SensorSettingReader : ICustomReader<ISetting>
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        ISetting ICustomReader<ISetting>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadSensorChartSetting);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static SensorChartSetting ReadSensorChartSetting(DeserializationStream stream, byte version)
        {
            // Any other version throws a SerializationException instead of guessing the layout, so
            // a new format needs its own branch here.
            if (version == 1)
                return ReadSensorChartSettingV1(stream);
            throw new SerializationException(
                $"The deserialization for type '{typeof(SensorChartSetting)}' " +
                $"is not defined for version '{version}'.");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static SensorChartSetting ReadSensorChartSettingV1(DeserializationStream stream)
        {
            var pairs = stream.ReadArray(ReadUnitChartSettings);
            // Capacity is taken from the array length, which is the most entries the map can hold.
            var dictionary = new Dictionary<int, IReadOnlyList<SensorSettingData>>(pairs.Length);
            // Uses the indexer rather than Add, so a duplicate unit id overwrites instead of
            // throwing: with two entries for unit 5, the second one is kept.
            foreach (var p in pairs)
                dictionary[p.Key] = p.Value;
            return new SensorChartSetting(dictionary);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static KeyValuePair<int, IReadOnlyList<SensorSettingData>> ReadUnitChartSettings(
            DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var dataCollection = stream.ReadCollection(ReadSensorSettingData);
            return new KeyValuePair<int, IReadOnlyList<SensorSettingData>>(id, dataCollection);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static SensorSettingData ReadSensorSettingData(DeserializationStream stream)
        {
            // The casts are not checked against the defined enum values, so an unknown number
            // passes through unchanged.
            var type = (SensorType)stream.ReadUInt16();
            // Reads must follow the stored order of type, then number, then format; reordering
            // them would misread every later field.
            var number = stream.ReadNullable<ushort>(stream.ReadUInt16);
            var valueFormat = (SensorValueFormat)stream.ReadByte();
            return new SensorSettingData(type, number, valueFormat);
        }
    }
}
