using Scout.Platform.Library;

namespace Scout.Plugins.Core.Client.Reports.Metadata
{
    /// <summary>
    /// Report editor that also describes report parameters built from combined client and server
    /// report information.
    /// </summary>
    public interface IReportMetadataProvider : IReportEditor
    {
        /// <summary>
        /// Формирует информацию о параметрах
        /// </summary>
        /// <param name="environmentData">Объегинение информаций об отчёте на клиенте и сервере</param>
        /// <returns>Данные о параметрах</returns>
        ReportMetadataView GetReportParameters(PropertyContainer environmentData);
    }
}
