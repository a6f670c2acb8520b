/*
 * Restores the stored PRR report, its data source and its settings from a DeserializationStream,
 * as the counterpart of PrrReportWriter. Each interface entry point reads an Int32 version,
 * accepts only 1, and passes the rest of the stream to ReadNullableClass with a V1 method. Any
 * other version raises a SerializationException. The V1 methods read fields in exactly the order
 * the writer emits them. Nested records go through ReadNullableArray, while the header and column
 * list go to shared reader instances held in fields and reused on every call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics.Prr;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Prr.Serialization
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// One instance serves three interfaces; PrrReportSerializer hands it out for both reports and
  /// settings.
  /// </summary>
  internal sealed class PrrReportReader : ICustomReader<IReport>, ICustomReader<IReportSettings>, ICustomReader<PrrReportDataSource>
  {
    /// <summary>
    /// Must read what ScoutReportHeaderWriter in PrrReportWriter writes, since the header is the
    /// first item of a data source.
    /// </summary>
    private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

    private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();

    IReport ICustomReader<IReport>.Read(DeserializationStream stream)
    {
      // The writer puts PrrReportVersion (1) here. Any other value, for example 2, skips the
      // payload and reaches the throw, with the stream left just past this Int32.
      var version = stream.ReadInt32();
      if (version == 1)
        return stream.ReadNullableClass(ReadPrrReportV1);

      // The message names the interface but not the version value that was found.
      throw new SerializationException(
        "ICustomReader<PrrReport>.Read"
      );
    }

    PrrReportDataSource ICustomReader<PrrReportDataSource>.Read(DeserializationStream stream)
    {
      var version = stream.ReadInt32();
      if (version == 1)
        return stream.ReadNullableClass(ReadPrrReportDataSourceV1);

      throw new SerializationException(
        "ICustomReader<PrrReportDataSource>.Read"
      );
    }

    IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
    {
      var version = stream.ReadInt32();
      if (version == 1)
        return stream.ReadNullableClass(ReadPrrReportSettingsV1);

      throw new SerializationException(
        "ICustomReader<PrrReportSettings>.Read"
      );
    }

    /// <summary>
    /// A PRR report is stored as its xlsx bytes only; its data source is not part of this record.
    /// </summary>
    private PrrReport ReadPrrReportV1(DeserializationStream stream)
    {
      byte[] xlsxData = stream.ReadByteArray();

      return new PrrReport { XlsxData = xlsxData };
    }

    /// <summary>
    /// The order is header, columns, road array, unit array, scope array, then the total. It must
    /// match WritePrrReportDataSource step for step, or every later field is read from the wrong
    /// bytes.
    /// </summary>
    private PrrReportDataSource ReadPrrReportDataSourceV1(DeserializationStream stream)
    {
      ScoutReportHeader header = _reportHeaderReader.Read(stream);
      var reportColumns = _reportColumnsReader.Read(stream);
      var reportDataByRoad = stream.ReadNullableArray(ReadReportDataByRoadV1);
      var reportDataByUnit = stream.ReadNullableArray(ReadReportDataByUnitV1);
      var reportDataByScope = stream.ReadNullableArray(ReadReportDataByScopeV1);
      // The total is a single nullable record with the same layout as each scope-array entry, so
      // it reuses the same V1 method.
      var totalReportDataByScope = stream.ReadNullableClass(ReadReportDataByScopeV1);
      
      return new PrrReportDataSource
      {
        Header = header,
        ReportColumns = reportColumns,
        ReportDataByRoad = reportDataByRoad,
        ReportDataByUnit = reportDataByUnit,
        ReportDataByScope = reportDataByScope,
        TotalReportDataByScope = totalReportDataByScope
      };
    }

    /// <summary>
    /// Seven fields, in the writer's order: road, begin and end dates, scope, unit, mileage and
    /// cost.
    /// </summary>
    private ReportDataByRoad ReadReportDataByRoadV1(DeserializationStream stream)
    {
      string roadName = stream.ReadString();
      DateTime beginDate = stream.ReadDateTime();
      DateTime endDate = stream.ReadDateTime();
      string scopeName = stream.ReadString();
      string unitName = stream.ReadString();
      double mileage = stream.ReadDouble();
      double cost = stream.ReadDouble();
      
      return new ReportDataByRoad
      {
        RoadName = roadName,
        BeginDate = beginDate,
        EndDate = endDate,
        ScopeName = scopeName,
        UnitName = unitName,
        Mileage = mileage,
        Cost = cost
      };
    }

    /// <summary>
    /// Nine fields. ScopeId is the only Int32 and comes last, after Cost.
    /// </summary>
    private ReportDataByUnit ReadReportDataByUnitV1(DeserializationStream stream)
    {
      string scopeName = stream.ReadString();
      string unitName = stream.ReadString();
      double mileageOnPaymentRoad = stream.ReadDouble();
      double mileageOnRemainingRoad = stream.ReadDouble();
      Double mileage = stream.ReadDouble();
      double persentMileageOnPaymentRoad = stream.ReadDouble();
      double persentMileageOnRemainingRoad = stream.ReadDouble();
      double cost = stream.ReadDouble();
      Int32 scopeId = stream.ReadInt32();
      
      return new ReportDataByUnit
      {
        ScopeName = scopeName,
        UnitName = unitName,
        MileageOnPaymentRoad = mileageOnPaymentRoad,
        MileageOnRemainingRoad = mileageOnRemainingRoad,
        Mileage = mileage,
        PersentMileageOnPaymentRoad = persentMileageOnPaymentRoad,
        PersentMileageOnRemainingRoad = persentMileageOnRemainingRoad,
        Cost = cost,
        ScopeId = scopeId
      };
    }

    /// <summary>
    /// Same layout as a unit record but without UnitName and ScopeId, and the total mileage goes
    /// into TotalMileage.
    /// </summary>
    private ReportDataByScope ReadReportDataByScopeV1(DeserializationStream stream)
    {
      string scopeName = stream.ReadString();
      double mileageOnPaymentRoad = stream.ReadDouble();
      double mileageOnRemainingRoad = stream.ReadDouble();
      double totalMileage = stream.ReadDouble();
      double persentMileageOnPaymentRoad = stream.ReadDouble();
      double persentMileageOnRemainingRoad = stream.ReadDouble();
      double cost = stream.ReadDouble();
      
      return new ReportDataByScope
      {
        ScopeName = scopeName,
        MileageOnPaymentRoad = mileageOnPaymentRoad,
        MileageOnRemainingRoad = mileageOnRemainingRoad,
        TotalMileage = totalMileage,
        PersentMileageOnPaymentRoad = persentMileageOnPaymentRoad,
        PersentMileageOnRemainingRoad = persentMileageOnRemainingRoad,
        Cost = cost
      };
    }

    /// <summary>
    /// Reads cost, then the nullable geozone array, then MinTimeBetweenVisits, matching
    /// WritePrrReportSettings.
    /// </summary>
    private PrrReportSettings ReadPrrReportSettingsV1(DeserializationStream stream)
    {
      double cost = stream.ReadDouble();
      PrrStatisticsGeozoneRequest[] requiredGeozones = stream.ReadNullableArray(ReadPrrStatisticsGeozoneRequestV1);
      TimeSpan minTimeBetweenVisits = stream.ReadTimeSpan();

      return new PrrReportSettings
      {
        Cost = cost,
        RequiredGeozones = requiredGeozones,
        MinTimeBetweenVisits = minTimeBetweenVisits
      };
    }

    /// <summary>
    /// Each requested geozone is an Int32 id followed by its minimum visit TimeSpan.
    /// </summary>
    private PrrStatisticsGeozoneRequest ReadPrrStatisticsGeozoneRequestV1(DeserializationStream stream)
    {
      int geoZoneId = stream.ReadInt32();
      TimeSpan minVisitTime = stream.ReadTimeSpan();

      return new PrrStatisticsGeozoneRequest
      {
        GeoZoneId = geoZoneId,
        MinVisitTime = minVisitTime
      };
    }
  }
}
