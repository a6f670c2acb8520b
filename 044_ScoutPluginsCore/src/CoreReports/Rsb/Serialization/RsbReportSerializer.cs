/*
 * Supplies RSB serialization. One RsbReportWriter and one RsbReportReader, created with the
 * serializer, are each returned for both report and settings requests, so those calls share the
 * same instances.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rsb.Serialization
{
  public class RsbReportSerializer : IReportSerializer
  {
    private readonly RsbReportWriter _reportWriter = new RsbReportWriter();

    private readonly RsbReportReader _reportReader = new RsbReportReader();

    public ICustomReader<IReport> GetReportReader()
    {
      return _reportReader;
    }

    public ICustomWriter<IReport> GetReportWriter()
    {
      return _reportWriter;
    }

    public ICustomWriter<IReportSettings> GetSettingsWriter()
    {
      return _reportWriter;
    }

    public ICustomReader<IReportSettings> GetSettingsReader()
    {
      return _reportReader;
    }
  }
}
