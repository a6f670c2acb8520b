/*
 * Rebuilds Raps reports and Raps settings from a DeserializationStream. Each public Read goes
 * through ReadNullableClass, then ReadReport or ReadSettings checks a leading version int against
 * the one given to the constructor before reading anything else. A report body is the header and
 * column collection read via their shared readers, then two shift strings, then an array of unit
 * rows whose field order is fixed here.
 */
namespace Scout.Plugins.Core.CoreReports.Raps.Serialization
{
	using System;
	using System.Runtime.Serialization;

	using Scout.Infrastructure.Serialization;
	using Scout.Plugins.Core.Reports;
	using Scout.Plugins.Core.Reports.Serialization;
	using Scout.Plugins.Core.Reports.Settings;
	using Scout.Plugins.Core.Reports.Settings.Serialization;

	public class RapsReportReader : ICustomReader<RapsReport>, ICustomReader<IReport>, ICustomReader<RapsReportSettings>, ICustomReader<IReportSettings>
	{
		/// <summary>
		/// This is the expected format version; a mismatch on a report or settings payload throws
		/// SerializationException.
		/// </summary>
		private readonly int _version;

		private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
		private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

		public RapsReportReader(int version)
		{
			this._version = version;
		}

		public RapsReport Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadReport);
		}

		IReport ICustomReader<IReport>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadReport);
		}
		
		private RapsReport ReadReport(DeserializationStream stream)
		{
			// Any payload from another version is rejected before the body is read, so fields of a
			// different layout are never misread.
			if (stream.ReadInt32() != this._version)
				throw new SerializationException();
			return new RapsReport(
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

		private RapsReportDataSource ReadReportDataSource(DeserializationStream stream)
		{
			// The order of these five reads is the stream layout; changing it shifts every later
			// value out of place.
			var reportHeader = this.ReadReportHeader(stream);
			var reportColumns = this.ReadReportColumns(stream);
			var beginShiftTime = stream.ReadString();
			var endShiftTime = stream.ReadString();
			var unitsReports = stream.ReadNullableArray(ReadUnitReport);

			return new RapsReportDataSource(reportHeader, reportColumns, unitsReports)
				{
					BeginShiftTime = beginShiftTime,
					EndShiftTime = endShiftTime,
				};
		}

		/// <summary>
		/// Object initializers run in textual order, so this list is the wire order, not the
		/// property declaration order. Each row is 24 values: 19 strings starting with BasingCity,
		/// Department, UnitsWithSpeeding and Region, then three nullable ints for the ids, then the
		/// Saturday and Sunday strings.
		/// </summary>
		private static RapsReportUnit ReadUnitReport(DeserializationStream stream)
		{
			return new RapsReportUnit
				{
					BasingCity = stream.ReadString(),
					Department = stream.ReadString(),
					UnitsWithSpeeding = stream.ReadString(),
					Region = stream.ReadString(),
					UnitsCount = stream.ReadString(),
					UnitsWithoutMonitoring = stream.ReadString(),
					UnitsWithDowntime10Days = stream.ReadString(),
					UnitsWithoutMileage = stream.ReadString(),
					AverageMileageActive = stream.ReadString(),
					AverageMileageWorking = stream.ReadString(),
					AverageWorkingHoursUsagePercentage = stream.ReadString(),
					UnitsWithMileage500 = stream.ReadString(),
					UnitsWithMileage300Working = stream.ReadString(),
					UnitsWithUsagePercentage10Working = stream.ReadString(),
					UnitsWithUsagePercentage20Working = stream.ReadString(),
					UnitsWithoutMileage10Days = stream.ReadString(),
					UnitsWithoutMileage10DaysWorkingTime = stream.ReadString(),
					AverageWeekendMileage = stream.ReadString(),
					UnitsWithFuelSensor = stream.ReadString(),
					BasingCityId = stream.ReadNullable(stream.ReadInt32),
					RegionId = stream.ReadNullable(stream.ReadInt32),
					DepartmentId = stream.ReadNullable(stream.ReadInt32),
					AverageMileageInSaturday = stream.ReadString(),
					AverageMileageInSunday = stream.ReadString(),
				};
		}

		public RapsReportSettings ReadSettings(DeserializationStream stream)
		{
			if (stream.ReadInt32() != this._version)
				throw new SerializationException();

			// Times are stored as seconds: 25200 reads back as 07:00 and 72000 as 20:00.
			return new RapsReportSettings
			{
				ShiftBeginTime = TimeSpan.FromSeconds(stream.ReadDouble()),
				ShiftEndTime = TimeSpan.FromSeconds(stream.ReadDouble()),
			};
		}

		/// <summary>
		/// Both settings entry points share ReadSettings, so typed and interface callers read the
		/// same layout.
		/// </summary>
		RapsReportSettings ICustomReader<RapsReportSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadSettings);
		}

		IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(this.ReadSettings);
		}
	}
}
