namespace Scout.Plugins.Core.Sensors
{
    using System;

    public class SensorInfo
    {
        public SensorType SensorType { get; set; }

        public string BaseName { get; set; }

        public string MeasureUnit { get; set; }

        public bool IsSingletone { get; set; }

        public bool IsCustom { get; set; }

        public string GetDefaultName(ushort sensorNumber = 0)
        {
            // Non-singleton names append the number, e.g. "Temp 3"; a null BaseName yields " 3".
            return IsSingletone ? (BaseName ?? String.Empty) : String.Format("{0} {1}", BaseName ?? String.Empty, sensorNumber); 
        }

        public ushort GetDefaultNumber()
        {
            // Custom multi-instance sensors start numbering at 1; all others use 0.
            return (ushort)(IsCustom && !IsSingletone ? 1 : 0);
        }
    }
}
