/*
 * Serializes RAPS reports and their settings into a SerializationStream. Each public Write wraps
 * the object with WriteNullableClass, so a null object is written as null. The IReport and
 * IReportSettings overloads cast with as, so an object of another type is also written as null. A
 * report payload is the version number followed by the nullable data source: header, columns,
 * shift times, then the unit rows. A settings payload is the version followed by the shift bounds.
 * The writes are strictly positional, so a reader must consume values in exactly this order and
 * with these types.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Raps.Serialization
{
	public class RapsReportWriter : ICustomWriter<RapsReport>, ICustomWriter<IReport>,
		ICustomWriter<RapsReportSettings>, ICustomWriter<IReportSettings>
	{
		/// <summary>
		/// Set at construction and written first in every report and settings payload.
		/// </summary>
		private readonly int _version;
		private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
		private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();

		public RapsReportWriter(int version)
		{
			_version = version;
		}

		public void Write(SerializationStream stream, RapsReport data)
		{
			stream.WriteNullableClass(data, WriteReport);
		}

		public void Write(SerializationStream stream, IReport data)
		{
			stream.WriteNullableClass(data as RapsReport, WriteReport);
		}

		private void WriteReport(SerializationStream stream, RapsReport report)
		{
			// The version is written before the nullable data source, so it appears even when
			// DataSource is null.
			stream.Write(_version);
			stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
		}

		private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
		{
			// The header and the columns go through CustomSerializer, with the same writer
			// instances reused across calls.
			CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
		}

		private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns)
		{
			CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
		}

		private void WriteReportDataSource(SerializationStream stream, RapsReportDataSource reportDataSource)
		{
			WriteReportHeader(stream, reportDataSource.Header);
			WriteReportColumns(stream, reportDataSource.ReportColumns);
			stream.Write(reportDataSource.BeginShiftTime);
			stream.Write(reportDataSource.EndShiftTime);
			// The units array may be null; each element is written field by field in
			// WriteUnitReport.
			stream.WriteNullableArray(reportDataSource.UnitsReports, WriteUnitReport);
		}

		private static void WriteUnitReport(SerializationStream stream, RapsReportUnit unitReport)
		{
			stream.Write(unitReport.BasingCity);
			stream.Write(unitReport.Department);
			stream.Write(unitReport.UnitsWithSpeeding);
			stream.Write(unitReport.Region);
			stream.Write(unitReport.UnitsCount);
			stream.Write(unitReport.UnitsWithoutMonitoring);
			stream.Write(unitReport.UnitsWithDowntime10Days);
			stream.Write(unitReport.UnitsWithoutMileage);
			stream.Write(unitReport.AverageMileageActive);
			stream.Write(unitReport.AverageMileageWorking);
			stream.Write(unitReport.AverageWorkingHoursUsagePercentage);
			stream.Write(unitReport.UnitsWithMileage500);
			stream.Write(unitReport.UnitsWithMileage300Working);
			stream.Write(unitReport.UnitsWithUsagePercentage10Working);
			stream.Write(unitReport.UnitsWithUsagePercentage20Working);
			stream.Write(unitReport.UnitsWithoutMileage10Days);
			stream.Write(unitReport.UnitsWithoutMileage10DaysWorkingTime);
			stream.Write(unitReport.AverageWeekendMileage);
			stream.Write(unitReport.UnitsWithFuelSensor);

			// The three ids are nullable and go through WriteNullable, with stream.Write for the
			// value. The two weekend averages come after them, not with the other numbers.
			stream.WriteNullable(unitReport.BasingCityId, stream.Write);
			stream.WriteNullable(unitReport.RegionId, stream.Write);
			stream.WriteNullable(unitReport.DepartmentId, stream.Write);

			stream.Write(unitReport.AverageMileageInSaturday);
			stream.Write(unitReport.AverageMileageInSunday);
		}

		public void Write(SerializationStream stream, RapsReportSettings data)
		{
			stream.WriteNullableClass(data, WriteSettings);
		}

		private void WriteSettings(SerializationStream stream, RapsReportSettings settings)
		{
			stream.Write(_version);
			// Shift bounds are stored as total seconds, so a shift beginning at 8 h 30 min writes
			// 30600.
			stream.Write(settings.ShiftBeginTime.TotalSeconds);
			stream.Write(settings.ShiftEndTime.TotalSeconds);
		}

		#region Implementation of ICustomWriter<in IReportSettings>

		void ICustomWriter<IReportSettings>.Write(SerializationStream stream, IReportSettings data)
		{
			stream.WriteNullableClass(data as RapsReportSettings, WriteSettings);
		}

		#endregion
	}
}
