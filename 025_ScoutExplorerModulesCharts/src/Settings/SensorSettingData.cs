/*
 * Immutable value for one sensor chart entry: a sensor type, an optional number and a value
 * format. SensorSettingReader builds it from a stream.
 */
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Charts.Settings
{
    internal struct SensorSettingData
    {
        private readonly SensorType _sensorType;
        /// <summary>
        /// Null when the stream marks the number as absent.
        /// </summary>
        private readonly ushort? _number;
        private readonly SensorValueFormat _valueFormat;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SensorSettingData(SensorType sensorType, ushort? number, SensorValueFormat valueFormat)
        {
            _sensorType = sensorType;
            _number = number;
            _valueFormat = valueFormat;
        }

        public SensorType SensorType => _sensorType;

        public ushort? Number => _number;

        public SensorValueFormat ValueFormat => _valueFormat;
    }
}
