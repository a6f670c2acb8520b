using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Charts {
    /// <summary>
    /// Members carry EnumMember so WCF serializes them; a value without it cannot be sent over the
    /// contract.
    /// </summary>
    [DataContract]
    public enum ChartLineType : byte {
        /// <summary>
        ///     Неопределенный
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        ///     Линейный
        /// </summary>
        [EnumMember]
        Line = 1,

        /// <summary>
        ///     Ступенчатый
        /// </summary>
        [EnumMember]
        Steps = 2,

        /// <summary>
        ///     Столбчатый (the calibration chart draws the ignition-off marks with it)
        /// </summary>
        [EnumMember]
        Bar = 3,

        /// <summary>
        ///     Smoothed line (the computed data charts)
        /// </summary>
        [EnumMember]
        SmoothLine = 4,

        /// <summary>
        ///     Histogram (numeric sensors) and curve (the other sensors) of the sensor charts
        /// </summary>
        [EnumMember]
        Histogram = 5,

        [EnumMember]
        Curve = 6
    }
}
