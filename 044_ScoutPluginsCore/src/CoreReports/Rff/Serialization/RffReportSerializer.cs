/*
 * Binary serialization of the fuel-rate report and its settings over DeserializationStream and
 * SerializationStream. RffReportSerializer hands out one reader and one writer, and each of them
 * covers both the concrete types and the IReport and IReportSettings interfaces. The writer puts a
 * version number before each report body and each settings body, and the reader accepts only
 * version 1, throwing SerializationException otherwise. The reader rebuilds every field in exactly
 * the order the writer emits it, so both sides must change together. Headers, columns and charts
 * are passed through CustomSerializer to their own readers and writers.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Charts.Serialization;
using Scout.Plugins.Core.CoreReports.Prr;
using Scout.Plugins.Core.CoreReports.Rff;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rff.Serialization
{
	public class RffReportSerializer : IReportSerializer
	{
		/// <summary>
		/// The getters return these same two instances on every call; the reader serves both report
		/// and settings reading, and the writer serves both report and settings writing.
		/// </summary>
		private readonly RffReportReader _reader = new RffReportReader();
		private readonly RffReportWriter _writer = new RffReportWriter();

		public ICustomReader<Reports.IReport> GetReportReader()
		{
			return this._reader;
		}

		public ICustomWriter<Reports.IReport> GetReportWriter()
		{
			return this._writer;
		}

		public ICustomWriter<Reports.Settings.IReportSettings> GetSettingsWriter()
		{
			return this._writer;
		}

		public ICustomReader<Reports.Settings.IReportSettings> GetSettingsReader()
		{
			return this._reader;
		}
	}


	public class RffReportReader : 
		ICustomReader<RffReport>,
		ICustomReader<Reports.IReport>,
		ICustomReader<global::Scout.Plugins.Core.CoreReports.Rff.RffReportSettings>,
		ICustomReader<Reports.Settings.IReportSettings>
	{
		private readonly ChartReader _chartReader = new ChartReader();
		private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
		private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

		#region Implementation of ICustomReader<RffReport>

		/// <summary>
		/// ReadNullableClass handles the null marker, so only a report that is present reaches the
		/// version check in ReadReport.
		/// </summary>
		public RffReport Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadReport);
		}

		private RffReport ReadReport(DeserializationStream stream)
		{
			// The version is the first value of the body, matching what WriteReport writes before
			// the data source. Supporting a new version means adding a branch here and raising
			// ReportVersion in the writer.
			int version = stream.ReadInt32();
			if (version == 1)
				return ReadReportV1(stream);
			throw new System.Runtime.Serialization.SerializationException();
		}

		private RffReport ReadReportV1(DeserializationStream stream)
		{
			// The data source comes first, then the per-unit chart collections, mirroring
			// WriteReport. Because the writer swaps a null chart array for an empty one, reports
			// it wrote come back with an empty array rather than null.
			var reportDataSource = stream.ReadNullableClass(ReadReportDataSourceV1);
			var rffReportCharts = stream.ReadNullableArray(ReadChartCollectionV1);

			return new RffReport(reportDataSource, rffReportCharts);
		}

		private RffReportUnitChartCollection ReadChartCollectionV1(DeserializationStream stream)
		{
			// Object initializer members run in the order written, so UnitId is read before
			// Charts, matching WriteChartCollection.
			return new RffReportUnitChartCollection
			{
				UnitId = stream.ReadInt32(),
				Charts = stream.ReadNullableArray(ReadChartV1)
			};
		}

		private Charts.ChartInfo ReadChartV1(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<Charts.ChartInfo>(this._chartReader, stream);
		}

		private ScoutReportHeader ReadReportHeaderV1(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<ScoutReportHeader>(this._reportHeaderReader, stream);
		}

		private Reports.Settings.ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<Reports.Settings.ReportColumnCollection>(this._reportColumnsReader, stream);
		}

		private RffReportDataSource ReadReportDataSourceV1(DeserializationStream stream)
		{
			// Header, columns, unit reports and unit summaries are read in the order
			// WriteReportDataSource writes them. The two arrays use the non-nullable ReadArray,
			// which pairs with WriteArray on the writer side.
			var reportHeader = ReadReportHeaderV1(stream);
			var reportColumns = ReadReportColumnsV1(stream);
			var unitReports = stream.ReadArray(ReadUnitReportV1);
			var unitSummaries = stream.ReadArray(ReadUnitSensorSummaryV1);
			// Header is set after construction because the constructor takes only the columns and
			// the two arrays.
			return new RffReportDataSource(reportColumns, unitReports, unitSummaries)
				{
					Header = reportHeader
				};
		}

		private RffReportUnit ReadUnitReportV1(DeserializationStream stream)
		{
			// Unit and UnitId are both read as strings here, while RffReportUnitSummary keeps an
			// integer UnitId. The order is name, id, summary, charts, then daily reports.
			return new RffReportUnit
			{
				Unit = stream.ReadString(),
				UnitId = stream.ReadString(),
				UnitSummary = ReadUnitInfoV1(stream),
				UnitCharts = ReadReportImagesV1(stream),
				UnitDailyReports = stream.ReadArray(ReadDailyReportV1)
			};
		}

		private RffReportUnitDay ReadDailyReportV1(DeserializationStream stream)
		{
			// The field order is begin time, summary, day label, weekend flag, end time, then
			// charts, matching WriteDailyReport rather than the declaration order.
			return new RffReportUnitDay()
			{
				BeginDateTime = stream.ReadDateTime(),
				DailyInfo = ReadUnitInfoV1(stream),
				Day = stream.ReadString(),
				IsWeekEnd = stream.ReadBoolean(),
				EndDateTime = stream.ReadDateTime(),
				UnitDailyCharts = ReadReportImagesV1(stream)
			};
		}

		private static RffReportUnitDaySummary ReadUnitInfoV1(DeserializationStream stream)
		{
			// Idle time comes before mileage, as WriteUnitInfo writes it. This same summary shape
			// is read for both the unit total and each day.
			return new RffReportUnitDaySummary
			{
				IdleTime = stream.ReadString(),
				Mileage = stream.ReadString(),
				WorkTime = stream.ReadString(),
				UnitSensorsInfo = stream.ReadArray(ReadSensorInfoV1)
			};
		}

		private static RffReportSensor ReadSensorInfoV1(DeserializationStream stream)
		{
			// All six values are strings, so swapping any two on one side only would quietly put
			// values into the wrong properties instead of failing.
			return new RffReportSensor
				{
					IdleRate = stream.ReadString(),
					MoveRate = stream.ReadString(),
					Title = stream.ReadString(),
					TotalVolume = stream.ReadString(),
					TotalWeight = stream.ReadString(),
					WorkRate = stream.ReadString()
				};
		}

		private static RffReportUnitSummary ReadUnitSensorSummaryV1(DeserializationStream stream)
		{
			// UnitId is the only integer and sits between Title and WorkTime. Moving it on one
			// side only would shift every value read after it.
			return new RffReportUnitSummary
				{
					IdleTime = stream.ReadString(),
					Mileаge = stream.ReadString(),
					RateVolume = stream.ReadString(),
					RateWeight = stream.ReadString(),
					Title = stream.ReadString(),
					UnitId = stream.ReadInt32(),
					WorkTime = stream.ReadString()
				};
		}

		/// <summary>
		/// Images are stored as a nullable array, but the writer turns null into an empty array, so
		/// reports it wrote come back with empty rather than null image arrays.
		/// </summary>
		protected RffReportImage[] ReadReportImagesV1(DeserializationStream stream)
		{
			return stream.ReadNullableArray(ReadReportImageV1);
		}

		private static RffReportImage ReadReportImageV1(DeserializationStream stream)
		{
			return new RffReportImage
			{
				ImageBytes = stream.ReadByteArray(),
				ImageTitle = stream.ReadString()
			};
		}

		#endregion

		#region Implementation ICustomReader<RffReportSettings>

		/// <summary>
		/// This method has no null handling of its own; the two interface Read methods wrap it in
		/// ReadNullableClass.
		/// </summary>
		public RffReportSettings ReadSettings(DeserializationStream stream)
		{
			int version = stream.ReadInt32();
			if (version == 1)
				return ReadSettingsV1(stream);
			throw new System.Runtime.Serialization.SerializationException();
		}

		private static RffReportSettings ReadSettingsV1(DeserializationStream stream)
		{
			// The four flags are read in the order WriteSettings emits them after the version.
			return new RffReportSettings
			{
				ShowDailyResult = stream.ReadBoolean(),
				ShowGraphics = stream.ReadBoolean(),
				ShowOnlyTotalResult = stream.ReadBoolean(),
				ShowFuelRates = stream.ReadBoolean()
			};
		}

		RffReportSettings ICustomReader<RffReportSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadSettings);
		}

		Reports.Settings.IReportSettings ICustomReader<Reports.Settings.IReportSettings>.Read(DeserializationStream stream)
		{
			// Both settings interfaces share this path, so a settings value that is present always
			// comes back as RffReportSettings.
			return stream.ReadNullableClass(ReadSettings);
		}

		Reports.IReport ICustomReader<Reports.IReport>.Read(DeserializationStream stream)
		{
			return Read(stream);
		}
		#endregion
	}

	public class RffReportWriter :
		ICustomWriter<RffReport>,
		ICustomWriter<Reports.IReport>,
		ICustomWriter<RffReportSettings>,
		ICustomWriter<Reports.Settings.IReportSettings>
	{
		/// <summary>
		/// These versions are written ahead of the settings and report bodies. The reader accepts
		/// only 1 for each, so raising one needs a matching branch in the reader.
		/// </summary>
		public static readonly int SettingsVersion = 1;
		public static readonly int ReportVersion = 1;

		private readonly ChartWriter _chartWriter = new ChartWriter();
		private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
		private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();

		public void Write(SerializationStream stream, RffReport data)
		{
			stream.WriteNullableClass(data, WriteReport);
		}

		public void Write(SerializationStream stream, Reports.IReport data)
		{
			// Any IReport that is not an RffReport becomes null through the as cast and is written
			// as a null marker.
			var report = data as RffReport;
			Write(stream, report);
		}

		private void WriteReport(SerializationStream stream, RffReport report)
		{
			stream.Write(ReportVersion);

			// DataSource may be null and is written with a marker. A null Charts array is written
			// as an empty array, not as a null marker.
			stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
			stream.WriteNullableArray(report.Charts ?? new RffReportUnitChartCollection[0], WriteChartCollection);
		}

		private void WriteChartCollection(SerializationStream stream, RffReportUnitChartCollection chartCollection)
		{
			stream.Write(chartCollection.UnitId);
			stream.WriteNullableArray(chartCollection.Charts ?? new Charts.ChartInfo[0], WriteChart);
		}

		private void WriteChart(SerializationStream stream, Charts.ChartInfo chartInfo)
		{
			CustomSerializer.Instance.Serialize(this._chartWriter, stream, chartInfo);
		}

		private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
		{
			CustomSerializer.Instance.Serialize(this._reportHeaderWriter, stream, reportHeader);
		}

		private void WriteReportColumns(SerializationStream stream, Reports.Settings.ReportColumnCollection reportColumns)
		{
			CustomSerializer.Instance.Serialize(this._reportColumnsWriter, stream, reportColumns);
		}

		private void WriteReportDataSource(SerializationStream stream, RffReportDataSource reportDataSource)
		{
			// The header and columns go through their own writers, and the unit reports and
			// summaries use WriteArray, which the reader pairs with ReadArray.
			WriteReportHeader(stream, reportDataSource.Header);
			WriteReportColumns(stream, reportDataSource.ReportColumns);
			stream.WriteArray(reportDataSource.UnitReports, WriteUnitReport);
			stream.WriteArray(reportDataSource.ReportSummary, WriteUnitSensorSummary);
		}

		private void WriteUnitReport(SerializationStream stream, RffReportUnit report)
		{
			stream.Write(report.Unit);
			stream.Write(report.UnitId);
			// WriteUnitInfo reads the members of the summary directly, so UnitSummary must be
			// non-null here, and the same holds for DailyInfo in WriteDailyReport.
			WriteUnitInfo(stream, report.UnitSummary);
			WriteReportImages(stream, report.UnitCharts);
			stream.WriteArray(report.UnitDailyReports, WriteDailyReport);
		}

		private void WriteDailyReport(SerializationStream stream, RffReportUnitDay report)
		{
			stream.Write(report.BeginDateTime);
			WriteUnitInfo(stream, report.DailyInfo);
			stream.Write(report.Day);
			stream.Write(report.IsWeekEnd);
			stream.Write(report.EndDateTime);
			WriteReportImages(stream, report.UnitDailyCharts);
		}

		private void WriteUnitInfo(SerializationStream stream, RffReportUnitDaySummary unitInfo)
		{
			stream.Write(unitInfo.IdleTime);
			stream.Write(unitInfo.Mileage);
			stream.Write(unitInfo.WorkTime);
			stream.WriteArray(unitInfo.UnitSensorsInfo, WriteSensorInfo);
		}

		private void WriteSensorInfo(SerializationStream stream, RffReportSensor sensorInfo)
		{
			stream.Write(sensorInfo.IdleRate);
			stream.Write(sensorInfo.MoveRate);
			stream.Write(sensorInfo.Title);
			stream.Write(sensorInfo.TotalVolume);
			stream.Write(sensorInfo.TotalWeight);
			stream.Write(sensorInfo.WorkRate);
		}

		private void WriteUnitSensorSummary(SerializationStream stream, RffReportUnitSummary summary)
		{
			stream.Write(summary.IdleTime);
			stream.Write(summary.Mileаge);
			stream.Write(summary.RateVolume);
			stream.Write(summary.RateWeight);
			stream.Write(summary.Title);
			stream.Write(summary.UnitId);
			stream.Write(summary.WorkTime);
		}

		protected void WriteReportImages(SerializationStream stream, RffReportImage[] reportImages)
		{
			// Null is replaced by an empty array before writing, so this method never emits the
			// null marker of the nullable array.
			stream.WriteNullableArray(reportImages ?? new RffReportImage[0], WriteReportImage);
		}

		private static void WriteReportImage(SerializationStream stream, RffReportImage image)
		{
			stream.Write(image.ImageBytes);
			stream.Write(image.ImageTitle);
		}

		public void Write(SerializationStream stream, RffReportSettings data )
		{
			// Null settings are written as a bare null marker with no version; otherwise
			// WriteSettings writes the version and then the four flags.
			stream.WriteNullableClass(data, WriteSettings);
		}

		private void WriteSettings(SerializationStream stream, RffReportSettings settings)
		{
			stream.Write(SettingsVersion);
			stream.Write(settings.ShowDailyResult);
			stream.Write(settings.ShowGraphics);
			stream.Write(settings.ShowOnlyTotalResult);
			stream.Write(settings.ShowFuelRates);
		}

		void ICustomWriter<Reports.Settings.IReportSettings>.Write(SerializationStream stream, Reports.Settings.IReportSettings data)
		{
			// Settings of any IReportSettings type other than RffReportSettings become null
			// through the as cast and are written as a null marker.
			stream.WriteNullableClass(data as RffReportSettings, WriteSettings);
		}
	}
}
