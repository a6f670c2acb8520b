/*
 * Serialises fuel reports and their settings into a SerializationStream as a fixed sequence of
 * values, with no field names. One instance serves four writer interfaces: the base-typed
 * overloads cast down with `as` and reuse the concrete paths. A report is written as a version, an
 * optional data source, and then per-unit fuel events. The data source is written as a header,
 * columns, unit reports, three flags and a block of titles. Settings are written as a version,
 * five flags and an optional selected sensor carrying its own version byte. Because the layout is
 * purely positional, RfdReportReader must consume the values in exactly this order.
 */
namespace Scout.Plugins.Core.CoreReports.Rfd.Serialization
{
	#region usings

	using Infrastructure.Geo;
	using Infrastructure.Serialization;
	using Reports.Serialization;
	using Reports.Settings;
	using Reports.Settings.Serialization;

	#endregion usings

	/// <summary>
	///     Rfd report writer
	/// </summary>
	public class RfdReportWriter :
		ICustomWriter<RfdReport>,
		ICustomWriter<Reports.IReport>,
		ICustomWriter<RfdReportSettings>,
		ICustomWriter<IReportSettings>
	{
		/// <summary>
		/// Written as the first value of each settings payload and each report payload, ahead of
		/// any field.
		/// </summary>
		public static readonly int SettingsVersion = 5;
		/// <summary>
		/// Passed as a byte to WriteNullableClassWithVersion, so it must stay within 0–255.
		/// </summary>
		public static readonly int SelectedConsumptionSensorSettingsVersion = 1;
		public static readonly int ReportVersion = 5;

		/// <summary>
		/// Both helper writers are created once per RfdReportWriter and reused through
		/// CustomSerializer.Instance for every header and column collection this instance writes.
		/// </summary>
		private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
		private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();

		#region ICustomWriter<RfdReport> Members

		/// <summary>
		///     Writes object to the specified stream according to custom algorithm
		/// </summary>
		public void Write(SerializationStream stream, RfdReport data)
		{
			stream.WriteNullableClass(data, WriteReport);
		}

		/// <summary>
		///     Writes object to the specified stream according to custom algorithm
		/// </summary>
		public void Write(SerializationStream stream, RfdReportSettings data)
		{
			stream.WriteNullableClass(data, WriteReportSettings);
		}

		/// <summary>
		///     Writes object to the specified stream according to custom algorithm
		/// </summary>
		public void Write(SerializationStream stream, IReportSettings data)
		{
			// A settings object of another type becomes null through `as`. It then takes the same
			// nullable path as missing settings instead of throwing an InvalidCastException.
			stream.WriteNullableClass(data as RfdReportSettings, WriteReportSettings);
		}

		/// <summary>
		/// The version goes first, then the data source, then the units.
		/// </summary>
		private void WriteReport(SerializationStream stream, RfdReport report)
		{
			stream.Write(ReportVersion);
			stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
			// A null Units array is replaced with an empty one, so null and empty are written
			// identically and the array itself is never absent.
			stream.WriteNullableArray(report.Units ?? new RfdUnit[0], WriteUnit);
		}

		private static void WriteUnit(SerializationStream stream, RfdUnit unit)
		{
			stream.Write(unit.UnitId);
			// Each unit is written as its id followed by its events, with null FuelEvents also
			// written as an empty array.
			stream.WriteNullableArray(unit.FuelEvents ?? new RfdFuelEvent[0], WriteEvent);
		}

		#endregion ICustomWriter<RfdReport> Members

		#region ICustomWriter<IReport> Members

		/// <summary>
		///     Writes object to the specified stream according to custom algorithm
		/// </summary>
		public void Write(SerializationStream stream, Reports.IReport data)
		{
			// A report of another type becomes null here. Because `report` is typed as RfdReport,
			// the next call binds to the RfdReport overload rather than calling this method again.
			var report = data as RfdReport;
			Write(stream, report);
		}

		#endregion ICustomWriter<IReport> Members

		#region Private Methods

		/// <summary>
		/// Titles is read member by member without a null check, so the data source must carry a
		/// non-null Titles object. Null UnitsReports is written as an empty array.
		/// </summary>
		private void WriteReportDataSource(SerializationStream stream, RfdReportDataSource reportDataSource)
		{
			WriteReportHeader(stream, reportDataSource.Header);
			WriteReportColumns(stream, reportDataSource.ReportColumns);
			stream.WriteArray(reportDataSource.UnitsReports ?? new RfdReportUnit[0], WriteUnitReport);
			stream.Write(reportDataSource.NeedShowCharts);
			stream.Write(reportDataSource.ShowDetailedConsumption);
			stream.Write(reportDataSource.ShowCorrectionVolume);
			WriteReportTitles(stream, reportDataSource.Titles);
		}

		/// <summary>
		/// Values are grouped by report section: fuel events, unit summary, short summary,
		/// consumption band, charts, then general labels. Each value's position is its only
		/// identification, so adding or reordering one shifts everything after it.
		/// </summary>
		private void WriteReportTitles(SerializationStream stream, RfdReportTitles titles)
		{
			stream.Write(titles.FuelEventsHeader);
			stream.Write(titles.FuelEventsTimeHeader);
			stream.Write(titles.FuelEventsEventHeader);
			stream.Write(titles.FuelEventsVolumeHeader);
			stream.Write(titles.FuelEventsBeforeHeader);
			stream.Write(titles.FuelEventsAfterHeader);
			stream.Write(titles.FuelEventsAddressHeader);
			stream.Write(titles.FuelEventsTimeDataToolTip);
			stream.Write(titles.FuelEventsEventDataToolTip);
			stream.Write(titles.FuelEventsVolumeDataToolTip);
			stream.Write(titles.FuelEventsBeforeDataToolTip);
			stream.Write(titles.FuelEventsAfterDataToolTip);
			stream.Write(titles.FuelEventsAddressDataToolTip);

			stream.Write(titles.UnitSummaryHeader);
			stream.Write(titles.UnitSummaryTotalConsupmtionLabel);
			stream.Write(titles.UnitSummaryMileageLabel);
			stream.Write(titles.UnitSummaryBeginVolumeLabel);
			stream.Write(titles.UnitSummaryMinVolumeLabel);
			stream.Write(titles.UnitSummaryFuelingsCountLabel);
			stream.Write(titles.UnitSummaryFuelingsVolumeLabel);
			stream.Write(titles.UnitSummaryConsumptionNormLabel);
			stream.Write(titles.UnitSummaryAverageSpeedLabel);
			stream.Write(titles.UnitSummaryEndVolumeLabel);
			stream.Write(titles.UnitSummaryMaxVolumeLabel);
			stream.Write(titles.UnitSummaryDefuelingsCountLabel);
			stream.Write(titles.UnitSummaryDefuelingsVolumeLabel);
			stream.Write(titles.UnitSummaryAverageConsumption100KmLabel);
			stream.Write(titles.UnitSummaryAverageConsumptionPerHourEngineWorkLabel);
			stream.Write(titles.UnitSummaryAdditionalConsumerConsumptionLabel);

			stream.Write(titles.ShortSummaryDataBandSummaryLabel);
			stream.Write(titles.ShortSummaryDataBandTotalConsupmtionLabel);
			stream.Write(titles.ShortSummaryDataBandBeginVolumeLabel);
			stream.Write(titles.ShortSummaryDataBandMinVolumeLabel);
			stream.Write(titles.ShortSummaryDataBandFuelingsCountLabel);
			stream.Write(titles.ShortSummaryDataBandFuelingsVolumeLabel);
			stream.Write(titles.ShortSummaryDataBandConsumptionNormLabel);
			stream.Write(titles.ShortSummaryDataBandEndVolumeLabel);
			stream.Write(titles.ShortSummaryDataBandMaxVolumeLabel);
			stream.Write(titles.ShortSummaryDataBandDefuelingsCountLabel);
			stream.Write(titles.ShortSummaryDataBandDefuelingsVolumeLabel);

			stream.Write(titles.ConsumptionDataBandFuelConsumptionBandLabel);
			stream.Write(titles.ConsumptionDataBandPeriodTypeColumnHeader);
			stream.Write(titles.ConsumptionDataBandMovementRowHeader);
			stream.Write(titles.ConsumptionDataBandLoadedMovementRowHeader);
			stream.Write(titles.ConsumptionDataBandTralMovementRowHeader);
			stream.Write(titles.ConsumptionDataBandParkingRowHeader);
			stream.Write(titles.ConsumptionDataBandIdleRowHeader);
			stream.Write(titles.ConsumptionDataBandFactualConsumptionColumnHeader);
			stream.Write(titles.ConsumptionDataBandAverageConsumptionColumnHeader);
			stream.Write(titles.ConsumptionDataBandNormConsumptionColumnHeader);
			stream.Write(titles.ConsumptionDataBandActiveWorkRowHeader);
			stream.Write(titles.ConsumptionDataBandBreakRowHeader);
			stream.Write(titles.ConsumptionDataBandCorrectionRowHeader);

			stream.Write(titles.FuelEventsChartsToolTip);
			stream.Write(titles.UnitChartsHeader);

			stream.Write(titles.ReportAlias);
			stream.Write(titles.ReportAuthor);
			stream.Write(titles.CompanyUrl);
			stream.Write(titles.TechnicalSupportLabel);
			stream.Write(titles.SensorLabel);
			stream.Write(titles.PeriodLabel);
			stream.Write(titles.PeriodFromLabel);
			stream.Write(titles.PeriodToLabel);
			stream.Write(titles.UserLabel);
			stream.Write(titles.UnitLabel);
		}

		/// <summary>
		/// The event type is narrowed to a byte, so its values must fit within 0–255. The location
		/// may be null and is written through WriteNullable.
		/// </summary>
		private static void WriteEvent(SerializationStream stream, RfdFuelEvent rfdEvent)
		{
			stream.Write(rfdEvent.EventName);
			stream.Write((byte) rfdEvent.EventType);
			stream.WriteNullable(rfdEvent.Location, stream.Write);
			stream.Write(rfdEvent.Timestamp);
			stream.Write(rfdEvent.VolumeL);
			stream.Write(rfdEvent.Address);
		}

		private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
		{
			CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
		}

		private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns)
		{
			CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
		}

