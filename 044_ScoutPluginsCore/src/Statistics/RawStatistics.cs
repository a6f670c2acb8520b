namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Непроизводительная статистика. Используется при отсутствии обработчика.
    /// </summary>
    public class RawStatistics : IStatistics
    {
        /// <summary>
        /// Данные
        /// </summary>
        public byte[] Data { get; set; }
    }
}
