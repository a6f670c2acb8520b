namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Интерфейс для расширения функциональности отчета для доступа к данным
    /// типа массив байт без интерпретации данных
    /// </summary>
    public interface IRawReport : IReport
    {
        /// <summary>
        /// Предоставить данные отчета
        /// </summary>
        byte[] Data { get; }
    }
}
