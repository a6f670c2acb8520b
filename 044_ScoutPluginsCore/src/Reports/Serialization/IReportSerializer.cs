/*
 * Hands out paired writers and readers, one pair for reports and one for report settings, built on
 * ICustomWriter and ICustomReader.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.Reports.Serialization
{
    public interface IReportSerializer
    {
        ICustomWriter<IReport> GetReportWriter();
        ICustomReader<IReport> GetReportReader();

        ICustomWriter<IReportSettings> GetSettingsWriter();
        ICustomReader<IReportSettings> GetSettingsReader();
    }
}
