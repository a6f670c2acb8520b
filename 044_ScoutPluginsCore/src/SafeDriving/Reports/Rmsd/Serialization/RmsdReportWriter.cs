/*
 * Serializes a safe-driving report and its settings to a SerializationStream. A report goes
 * through WriteNullableClassWithVersion tagged with ReportVersion. WriteReport then writes the
 * target list and the data source, which in turn holds a header and columns written through
 * CustomSerializer, per-target results with defiances and summaries, localized captions and detail
 * flags. Settings go through WriteNullableClass and carry SettingsVersion as their own first
 * value. Everything is positional, so any reader of this output must consume each sequence in
 * exactly the order written here.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd.Serialization {
	/// <summary>
	/// Implements both the interface-typed and the concrete-typed writer contracts, so one instance
	/// can back both getters of RmsdReportSerializer.
	/// </summary>
	public class RmsdReportWriter : ICustomWriter<IReport>, ICustomWriter<IReportSettings>, 
		ICustomWriter<RmsdReport>, ICustomWriter<RmsdReportSettings> {

		/// <summary>
		/// SettingsVersion is an int written by WriteReportSettings itself, while ReportVersion is
		/// a byte handed to WriteNullableClassWithVersion.
		/// </summary>
		private const int SettingsVersion = 7;
		private const byte ReportVersion = 3;

		public void Write(SerializationStream stream, RmsdReport data) {
			stream.WriteNullableClassWithVersion(data, ReportVersion, WriteReport);
		}

		/// <summary>
		/// The as cast turns an IReport of any other type into null before it reaches the nullable
		/// writer. The settings overload below does the same for IReportSettings.
		/// </summary>
		public void Write(SerializationStream stream, IReport data) {
			stream.WriteNullableClassWithVersion(data as RmsdReport, ReportVersion, WriteReport);
		}

		void ICustomWriter<IReportSettings>.Write(SerializationStream stream, IReportSettings data) {
			stream.WriteNullableClass(data as RmsdReportSettings, WriteReportSettings);
		}

		public void Write(SerializationStream stream, RmsdReportSettings data) {
			stream.WriteNullableClass(data, WriteReportSettings);
		}

		/// <summary>
		/// Writes the version 7, the report profile id through WriteNullable, the safety profile id
		/// and the speed profile ids as an array. A null id list is written as a zero-length array.
		/// Eleven booleans follow: exclusion periods, speed bar chart, then nine detail flags.
		/// </summary>
		private static void WriteReportSettings(SerializationStream stream, RmsdReportSettings settings) {
			stream.Write(SettingsVersion);
			stream.WriteNullable(settings.ReportProfileId, stream.Write);
			stream.Write(settings.DrivingSafetyProfileId);
			stream.WriteArray(settings.SpeedProfilesIds ?? new int[0], stream.Write);
			stream.Write(settings.UseExclusionPeriods);
			stream.Write(settings.NeedSpeedBarChart);

			stream.Write(settings.NeedDetailedAllowedSpeedOverdrafts);
			stream.Write(settings.NeedDetailedCriticalSpeedOverdrafts);
			stream.Write(settings.NeedDetailedAccelerations);
			stream.Write(settings.NeedDetailedBrakings);
			stream.Write(settings.NeedDetailedCriticalEngineSpeed);
			stream.Write(settings.NeedDetailedMovingWithoutSeatBelt);
			stream.Write(settings.NeedDetailedMovingWithoutBeams);

			// The two rotation flags follow the seven other detail flags, which differs from their
			// position relative to the other flags in WriteReportDataSource.
			stream.Write(settings.NeedDetailedRotationsLeft);
			stream.Write(settings.NeedDetailedRotationsRight);
		}

		/// <summary>
		/// A null TargetReports is replaced by an empty array even though the nullable array writer
		/// is used.
		/// </summary>
		private void WriteReport(SerializationStream stream, RmsdReport report) {
			// список объектов и водителей
			stream.WriteNullableArray(report.TargetReports ?? new RmsdTargetInfo[0], WriteTargetReportInfo);
			// The null case of DataSource is left to WriteNullableClass, because
			// WriteReportDataSource dereferences its argument without a check.
			stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
		}

		/// <summary>
		/// For each target, writes the id, then the defiances and the unit sessions, with either
		/// list swapped for an empty array when null.
		/// </summary>
		private static void WriteTargetReportInfo(SerializationStream stream, RmsdTargetInfo target) {
			stream.Write(target.TargetId);
			stream.WriteNullableArray(target.Defiances ?? new RmsdDefianceInfo[0], WriteDefianceInfo);
			stream.WriteNullableArray(target.UnitSessions ?? new RmsdUnitSessionInfo[0], WriteUnitSessionInfo);
		}

		/// <summary>
		/// DefianceType is cast to byte before writing, so the reader must take a byte at this
		/// position and convert it back.
		/// </summary>
		private static void WriteDefianceInfo(SerializationStream stream, RmsdDefianceInfo defiance) {
			stream.Write(defiance.DefianceId);
			stream.Write((byte) defiance.DefianceType);
			stream.Write(defiance.Period);
			stream.Write(defiance.Title);
		}

		private static void WriteUnitSessionInfo(SerializationStream stream, RmsdUnitSessionInfo unitSession) {
			stream.Write(unitSession.UnitId);
			stream.Write(unitSession.Period);
		}

		/// <summary>
		/// The header and the columns are serialized by dedicated writer fields through
		/// CustomSerializer.Instance, not field by field here.
		/// </summary>
		private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader) {
			CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
		}

		private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns) {
			CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
		}

		/// <summary>
		/// Writes the header, columns, target-title column header, speed-bar flag, per-target
		/// reports, captions, then nine detail flags. Here the flags start with accelerations, an
		/// order unlike WriteReportSettings, so each reader must follow its own method.
		/// </summary>
		private void WriteReportDataSource(SerializationStream stream, RmsdReportDataSource reportDataSource) {
			WriteReportHeader(stream, reportDataSource.Header);
			WriteReportColumns(stream, reportDataSource.ReportColumns);
			stream.Write(reportDataSource.TargetTitleColumnHeader);
			stream.Write(reportDataSource.ShowSpeedBarCharts);

			// DriverUnitReports is not swapped for an empty array, so a null list is left to
			// WriteNullableArray.
			stream.WriteNullableArray(reportDataSource.DriverUnitReports, WriteUnitDriverReport);
			WriteTitles(stream, reportDataSource.Titles);
			
			stream.Write(reportDataSource.NeedDetailedAccelerations);
			stream.Write(reportDataSource.NeedDetailedAllowedSpeedOverdrafts);
			stream.Write(reportDataSource.NeedDetailedBrakings);
			stream.Write(reportDataSource.NeedDetailedCriticalEngineSpeed);
			stream.Write(reportDataSource.NeedDetailedCriticalSpeedOverdrafts);
			stream.Write(reportDataSource.NeedDetailedMovingWithoutBeams);
			stream.Write(reportDataSource.NeedDetailedMovingWithoutSeatBelt);

			stream.Write(reportDataSource.NeedDetailedRotationsLeft);
			stream.Write(reportDataSource.NeedDetailedRotationsRight);
		}

		/// <summary>
		/// Defiances come before the target id and use the non-nullable WriteArray, so a null list
		/// is first replaced by an empty array.
		/// </summary>
		private static void WriteUnitDriverReport(SerializationStream stream, RmsdReportTarget report) {
			stream.WriteArray(report.Defiances ?? new RmsdDefiance[0], WriteDefiance);
			stream.Write(report.TargetId);
			stream.Write(report.TargetTitle);
			stream.Write(report.AggregatedObjects);
			// Summary may be null here; only WriteNullableClass shields WriteSummary, which
			// dereferences it directly.
			stream.WriteNullableClass(report.Summary, WriteSummary);
			stream.Write(report.SpeedBarChart);
		}

		/// <summary>
		/// Writes 35 values in a fixed order. Speed-overdraft figures come first, then the time
		/// percentages, the per-100-km rates with their counts, the engine-speed figures, the
		/// quality marks, and finally IsTotal, the two time-without values, the comment and the
		/// movement duration. A reader must copy this order, not infer it from property names.
		/// </summary>
		private static void WriteSummary(SerializationStream stream, RmsdReportTargetSummary summary) {
			stream.Write(summary.Distance);
			stream.Write(summary.AllowedSpeedOverdraftsPercentage);
			stream.Write(summary.AllowedSpeedOverdraftsCount);
			stream.Write(summary.AllowedSpeedOverdrafts);
			stream.Write(summary.CriticalSpeedOverdraftsPercentage);
			stream.Write(summary.CriticalSpeedOverdraftsCount);
			stream.Write(summary.CriticalSpeedOverdrafts);
			stream.Write(summary.TimeWithoutBeamsPercentage);
			stream.Write(summary.TimeWithoutSeatBeltPercentage);
			stream.Write(summary.AccelerationsPer100Km);
			stream.Write(summary.AccelerationsCount);
			stream.Write(summary.BrakingsPer100Km);
			stream.Write(summary.BrakingsCount);
			stream.Write(summary.RotationsLeftPer100Km);
			stream.Write(summary.RotationsLeftCount);
			stream.Write(summary.RotationsRightPer100Km);
			stream.Write(summary.RotationsRightCount);
			stream.Write(summary.HighEngineSpeedPerHour);
			stream.Write(summary.HighEngineSpeedCount);
			stream.Write(summary.DrivingSafetyQuality);
			stream.Write(summary.AllowedSpeedRegimeQualityMark);
			stream.Write(summary.CriticalSpeedRegimeQualityMark);
			stream.Write(summary.EngineRevolutionsQualityMark);
			stream.Write(summary.AccelerationsQualityMark);
			stream.Write(summary.BrakingsQualityMark);
			stream.Write(summary.SeatBeltQualityMark);
			stream.Write(summary.BeamsQualityMark);
			stream.Write(summary.DrivingSafetyMark);
			stream.Write(summary.RotationsLeftQualityMark);
			stream.Write(summary.RotationsRightQualityMark);
			stream.Write(summary.IsTotal);
			stream.Write(summary.TimeWithoutBeams);
			stream.Write(summary.TimeWithoutSeatBelt);
			stream.Write(summary.MarkAnalysisComment);
			stream.Write(summary.MovementDuration);
		}

		/// <summary>
		/// Writes nine values per defiance, from DefianceId to SessionObject. Unlike
		/// WriteDefianceInfo, DefianceType is written here without a byte cast.
		/// </summary>
		private static void WriteDefiance(SerializationStream stream, RmsdDefiance defiance) {
			stream.Write(defiance.DefianceId);
			stream.Write(defiance.DefianceName);
			stream.Write(defiance.DefianceType);
			stream.Write(defiance.Profile);
			stream.Write(defiance.Address);
			stream.Write(defiance.Value);
			stream.Write(defiance.DateTimeBegin);
			stream.Write(defiance.Duration);
			stream.Write(defiance.SessionObject);
		}

		/// <summary>
		/// Writes forty caption strings, one per position, and the Russian inline comments give
		/// each caption's wording. The order is not grouped by subject, so a reader must follow
		/// this sequence exactly, including the last two captions after the chart.
		/// </summary>
		private static void WriteTitles(SerializationStream stream, RmsdReportTitles titles) {
			// Отчет безопасности вождения
			stream.Write(titles.Report_Title);

			// Техподдержка
			stream.Write(titles.Footer_Support);

			// Период действия
			stream.Write(titles.UnitReportData_Period);

			// Объект
			stream.Write(titles.UnitReportData_Object);

			// С
			stream.Write(titles.UnitReportData_ReportPeriod_From);

			// По
			stream.Write(titles.UnitReportData_ReportPeriod_To);

			// Пользователь
			stream.Write(titles.UnitReportData_User);

			// Список отклонений
			stream.Write(titles.Header_DefiancesList);

			// Нажмите правую кнопку мыши для вывода расширенного меню
			stream.Write(titles.UnitTooltip);

			// Качество
			stream.Write(titles.Header_Quality);

			// Событие отклонения
			stream.Write(titles.Header_DefianceEvent);

			// Профиль
			stream.Write(titles.Header_DefianceProfile);

			// Адрес
			stream.Write(titles.Header_DefianceAddress);

			// Время события
			stream.Write(titles.Header_DefianceDateTimeBegin);

			// Продолжительность
			stream.Write(titles.Header_DefianceDuration);

			// Максимальное значение
			stream.Write(titles.Header_DefianceMaxValue);

			// These three captions, for accelerations per 100 km, time without beams as a
			// percentage and brakings per 100 km, sit between the table headers and the
			// speed-overdraft captions.
			stream.Write(titles.Summary_AccelerationsPer100km);

			stream.Write(titles.Summary_TimeWithoutBeamsPercentage);

			stream.Write(titles.Summary_BrakingsPer100km);

			// % превышения нормативной скорости
			stream.Write(titles.Summary_AllowedSpeedOverdraftsPercentage);

			// Время превыщения нормативной скорости
			stream.Write(titles.Summary_AllowedSpeedOverdraftTime);

			// Кол-во превышения нормативной скорости
			stream.Write(titles.Summary_AllowedSpeedOverdraftsCount);

			// Кол-во превышения события ускорения
			stream.Write(titles.Summary_AccelerationsCount);

			// % превышения критической скорости
			stream.Write(titles.Summary_CriticalSpeedOverdraftsPercentage);

			// Время превыщения критической скорости
			stream.Write(titles.Summary_CriticalSpeedOverdraftTime);

			// Кол-во превышения события торможения
			stream.Write(titles.Summary_BrakingsCount);

			// Кол-во превышения критической скорости
			stream.Write(titles.Summary_CriticalSpeedOverdraftsCount);

			// % времени движения без ремня
			stream.Write(titles.Summary_TimeWithoutSeatBeltPercentage);

			// Кол-во высоких оборотов
			stream.Write(titles.Summary_HighEngineSpeedCount);

			// Пройдено расстояния (км)
			stream.Write(titles.Summary_Distance);

			// Оценка безопасности вождения
			stream.Write(titles.Summary_DrivingSafetyQuality);

			// Суммарные данные
			stream.Write(titles.Summary_Header_TotalData);

			// Время без фар
			stream.Write(titles.Summary_TimeWithoutBeams);

			// Время без ремня
			stream.Write(titles.Summary_TimeWithoutSeatBelt);

			// Высокие обороты
			stream.Write(titles.Summary_HighEngineSpeedPerHour);

			// Кол-во резких поворотов налево
			stream.Write(titles.Summary_RotationsLeftCount);

			// Кол-во резких поворотов направо
			stream.Write(titles.Summary_RotationsRightCount);

			// Гистограмма превышения скоростного режима
			stream.Write(titles.Chart_SpeedBarChart);

			// Длительность движения
			stream.Write(titles.Summary_MovementDuration);

			// Объект отклонения
			stream.Write(titles.Header_DefianceSessionObject);
		}

		/// <summary>
		/// Both writers are created once per RmsdReportWriter and reused by every call on it. Apart
		/// from constants, they are the only state this class holds.
		/// </summary>
		private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
		private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();
	}
}