		/// <summary>
		/// The three visibility marks have writers with empty bodies. WriteNullableClass therefore
		/// records only whether each mark is present. The numbers follow in three groups: summary
		/// totals and volumes, per-category estimates in litres, and per-hour rates.
		/// </summary>
		private static void WriteUnitReport(SerializationStream stream, RfdReportUnit report)
		{
			stream.Write(report.UnitId);
			stream.Write(report.UnitTitle);
			stream.Write(report.FuelSensorTitle);
			// Unlike the unit and event arrays in the report path, FuelEvents is passed as it is,
			// with no empty-array substitution.
			stream.WriteArray(report.FuelEvents, WriteFuelEvent);
			stream.Write(report.FuelLevelCharts);
			stream.WriteNullableClass(report.ConsumptionVisibilityMark, WriteConsumptionVisibilityMark);
			stream.WriteNullableClass(report.SummaryVisibilityMark, WriteSummaryVisibilityMark);
			stream.WriteNullableClass(report.ShortSummaryVisibilityMark, WriteShortSummaryVisibilityMark);

			stream.Write(report.AverageSpeedKmh);
			stream.Write(report.AverageFuelConsumptionLPer100Km);
			stream.Write(report.BeginVolume);
			stream.Write(report.EndVolume);
			stream.Write(report.FuelingsCount);
			stream.Write(report.DefuelingsCount);
			stream.Write(report.FillingsDownVolume);
			stream.Write(report.FillingsUpVolume);
			stream.Write(report.FuelSpent);
			stream.Write(report.MaxVolume);
			stream.Write(report.MinVolume);
			stream.Write(report.TotalMileageKm);
			stream.Write(report.FuelConsumptionEstimateL);
			stream.Write(report.TotalActiveWorkMovementFuelConsumptionL);
			stream.Write(report.TotalActiveWorkParkingFuelConsumptionL);
			stream.Write(report.TotalMovementFuelConsumptionL);
			stream.Write(report.TotalBreakFuelConsumptionL);
			stream.Write(report.TotalIdleParkingFuelConsumptionL);
			stream.Write(report.CorrectionsTotalVolumeL);
			stream.Write(report.TotalParkingFuelConsumptionL);
			stream.Write(report.TotalTralMovementFuelConsumptionL);

			stream.Write(report.FuelActiveWorkConsumptionEstimateL);
			stream.Write(report.FuelAdditionalConsumerConsumptionEstimateL);
			stream.Write(report.FuelBreakConsumptionEstimateL);
			stream.Write(report.FuelIdleConsumptionEstimateL);
			stream.Write(report.FuelLoadedMovementConsumptionEstimateL);
			stream.Write(report.FuelMovementConsumptionEstimateL);
			stream.Write(report.FuelParkingConsumptionEstimateL);
			stream.Write(report.FuelTralConsumptionEstimateL);
			stream.Write(report.CorrectionsEstimateVolumeL);

			stream.Write(report.FuelActiveWorkConsumptionRateLPerHour);
			stream.Write(report.FuelEngineHourConsumptionEstimateLPerH);
			stream.Write(report.FuelLoadedMovementConsumptionRateLPerHour);
			stream.Write(report.FuelMovementConsumptionRateLPerHour);
			stream.Write(report.FuelIdleConsumptionRateLPerHour);
			stream.Write(report.FuelParkingConsumptionRateLPerHour);
			stream.Write(report.FuelTralConsumptionEstimateRateLPerHour);
			stream.Write(report.CorrectionsVolumeRateLPerHour);
			stream.Write(report.FuelBreakConsumptionRateLPerHour);
		}

