/*
 * Gives the reporting framework the PRR writer and reader. One PrrReportWriter and one
 * PrrReportReader, built in the constructor, each back both the report getter and the settings
 * getter, so report and settings calls share the same instances.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Prr.Serialization
{
  public sealed class PrrReportSerializer : IReportSerializer
  {
    private readonly PrrReportWriter _writer;
    
    private readonly PrrReportReader _reader;

    public PrrReportSerializer()
    {
      _writer = new PrrReportWriter();
      _reader = new PrrReportReader();
    }

    public ICustomWriter<IReport> GetReportWriter()
    {
      return _writer;
    }

    public ICustomReader<IReport> GetReportReader()
    {
      return _reader;
    }

    public ICustomWriter<IReportSettings> GetSettingsWriter()
    {
      return _writer;
    }

    public ICustomReader<IReportSettings> GetSettingsReader()
    {
      return _reader;
    }
  }
}
