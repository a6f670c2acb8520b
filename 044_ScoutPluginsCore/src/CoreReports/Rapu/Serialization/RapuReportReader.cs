/*
 * Rebuilds Rapu reports and settings from a DeserializationStream, mirroring RapuReportWriter.
 * Reports and settings each begin with a version int that must equal the constructor's value, or
 * SerializationException is thrown. A report body is the shared header and column layouts,
 * followed by a nullable array of unit rows, each 35 strings in a fixed order. Settings are two
 * doubles of seconds.
 */
namespace Scout.Plugins.Core.CoreReports.Rapu.Serialization
{
	using System;
	using System.Runtime.Serialization;

	using Scout.Infrastructure.Serialization;
	using Scout.Plugins.Core.Reports;
	using Scout.Plugins.Core.Reports.Serialization;
	using Scout.Plugins.Core.Reports.Settings;
	using Scout.Plugins.Core.Reports.Settings.Serialization;

	public class RapuReportReader : ICustomReader<RapuReport>, ICustomReader<IReport>, ICustomReader<RapuReportSettings>, ICustomReader<IReportSettings>
	{
		private readonly int _version;

		private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
		/// <summary>
		/// These delegate the common header and column layouts, invoked through
		/// CustomSerializer.Instance.
		/// </summary>
		private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

		public RapuReportReader(int version)
		{
			this._version = version;
		}

		public RapuReport Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadReport);
		}

		/// <summary>
		/// Interface callers take the same RapuReport path as the typed Read.
		/// </summary>
		IReport ICustomReader<IReport>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadReport);
		}
		
		private RapuReport ReadReport(DeserializationStream stream)
		{
			// The version is checked before the data source, so a payload from another version
			// fails at once instead of being read with the wrong layout.
			if (stream.ReadInt32() != this._version)
				throw new SerializationException();

			return new RapuReport(
				stream.ReadNullableClass(this.ReadReportDataSource));
		}

		private ScoutReportHeader ReadReportHeader(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize(this._reportHeaderReader, stream);
		}

		private ReportColumnCollection ReadReportColumns(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize(this._reportColumnsReader, stream);
		}

		/// <summary>
		/// Unlike the Raps layout, no shift strings sit between the columns and the unit array.
		/// </summary>
		private RapuReportDataSource ReadReportDataSource(DeserializationStream stream)
		{
			var reportHeader = this.ReadReportHeader(stream);
			var reportColumns = this.ReadReportColumns(stream);
			var unitsReports = stream.ReadNullableArray(ReadUnitReport);

			return new RapuReportDataSource(reportHeader, reportColumns, unitsReports);
		}

		/// <summary>
		/// Initializers run top to bottom, so this order must match WriteUnitReport exactly:
		/// ActualStatus first, MileageInSunday last, 35 reads in all. Inserting a field in one list
		/// but not the other shifts every later value into the wrong property.
		/// </summary>
		private static RapuReportUnit ReadUnitReport(DeserializationStream stream)
		{
			return new RapuReportUnit
				{
					ActualStatus = stream.ReadString(),
					BasingCity = stream.ReadString(),
					ContactName = stream.ReadString(),
					Department = stream.ReadString(),
					Description = stream.ReadString(),
					DowntimeDaysCount = stream.ReadString(),
					DowntimeDaysCountAtWeekdaysWorkingTime = stream.ReadString(),
					Driver = stream.ReadString(),
					GarageNumber = stream.ReadString(),
					GosNumber = stream.ReadString(),
					HalfYearPlannedStatus = stream.ReadString(),
					HasFuelSensor = stream.ReadString(),
					LocalUnitTime = stream.ReadString(),
					MaximumSpeed = stream.ReadString(),
					PeriodMileage = stream.ReadString(),
					MileageAtWorkingHours = stream.ReadString(),
					Motohours = stream.ReadString(),
					PreviousCommunicationDate = stream.ReadString(),
					Region = stream.ReadString(),
					Remarks = stream.ReadString(),
					SimNumber = stream.ReadString(),
					TerminalNumber = stream.ReadString(),
					TerminalType = stream.ReadString(),
					TotalMileage = stream.ReadString(),
					UnitBrand = stream.ReadString(),
					UnitHorsePower = stream.ReadString(),
					UnitIssueYear = stream.ReadString(),
					UnitModel = stream.ReadString(),
					UnitNumber = stream.ReadString(),
					UnitTitle = stream.ReadString(),
					Vin = stream.ReadString(),
					WeekendMileage = stream.ReadString(),
					WorkingHoursUsagePercentage = stream.ReadString(),
					MileageInSaturday = stream.ReadString(),
					MileageInSunday = stream.ReadString(),
				};
		}

		public RapuReportSettings ReadSettings(DeserializationStream stream)
		{
			if (stream.ReadInt32() != this._version)
				throw new SerializationException();

			// Times are seconds stored as doubles: a stored 25200 becomes 07:00, and 72000 becomes
			// 20:00.
			return new RapuReportSettings
			{
				ShiftBeginTime = TimeSpan.FromSeconds(stream.ReadDouble()),
				ShiftEndTime = TimeSpan.FromSeconds(stream.ReadDouble()),
			};
		}

		/// <summary>
		/// Both settings readers go through ReadSettings, so the typed and interface paths accept
		/// identical bytes.
		/// </summary>
		RapuReportSettings ICustomReader<RapuReportSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadSettings);
		}

		IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadSettings);
		}
	}
}
