/*
 * Serializes Rapu reports and settings into a SerializationStream in the exact layout
 * RapuReportReader expects. Every public Write goes through WriteNullableClass, and each body
 * starts with the version. A report then writes the header, the columns and a nullable array of
 * unit rows; settings write two shift times in seconds. Typed and interface entry points share the
 * same private writers.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rapu.Serialization
{
	using Scout.Plugins.Core.Reports;

	public class RapuReportWriter : ICustomWriter<RapuReport>, ICustomWriter<IReport>, ICustomWriter<RapuReportSettings>, ICustomWriter<IReportSettings>
	{
		private readonly int _version;
		/// <summary>
		/// These are the shared writers for the common header and column layouts, called through
		/// CustomSerializer.Instance.
		/// </summary>
		private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
		private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();


		public RapuReportWriter(int version)
		{
			this._version = version;
		}

		public void Write(SerializationStream stream, RapuReport data)
		{
			stream.WriteNullableClass(data, WriteReport);
		}

		/// <summary>
		/// Casting with `as` means an IReport that is not a RapuReport reaches WriteNullableClass
		/// as null.
		/// </summary>
		public void Write(SerializationStream stream, IReport data)
		{
			stream.WriteNullableClass(data as RapuReport, WriteReport);
		}

		private void WriteReport(SerializationStream stream, RapuReport report)
		{
			// The version comes first so the reader can reject the payload before parsing the
			// body.
			stream.Write(this._version);
			stream.WriteNullableClass(report.DataSource, this.WriteReportDataSource);
		}

		private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
		{
			CustomSerializer.Instance.Serialize(this._reportHeaderWriter, stream, reportHeader);
		}

		private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns)
		{
			CustomSerializer.Instance.Serialize(this._reportColumnsWriter, stream, reportColumns);
		}

		private void WriteReportDataSource(SerializationStream stream, RapuReportDataSource reportDataSource)
		{
			// Writes header, columns, then units, the same order
			// RapuReportReader.ReadReportDataSource reads them.
			this.WriteReportHeader(stream, reportDataSource.Header);
			this.WriteReportColumns(stream, reportDataSource.ReportColumns);
			stream.WriteNullableArray(reportDataSource.UnitsReports, WriteUnitReport);
		}

		/// <summary>
		/// Writes 35 strings per row. This order is the wire format and must stay in step with
		/// RapuReportReader.ReadUnitReport, because a mismatch puts values into the wrong
		/// properties.
		/// </summary>
		private static void WriteUnitReport(SerializationStream stream, RapuReportUnit unitReport)
		{
			stream.Write(unitReport.ActualStatus);
			stream.Write(unitReport.BasingCity);
			stream.Write(unitReport.ContactName);
			stream.Write(unitReport.Department);
			stream.Write(unitReport.Description);
			stream.Write(unitReport.DowntimeDaysCount);
			stream.Write(unitReport.DowntimeDaysCountAtWeekdaysWorkingTime);
			stream.Write(unitReport.Driver);
			stream.Write(unitReport.GarageNumber);
			stream.Write(unitReport.GosNumber);
			stream.Write(unitReport.HalfYearPlannedStatus);
			stream.Write(unitReport.HasFuelSensor);
			stream.Write(unitReport.LocalUnitTime);
			stream.Write(unitReport.MaximumSpeed);
			stream.Write(unitReport.PeriodMileage);
			stream.Write(unitReport.MileageAtWorkingHours);
			stream.Write(unitReport.Motohours);
			stream.Write(unitReport.PreviousCommunicationDate);
			stream.Write(unitReport.Region);
			stream.Write(unitReport.Remarks);
			stream.Write(unitReport.SimNumber);
			stream.Write(unitReport.TerminalNumber);
			stream.Write(unitReport.TerminalType);
			stream.Write(unitReport.TotalMileage);
			stream.Write(unitReport.UnitBrand);
			stream.Write(unitReport.UnitHorsePower);
			stream.Write(unitReport.UnitIssueYear);
			stream.Write(unitReport.UnitModel);
			stream.Write(unitReport.UnitNumber);
			stream.Write(unitReport.UnitTitle);
			stream.Write(unitReport.Vin);
			stream.Write(unitReport.WeekendMileage);
			stream.Write(unitReport.WorkingHoursUsagePercentage);
			stream.Write(unitReport.MileageInSaturday);
			stream.Write(unitReport.MileageInSunday);
		}

		public void Write(SerializationStream stream, RapuReportSettings data)
		{
			stream.WriteNullableClass(data, this.WriteSettings);
		}

		private void WriteSettings(SerializationStream stream, RapuReportSettings settings)
		{
			// Settings carry their own version int, which RapuReportReader.ReadSettings checks.
			stream.Write(this._version);
			// TotalSeconds is written as a double: 07:00 writes 25200, and 20:00 writes 72000.
			stream.Write(settings.ShiftBeginTime.TotalSeconds);
			stream.Write(settings.ShiftEndTime.TotalSeconds);
		}

		/// <summary>
		/// As with reports, settings of another type are passed on as null.
		/// </summary>
		void ICustomWriter<IReportSettings>.Write(SerializationStream stream, IReportSettings data)
		{
			stream.WriteNullableClass(data as RapuReportSettings, this.WriteSettings);
		}

	}
}
