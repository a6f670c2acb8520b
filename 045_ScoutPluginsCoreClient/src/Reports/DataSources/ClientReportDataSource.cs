namespace Scout.Plugins.Core.Client.Reports.DataSources
{
    /// <summary>
    /// Byte-sized value; Unknown comes first, so it is the default value of this enum.
    /// </summary>
    public enum ClientReportDataSource : byte
    {
        /// <summary> Источник данных неизвестен. </summary>
        Unknown,

        /// <summary> Информационный (сырые данные с устройств). </summary>
        RawData,

        /// <summary> Обработанные информационные данные. </summary>
        ComputedData,

        /// <summary> Информационный (сырые данные с устройств). Быстрые данные </summary>
        RawDataFast,

        /// <summary> Статистика данных. </summary>
        Statistics,

        /// <summary> The data of a report built from a custom template. </summary>
        Report,

        /// <summary> Custom report data, rendered from the report's own template. </summary>
        Custom,
    }
}
