/*
 * Writes reports and report settings in the layout RsbReportReader expects. Each entry is wrapped
 * by WriteNullableClass, and a version number is written before the body. Reports are always
 * written as ReportVersion 3 and settings as SettingsVersion 2, so this writer produces only the
 * newest layout, while the reader also accepts older ones. Calls typed as IReport or
 * IReportSettings cast with as, so an object of another type reaches WriteNullableClass as null.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rsb.Serialization
{
    public class RsbReportWriter : ICustomWriter<RsbReport>, ICustomWriter<IReport>, ICustomWriter<RsbReportSettings>, ICustomWriter<IReportSettings>
    {
        /// <summary>
        /// Must match a case in RsbReportReader.ReadSettings; WriteSettings writes exactly the
        /// fields that ReadSettingsV2 reads.
        /// </summary>
        public static readonly int SettingsVersion = 2;

        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();
        /// <summary>
        /// Must equal the version whose reader matches WriteUnitSummary; at 3, that is ReadReportV3
        /// with its 24 unit fields.
        /// </summary>
        public static readonly int ReportVersion = 3;

        #region ICustomWriter<RsbReport> Members

        public void Write(SerializationStream stream, RsbReport data)
        {
            stream.WriteNullableClass(data, WriteReport);
        }

        private void WriteReport(SerializationStream stream, RsbReport report)
        {
            stream.Write(ReportVersion);
            // The data source gets its own nullable wrapper, matching the ReadNullableClass call
            // in each ReadReportV* method.
            stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
        }

        #endregion

        #region ICustomWriter<IReport> Members

        public void Write(SerializationStream stream, IReport data)
        {
            stream.WriteNullableClass(data as RsbReport, WriteReport);
        }

        #endregion

        private void WriteReportDataSource(SerializationStream stream, RsbReportDataSource reportDataSource)
        {
            // Header, columns, then unit array: the order that ReadReportDataSourceV3 in the
            // reader consumes.
            WriteReportHeader(stream, reportDataSource.Header);
            WriteReportColumns(stream, reportDataSource.ReportColumns);
            stream.WriteArray(reportDataSource.UnitSummaries, WriteUnitSummary);
        }

        private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
        {
            CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
        }

        private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns)
        {
            CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
        }

        private static void WriteUnitSummary(SerializationStream stream, RsbReportUnit summary)
        {
            // The Write overload is chosen by property type, so DrainingsCount and FillingsCount
            // go out as Int32 and the rest as strings. Any change to this sequence has to be
            // mirrored in ReadUnitSummaryV3, or the reader will put values into the wrong
            // properties.
            stream.Write(summary.AverageSpeed);
            stream.Write(summary.BeginVolume);
            stream.Write(summary.BreakTime);
            stream.Write(summary.DrainingsCount);
            stream.Write(summary.EndVolume);
            stream.Write(summary.EngineIdleTime);
            stream.Write(summary.EngineOnTime);
            stream.Write(summary.EngineWorkTime);
            stream.Write(summary.FillingsCount);
            stream.Write(summary.FillingsDownVolume);
            stream.Write(summary.FillingsUpVolume);
            stream.Write(summary.FuelSpent);
            stream.Write(summary.MaxSpeed);
            stream.Write(summary.Mileage);
            stream.Write(summary.MileageAtBreak);
            stream.Write(summary.MoveTime);
            stream.Write(summary.ParkingTime);
            stream.Write(summary.UnitName);
            stream.Write(summary.StateNumber);
            stream.Write(summary.OdometerMileageAtBegin);
            stream.Write(summary.OdometerMileageAtEnd);
            stream.Write(summary.OdometerMileage);
            stream.Write(summary.FirstEngineTurnOnTime);
            stream.Write(summary.FuelFlowSpent);
        }

        #region ICustomWriter<RsbReportSettings> Members

        public void Write(SerializationStream stream, RsbReportSettings data)
        {
            stream.WriteNullableClass(data, WriteSettings);
        }

        #endregion

        #region ICustomWriter<IReportSettings> Members

        void ICustomWriter<IReportSettings>.Write(SerializationStream stream, IReportSettings data)
        {
            stream.WriteNullableClass(data as RsbReportSettings, WriteSettings);
        }

        #endregion

        private void WriteSettings(SerializationStream stream, RsbReportSettings settings)
        {
            stream.Write(SettingsVersion);
            stream.Write(settings.MinBreakMileageKm);
            // Cast to int so that the reader can restore it with ReadInt32.
            stream.Write((int) settings.TimeFormat);
        }
    }
}
