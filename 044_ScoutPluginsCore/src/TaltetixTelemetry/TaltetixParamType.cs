namespace Scout.Plugins.Core.TaltetixTelemetry
{
    /// <summary>
    /// Тип параметра телеметрии Taltetix 
    /// </summary>
    public enum TaltetixParamType : byte
    {
        /// <summary>
        /// Целочисленной тип.
        /// </summary>
        Int = 0,

        /// <summary>
        /// Целочисленной тип.
        /// </summary>
        LongInt = 1,

        /// <summary>
        /// Тип с плавающей точкой.
        /// </summary>
        Double = 2,

        /// <summary>
        /// Строкой тип.
        /// </summary>
        String = 3,

        /// <summary>
        /// BLOB тип.
        /// </summary>
        Binary = 4,

        /// <summary>
        /// Ссылка на файл
        /// </summary>
        BinaryFile = 5
    }
}