		/// <summary>
		/// Fields are written in alphabetical order of their property names. Latitude and longitude
		/// are the only values that may be null.
		/// </summary>
		private static void WriteFuelEvent(SerializationStream stream, RfdReportFuelEvent fuelEvent)
		{
			stream.Write(fuelEvent.Address);
			stream.Write(fuelEvent.After);
			stream.Write(fuelEvent.Before);
			stream.Write(fuelEvent.DateTime);
			stream.Write(fuelEvent.DateTimeValue);
			stream.Write(fuelEvent.EventName);
			stream.Write(fuelEvent.EventType);
			stream.WriteNullableClass(fuelEvent.LatitudeValue, stream.Write);
			stream.WriteNullableClass(fuelEvent.LongitudeValue, stream.Write);
			stream.Write(fuelEvent.Volume);
			stream.Write(fuelEvent.VolumeValue);
		}

		/// <summary>
		/// The settings version is followed by five booleans, then the optional selected sensor
		/// with its own version byte.
		/// </summary>
		private static void WriteReportSettings(SerializationStream stream, RfdReportSettings reportSettings)
		{
			stream.Write(SettingsVersion);
			stream.Write(reportSettings.NeedShowCharts);
			stream.Write(reportSettings.ShowDetailedConsumption);
			stream.Write(reportSettings.ShowCorrectionVolume);
			stream.Write(reportSettings.ShowMotorPeriods);
			stream.Write(reportSettings.CombiningFuelLevelsAndConsumptionGraphs);
			stream.WriteNullableClassWithVersion(reportSettings.SelectedConsumptionSensor, (byte) SelectedConsumptionSensorSettingsVersion, WriteSeletectedConsumptionSensor);
		}

		private static void WriteSeletectedConsumptionSensor(SerializationStream stream, RfdSelectedConsumptionSensor sensor)
		{
			// The enum is stored as its int value, so renumbering the enum would change what a
			// reader decodes from existing data.
			stream.Write((int) sensor.Type);
			stream.Write(sensor.SensorNumber);
		}

		/// <summary>
		/// No fields are written here, so the only output for this mark is whatever
		/// WriteNullableClass writes to show whether it is present.
		/// </summary>
		private static void WriteConsumptionVisibilityMark(SerializationStream stream, RfdReportUnitConsumptionVisibilityMark dto)
		{
			// нет данных
		}

		private static void WriteSummaryVisibilityMark(SerializationStream stream, RfdReportUnitSummaryVisibilityMark dto)
		{
			// нет данных
		}

		private static void WriteShortSummaryVisibilityMark(SerializationStream stream, RfdReportUnitShortSummaryVisibilityMark dto)
		{
			// нет данных
		}

		#endregion Private Methods
	}
}
