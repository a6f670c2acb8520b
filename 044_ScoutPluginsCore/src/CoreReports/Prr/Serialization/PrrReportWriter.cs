/*
 * Writes the PRR report, its settings and its data source to a SerializationStream, as the mirror
 * of PrrReportReader. Each public Write emits its version constant first, then passes the object
 * to WriteNullableClass with a private method that writes fields in a fixed order. Arrays go
 * through WriteNullableArray, and the header and columns go to shared writers. Any change to field
 * order or content needs the same change in the reader. A format change also needs a new version
 * number and a reader branch, because the reader accepts only version 1.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics.Prr;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Prr.Serialization
{
  internal sealed class PrrReportWriter : ICustomWriter<IReport>, ICustomWriter<IReportSettings>, ICustomWriter<PrrReportDataSource>
  {
    /// <summary>
    /// There are three separate constants so each format can change its version on its own. The
    /// reader compares each against the literal 1.
    /// </summary>
    private const int PrrReportVersion = 1;

    private const int PrrReportDataSourceVersion = 1;

    private const int PrrReportSettingsVersion = 1;

    private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();

    private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();

    /// <summary>
    /// "as PrrReport" gives null for any other IReport type, so such a report reaches
    /// WriteNullableClass as null.
    /// </summary>
    public void Write(SerializationStream stream, IReport data)
    {
      stream.Write(PrrReportVersion);
      stream.WriteNullableClass(data as PrrReport, WritePrrReport);
    }

    public void Write(SerializationStream stream, PrrReportDataSource data)
    {
      stream.Write(PrrReportDataSourceVersion);
      stream.WriteNullableClass(data, WritePrrReportDataSource);
    }

    /// <summary>
    /// Settings of any type other than PrrReportSettings likewise become null through "as".
    /// </summary>
    public void Write(SerializationStream stream, IReportSettings data)
    {
      stream.Write(PrrReportSettingsVersion);
      stream.WriteNullableClass(data as PrrReportSettings, WritePrrReportSettings);
    }

    /// <summary>
    /// Only the xlsx bytes are written; the reader rebuilds a PrrReport from them alone.
    /// </summary>
    private void WritePrrReport(SerializationStream stream, PrrReport data)
    {
      stream.Write(data.XlsxData);
    }

    private void WritePrrReportDataSource(SerializationStream stream, PrrReportDataSource data)
    {
      _reportHeaderWriter.Write(stream, data.Header);
      _reportColumnsWriter.Write(stream, data.ReportColumns);
      // The three arrays and then the total follow the header and columns; the reader consumes
      // them in this same order.
      stream.WriteNullableArray(data.ReportDataByRoad, WriteReportDataByRoad);
      stream.WriteNullableArray(data.ReportDataByUnit, WriteReportDataByUnit);
      stream.WriteNullableArray(data.ReportDataByScope, WriteReportDataByScope);
      stream.WriteNullableClass(data.TotalReportDataByScope, WriteReportDataByScope);
    }

    private void WriteReportDataByRoad(SerializationStream stream, ReportDataByRoad data)
    {
      stream.Write(data.RoadName);
      stream.Write(data.BeginDate);
      stream.Write(data.EndDate);
      stream.Write(data.ScopeName);
      stream.Write(data.UnitName);
      stream.Write(data.Mileage);
      stream.Write(data.Cost);
    }

    private void WriteReportDataByUnit(SerializationStream stream, ReportDataByUnit data)
    {
      stream.Write(data.ScopeName);
      stream.Write(data.UnitName);
      stream.Write(data.MileageOnPaymentRoad);
      stream.Write(data.MileageOnRemainingRoad);
      stream.Write(data.Mileage);
      stream.Write(data.PersentMileageOnPaymentRoad);
      stream.Write(data.PersentMileageOnRemainingRoad);
      stream.Write(data.Cost);
      // ScopeId goes last, after Cost; ReadReportDataByUnitV1 reads it as the final Int32.
      stream.Write(data.ScopeId);
    }

    private void WriteReportDataByScope(SerializationStream stream, ReportDataByScope data)
    {
      stream.Write(data.ScopeName);
      stream.Write(data.MileageOnPaymentRoad);
      stream.Write(data.MileageOnRemainingRoad);
      stream.Write(data.TotalMileage);
      stream.Write(data.PersentMileageOnPaymentRoad);
      stream.Write(data.PersentMileageOnRemainingRoad);
      stream.Write(data.Cost);
    }

    /// <summary>
    /// Cost, the geozone array and MinTimeBetweenVisits, in the order ReadPrrReportSettingsV1
    /// expects.
    /// </summary>
    private void WritePrrReportSettings(SerializationStream stream, PrrReportSettings data)
    {
      stream.Write(data.Cost);
      stream.WriteNullableArray(data.RequiredGeozones, WritePrrStatisticsGeozoneRequest);
      stream.Write(data.MinTimeBetweenVisits);
    }

    private void WritePrrStatisticsGeozoneRequest(SerializationStream stream, PrrStatisticsGeozoneRequest data)
    {
      stream.Write(data.GeoZoneId);
      stream.Write(data.MinVisitTime);
    }
  }
}
