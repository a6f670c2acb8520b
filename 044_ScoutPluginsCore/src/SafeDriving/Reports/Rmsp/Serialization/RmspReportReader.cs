/*
 * Rebuilds RMSP reports and their settings from a DeserializationStream, and acts as a custom
 * reader for both the concrete types and their IReport and IReportSettings interfaces. A report is
 * a nullable wrapper around a data source whose body begins with an Int32 version.
 * ReadReportDataSource uses that version to pick one of six layout readers; each reads the shared
 * header and column collection through CustomSerializer, then a fixed sequence of strings,
 * per-target arrays and titles. Settings follow the same pattern, with their own version number
 * and three layouts. Every reader takes fields in the exact order the stream holds them, so the
 * sequence of calls is itself the format.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp.Serialization
{
	/// <summary>
	/// Implements four reader interfaces so one instance can serve RmspReport, IReport,
	/// RmspReportSettings and IReportSettings. The two report entry points share ReadReport and the
	/// two settings entry points share ReadSettings, so a stream decodes the same way whichever
	/// interface type the caller asks for.
	/// </summary>
	public class RmspReportReader : ICustomReader<RmspReport>, ICustomReader<IReport>, ICustomReader<RmspReportSettings>, ICustomReader<IReportSettings>
	{
		/// <summary>
		/// Equals the highest report version ReadReportDataSource dispatches on. Settings versions
		/// are numbered separately and go up to 4 in ReadSettings, so this value does not describe
		/// settings.
		/// </summary>
		public const Int32 MaxSupportedReportVersion = 5;

		/// <summary>
		/// Public entry point for the concrete report type; passes ReadReport to the stream's
		/// ReadNullableClass as the reader for the report body.
		/// </summary>
		public RmspReport Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadReport);
		}

		/// <summary>
		/// Explicit implementation for the IReport interface; reads exactly as the public Read does
		/// and returns the RmspReport typed as its interface.
		/// </summary>
		IReport ICustomReader<IReport>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadReport);
		}

		/// <summary>
		/// Explicit settings entry point. This one and the IReportSettings one both wrap the public
		/// ReadSettings in ReadNullableClass, so a caller that invokes ReadSettings directly skips
		/// that wrapping and must be positioned where the settings version starts.
		/// </summary>
		RmspReportSettings ICustomReader<RmspReportSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadSettings);
		}

		/// <summary>
		/// Same path as the RmspReportSettings reader, returned as the interface type.
		/// </summary>
		IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadSettings);
		}

		/// <summary>
		/// Body of a report once the outer ReadNullableClass call has handed over. The data source
		/// goes through ReadNullableClass again, so nullable handling is applied at both the report
		/// level and the data source level before the version number is reached.
		/// </summary>
		private RmspReport ReadReport(DeserializationStream stream)
		{
			var RD = stream.ReadNullableClass(ReadReportDataSource);
			// The RmspReport is built around whatever ReadNullableClass yielded for the data
			// source.
			return new RmspReport(RD);
		}

		//читает структуру с базовыи и информацией и заголовками столбцов
		private ScoutReportHeader ReadReportHeader(DeserializationStream stream)
		{
			
			// Delegates to the shared header reader through the CustomSerializer singleton; every
			// data source version calls this first, before the columns.
			return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
		}

		/// <summary>
		/// Чтение коллекции заголовков столбцов
		/// проверка происходи внутри с учетом версии
		/// </summary>
		private ReportColumnCollection ReadReportColumns(DeserializationStream stream)
		{
			// Same delegation pattern using the column reader field; every data source version
			// calls this right after the header.
			return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
		}

		/// <summary>
		/// Created once with this RmspReportReader and reused by every ReadReportColumns call made
		/// on it.
		/// </summary>
		private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
		/// <summary>
		/// Likewise created once and reused by every ReadReportHeader call.
		/// </summary>
		private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

		/// <summary>
		/// Reads the layout version and dispatches to the reader for that layout. Versions 1 to 5
		/// are matched exactly; anything below 1, meaning 0 or any negative, takes the V0 path;
		/// anything above 5 throws. For example, version 3 goes to ReadRmspReportDataSourceV3,
		/// version -2 to V0, and version 6 to the exception.
		/// </summary>
		private RmspReportDataSource ReadReportDataSource(DeserializationStream stream)
		{
			// The version is the first Int32 inside the data source, and the layout readers below
			// begin directly at the header without reading it again.
			Int32 version = stream.ReadInt32();
			if (version == 5)
			{
				return ReadRmspReportDataSourceV5(stream);
			}
			if (version == 4)
			{
				return ReadRmspReportDataSourceV4(stream);
			}
			if (version == 3)
			{
				return ReadRmspReportDataSourceV3(stream);
			}
			if (version == 2)
			{
				return ReadRmspReportDataSourceV2(stream);
			}
			if (version == 1)
			{
				return ReadRmspReportDataSourceV1(stream);
			}
			// Catch-all for 0 and negative values. It comes after the exact checks, so no positive
			// version reaches it.
			if (version < 1)
			{
				return ReadRmspReportDataSourceV0(stream);
			}
			// Only versions above 5 reach this point; the message embeds the version that was
			// read.
			throw new SerializationException($"Неизвестная версия отчета RMSP: {version}");
		}

		/// <summary>
		/// Oldest layout: the same field sequence as V1 but with no titles block after the defiance
		/// tooltips. Reading therefore stops where V1 would begin its titles.
		/// </summary>
		private RmspReportDataSource ReadRmspReportDataSourceV0(DeserializationStream stream)
		{
			// Header then columns, the same opening as every later version.
			var header = ReadReportHeader(stream);
			var reportColumns = ReadReportColumns(stream);

			// The target title column header comes before the target array in every version, so it
			// is read here even though the initializer below assigns UnitDriverReports first.
			var targetTitleColumnHeader = stream.ReadString();
			// V0 targets use the V1 target reader, so their profiles have no rotation fields and
			// their objects have no state number.
			var driverReports = stream.ReadNullableArray(ReadUnitDriverReportV1);
			// The ten strings from here to defiancesCellTooltip appear in the same order in every
			// version: two type names, two id strings, then three header and cell tooltip pairs.
			var targetType = stream.ReadString();
			var aggregatedObjectsType = stream.ReadString();
			var targetIds = stream.ReadString();
			var allAggregatedObjectsIds = stream.ReadString();
			var targetHeaderTooltip = stream.ReadString();
			var targetCellTooltip = stream.ReadString();
			var aggregatedObjectsHeaderTooltip = stream.ReadString();
			var aggregatedObjectsCellTooltip = stream.ReadString();
			var defiancesHeaderTooltip = stream.ReadString();
			var defiancesCellTooltip = stream.ReadString();

			// This layout carries no titles, so Titles gets a freshly constructed RmspReportTitles
			// with whatever defaults that type's constructor sets.
			var titles = new RmspReportTitles();
			return new RmspReportDataSource
			{
				Header = header,
				ReportColumns = reportColumns,
				UnitDriverReports = driverReports,
				TargetTitleColumnHeader = targetTitleColumnHeader,
				TargetType = targetType,
				AggregatedObjectsType = aggregatedObjectsType,
				TargetIds = targetIds,
				AllAggregatedObjectsIds = allAggregatedObjectsIds,
				TargetHeaderTooltip = targetHeaderTooltip,
				TargetCellTooltip = targetCellTooltip,
				AggregatedObjectsHeaderTooltip = aggregatedObjectsHeaderTooltip,
				AggregatedObjectsCellTooltip = aggregatedObjectsCellTooltip,
				DefiancesHeaderTooltip = defiancesHeaderTooltip,
				DefiancesCellTooltip = defiancesCellTooltip,
				Titles = titles
			};
		}

		/// <summary>
		/// Differs from V0 only by the trailing titles block; targets still use the V1 reader.
		/// </summary>
		private RmspReportDataSource ReadRmspReportDataSourceV1(DeserializationStream stream)
		{
			var header = ReadReportHeader(stream);
			var reportColumns = ReadReportColumns(stream);
			var targetTitleColumnHeader = stream.ReadString();
			var driverReports = stream.ReadNullableArray(ReadUnitDriverReportV1);
			var targetType = stream.ReadString();
			var aggregatedObjectsType = stream.ReadString();
			var targetIds = stream.ReadString();
			var allAggregatedObjectsIds = stream.ReadString();
			var targetHeaderTooltip = stream.ReadString();
			var targetCellTooltip = stream.ReadString();
			var aggregatedObjectsHeaderTooltip = stream.ReadString();
			var aggregatedObjectsCellTooltip = stream.ReadString();
			var defiancesHeaderTooltip = stream.ReadString();
			var defiancesCellTooltip = stream.ReadString();
			// Titles come last, after all ten descriptive strings; ReadTitles consumes 43 strings.
			var titles = ReadTitles(stream);

			return new RmspReportDataSource
			{
				Header = header,
				ReportColumns = reportColumns,
				UnitDriverReports = driverReports,
				TargetTitleColumnHeader = targetTitleColumnHeader,
				TargetType = targetType,
				AggregatedObjectsType = aggregatedObjectsType,
				TargetIds = targetIds,
				AllAggregatedObjectsIds = allAggregatedObjectsIds,
				TargetHeaderTooltip = targetHeaderTooltip,
				TargetCellTooltip = targetCellTooltip,
				AggregatedObjectsHeaderTooltip = aggregatedObjectsHeaderTooltip,
				AggregatedObjectsCellTooltip = aggregatedObjectsCellTooltip,
				DefiancesHeaderTooltip = defiancesHeaderTooltip,
				DefiancesCellTooltip = defiancesCellTooltip,
				Titles = titles
			};
		}

		/// <summary>
		/// Same outer layout as V1, including the 43-string ReadTitles block. The only change is
		/// that targets and their profiles use the V2 readers.
		/// </summary>
		private RmspReportDataSource ReadRmspReportDataSourceV2(DeserializationStream stream)
		{
			var header = ReadReportHeader(stream);
			var reportColumns = ReadReportColumns(stream);

			var targetTitleColumnHeader = stream.ReadString();
			// Using ReadUnitDriverReportV2 is what adds the rotation fields to each profile in
			// this version.
			var driverReports = stream.ReadNullableArray(ReadUnitDriverReportV2);
			var targetType = stream.ReadString();
			var aggregatedObjectsType = stream.ReadString();
			var targetIds = stream.ReadString();
			var allAggregatedObjectsIds = stream.ReadString();
			var targetHeaderTooltip = stream.ReadString();
			var targetCellTooltip = stream.ReadString();
			var aggregatedObjectsHeaderTooltip = stream.ReadString();
			var aggregatedObjectsCellTooltip = stream.ReadString();
			var defiancesHeaderTooltip = stream.ReadString();
			var defiancesCellTooltip = stream.ReadString();
			var titles = ReadTitles(stream);

			return new RmspReportDataSource
			{
				Header = header,
				ReportColumns = reportColumns,
				UnitDriverReports = driverReports,
				TargetTitleColumnHeader = targetTitleColumnHeader,
				TargetType = targetType,
				AggregatedObjectsType = aggregatedObjectsType,
				TargetIds = targetIds,
				AllAggregatedObjectsIds = allAggregatedObjectsIds,
				TargetHeaderTooltip = targetHeaderTooltip,
				TargetCellTooltip = targetCellTooltip,
				AggregatedObjectsHeaderTooltip = aggregatedObjectsHeaderTooltip,
				AggregatedObjectsCellTooltip = aggregatedObjectsCellTooltip,
				DefiancesHeaderTooltip = defiancesHeaderTooltip,
				DefiancesCellTooltip = defiancesCellTooltip,
				Titles = titles
			};
		}

		/// <summary>
		/// Title block for versions 1 and 2: 43 strings assigned in initializer order. C# evaluates
		/// initializers top to bottom, so the order of these assignments is the read order. The
		/// rotation headers come after the driving quality evaluation header, and version 1 reads
		/// them too, even though V1 profiles carry no rotation values.
		/// </summary>
		private static RmspReportTitles ReadTitles(DeserializationStream stream)
		{
			return new RmspReportTitles
			{
				Footer_Support = stream.ReadString(),
				Report_Title = stream.ReadString(),
				MainReportData_Period = stream.ReadString(),
				MainReportData_User = stream.ReadString(),
				MainReportData_Period_From = stream.ReadString(),
				MainReportData_Period_To = stream.ReadString(),
				Header_StateNumberHeader = stream.ReadString(),
				Header_UnitInfoSuperHeader = stream.ReadString(),
				Header_UnitTypeHeader = stream.ReadString(),
				Header_UnitOwnerHeader = stream.ReadString(),
				Header_UnitDescriptionHeader = stream.ReadString(),
				Header_DefiancePlaceHeader = stream.ReadString(),
				Header_MovingParametersSuperHeader = stream.ReadString(),
				Header_DistanceHeader = stream.ReadString(),
				Header_MaxSpeedHeader = stream.ReadString(),
				Header_DefiancesStatisticsSuperHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftTotalTimeHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftPercentsHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftTimesHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftTotalTimeHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftPercentsHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftTimesHeader = stream.ReadString(),
				Header_SeatBeltHeader = stream.ReadString(),
				Header_BeamsHeader = stream.ReadString(),
				Header_BrackingsHeader = stream.ReadString(),
				Header_AccelerationsHeader = stream.ReadString(),
				Header_EngineRevolutionsHeader = stream.ReadString(),
				Header_DrivingQualitySuperHeader = stream.ReadString(),
				Header_SpeedRegimeQualityHeader = stream.ReadString(),
				Header_SeatBeltQualityHeader = stream.ReadString(),
				Header_BeamsQualityHeader = stream.ReadString(),
				Header_BrakingsQualityHeader = stream.ReadString(),
				Header_AccelerationsQualityHeader = stream.ReadString(),
				Header_EngineRevolutionsQualityHeader = stream.ReadString(),
				Header_DrivingQualityEvaluationHeader = stream.ReadString(),
				Header_RotationsLeftHeader = stream.ReadString(),
				Header_RotationsLeftQualityHeader = stream.ReadString(),
				Header_RotationsRightHeader = stream.ReadString(),
				Header_RotationsRightQualityHeader = stream.ReadString(),
				Header_ColumnDriversHeader = stream.ReadString(),
				Header_ColumnUnitsHeader = stream.ReadString()
			};
		}

		/// <summary>
		/// Per-target record shared by the V0 and V1 data sources: four identifying strings, then a
		/// nullable array of speed profile rows read with the V1 profile reader.
		/// </summary>
		private static RmspReportTarget ReadUnitDriverReportV1(DeserializationStream stream)
		{
			// Initializer order is read order: id, title, state number, aggregated object ids,
			// then profiles.
			return new RmspReportTarget
			{
				TargetId = stream.ReadString(),
				TargetTitle = stream.ReadString(),
				StateNumber = stream.ReadString(),
				AggregatedObjectsIds = stream.ReadString(),
				SpeedProfileReports = stream.ReadNullableArray(ReadSpeedProfileReportV1)
			};
		}

		/// <summary>
		/// Version 1 profile row: 23 strings, then seven Int32 marks, a Boolean total flag and the
		/// aggregated objects array.
		/// </summary>
		private static RmspReportProfile ReadSpeedProfileReportV1(DeserializationStream stream)
		{
			// The marks follow their own order (speed regime, engine revolutions, accelerations,
			// brakings, seat belt, beams, driving safety), which is not the order of the matching
			// quality strings above them. Each block must match the writer on its own terms.
			// Aggregated objects use ReadArray rather than the ReadNullableArray used for profiles
			// one level up.
			return new RmspReportProfile
			{
				ProfileName = stream.ReadString(),
				Distance = stream.ReadString(),
				MaxSpeed = stream.ReadString(),
				AllowedSpeedOverdrafts = stream.ReadString(),
				AllowedSpeedOverdraftsTotalTime = stream.ReadString(),
				AllowedSpeedOverdraftsPercents = stream.ReadString(),
				AllowedSpeedOverdraftsTimes = stream.ReadString(),
				CriticalSpeedOverdrafts = stream.ReadString(),
				CriticalSpeedOverdraftsTotalTime = stream.ReadString(),
				CriticalSpeedOverdraftsPercents = stream.ReadString(),
				CriticalSpeedOverdraftsTimes = stream.ReadString(),
				TimeWithoutBeamsPercentage = stream.ReadString(),
				TimeWithoutSeatBeltPercentage = stream.ReadString(),
				AccelerationsPer100Km = stream.ReadString(),
				BrakingsPer100Km = stream.ReadString(),
				HighEngineSpeedPerHour = stream.ReadString(),
				SpeedQuality = stream.ReadString(),
				AccelerationsQuality = stream.ReadString(),
				BrakingQuality = stream.ReadString(),
				EngineSpeedQuality = stream.ReadString(),
				BeamsQuality = stream.ReadString(),
				SeatBeltQuality = stream.ReadString(),
				DrivingSafetyQuality = stream.ReadString(),

				SpeedRegimeQualityMark = stream.ReadInt32(),
				EngineRevolutionsQualityMark = stream.ReadInt32(),
				AccelerationsQualityMark = stream.ReadInt32(),
				BrakingsQualityMark = stream.ReadInt32(),
				SeatBeltQualityMark = stream.ReadInt32(),
				BeamsQualityMark = stream.ReadInt32(),
				DrivingSafetyMark = stream.ReadInt32(),

				IsTotal = stream.ReadBoolean(),

				AggregatedObjects = stream.ReadArray(ReadObject)
			};
		}

		/// <summary>
		/// Version 2 target: identical to the V1 target except that profiles are read with
		/// ReadSpeedProfileReportV2.
		/// </summary>
		private static RmspReportTarget ReadUnitDriverReportV2(DeserializationStream stream)
		{
			return new RmspReportTarget
			{
				TargetId = stream.ReadString(),
				TargetTitle = stream.ReadString(),
				StateNumber = stream.ReadString(),
				AggregatedObjectsIds = stream.ReadString(),
				SpeedProfileReports = stream.ReadNullableArray(ReadSpeedProfileReportV2)
			};
		}

		/// <summary>
		/// Version 2 profile row: V1's row with rotation fields inserted at three points, giving 27
		/// strings and nine Int32 marks.
		/// </summary>
		private static RmspReportProfile ReadSpeedProfileReportV2(DeserializationStream stream)
		{
			// Left and right rotations per 100 km follow the brakings rate; their two quality
			// strings follow the driving safety quality; their two marks follow the driving safety
			// mark. The rest matches V1, ending with the total flag and the objects read by
			// ReadObject.
			return new RmspReportProfile
			{
				ProfileName = stream.ReadString(),
				Distance = stream.ReadString(),
				MaxSpeed = stream.ReadString(),
				AllowedSpeedOverdrafts = stream.ReadString(),
				AllowedSpeedOverdraftsTotalTime = stream.ReadString(),
				AllowedSpeedOverdraftsPercents = stream.ReadString(),
				AllowedSpeedOverdraftsTimes = stream.ReadString(),
				CriticalSpeedOverdrafts = stream.ReadString(),
				CriticalSpeedOverdraftsTotalTime = stream.ReadString(),
				CriticalSpeedOverdraftsPercents = stream.ReadString(),
				CriticalSpeedOverdraftsTimes = stream.ReadString(),
				TimeWithoutBeamsPercentage = stream.ReadString(),
				TimeWithoutSeatBeltPercentage = stream.ReadString(),
				AccelerationsPer100Km = stream.ReadString(),
				BrakingsPer100Km = stream.ReadString(),
				RotationsLeftPer100Km = stream.ReadString(),
				RotationsRightPer100Km = stream.ReadString(),
				HighEngineSpeedPerHour = stream.ReadString(),
				SpeedQuality = stream.ReadString(),
				AccelerationsQuality = stream.ReadString(),
				BrakingQuality = stream.ReadString(),
				EngineSpeedQuality = stream.ReadString(),
				BeamsQuality = stream.ReadString(),
				SeatBeltQuality = stream.ReadString(),
				DrivingSafetyQuality = stream.ReadString(),
				RotationsLeftQuality = stream.ReadString(),
				RotationsRightQuality = stream.ReadString(),

				SpeedRegimeQualityMark = stream.ReadInt32(),
				EngineRevolutionsQualityMark = stream.ReadInt32(),
				AccelerationsQualityMark = stream.ReadInt32(),
				BrakingsQualityMark = stream.ReadInt32(),
				SeatBeltQualityMark = stream.ReadInt32(),
				BeamsQualityMark = stream.ReadInt32(),
				DrivingSafetyMark = stream.ReadInt32(),
				RotationsLeftQualityMark = stream.ReadInt32(),
				RotationsRightQualityMark = stream.ReadInt32(),

				IsTotal = stream.ReadBoolean(),

				AggregatedObjects = stream.ReadArray(ReadObject)
			};
		}

		/// <summary>
		/// Aggregated object for V0, V1 and V2 data: four strings, the driver flag, then the
		/// numeric id last.
		/// </summary>
		private static RmspReportObject ReadObject(DeserializationStream stream)
		{
			return new RmspReportObject
			{
				ObjectName = stream.ReadString(),
				Description = stream.ReadString(),
				Owner = stream.ReadString(),
				UnitType = stream.ReadString(),
				IsDriver = stream.ReadBoolean(),
				ObjectId = stream.ReadInt32()
			};
		}

		/// <summary>
		/// Same outer layout as V2, except that targets use the V3 readers and titles come from
		/// ReadTitlesV3, which adds one string at the end.
		/// </summary>
		private RmspReportDataSource ReadRmspReportDataSourceV3(DeserializationStream stream)
		{
			var header = ReadReportHeader(stream);
			var reportColumns = ReadReportColumns(stream);

			var targetTitleColumnHeader = stream.ReadString();
			// V3 targets end each profile row with a comment string after the objects array.
			var unitDriverReports = stream.ReadNullableArray(ReadUnitDriverReportV3);
			var targetType = stream.ReadString();
			var aggregatedObjectsType = stream.ReadString();
			var targetIds = stream.ReadString();
			var allAggregatedObjectsIds = stream.ReadString();
			var targetHeaderTooltip = stream.ReadString();
			var targetCellTooltip = stream.ReadString();
			var aggregatedObjectsHeaderTooltip = stream.ReadString();
			var aggregatedObjectsCellTooltip = stream.ReadString();
			var defiancesHeaderTooltip = stream.ReadString();
			var defiancesCellTooltip = stream.ReadString();
			var titles = ReadTitlesV3(stream);

			return new RmspReportDataSource
			{
				Header = header,
				ReportColumns = reportColumns,
				UnitDriverReports = unitDriverReports,
				TargetTitleColumnHeader = targetTitleColumnHeader,
				TargetType = targetType,
				AggregatedObjectsType = aggregatedObjectsType,
				TargetIds = targetIds,
				AllAggregatedObjectsIds = allAggregatedObjectsIds,
				TargetHeaderTooltip = targetHeaderTooltip,
				TargetCellTooltip = targetCellTooltip,
				AggregatedObjectsHeaderTooltip = aggregatedObjectsHeaderTooltip,
				AggregatedObjectsCellTooltip = aggregatedObjectsCellTooltip,
				DefiancesHeaderTooltip = defiancesHeaderTooltip,
				DefiancesCellTooltip = defiancesCellTooltip,
				Titles = titles
			};
		}

		/// <summary>
		/// Same four strings and nullable profile array as earlier targets; only the profile reader
		/// changes.
		/// </summary>
		private static RmspReportTarget ReadUnitDriverReportV3(DeserializationStream stream)
		{
			return new RmspReportTarget
			{
				TargetId = stream.ReadString(),
				TargetTitle = stream.ReadString(),
				StateNumber = stream.ReadString(),
				AggregatedObjectsIds = stream.ReadString(),
				SpeedProfileReports = stream.ReadNullableArray(ReadSpeedProfileReportV3)
			};
		}

		/// <summary>
		/// V2 profile layout plus MarkAnalysisComment, which is read after the aggregated objects
		/// array and so becomes the last field of each row.
		/// </summary>
		private static RmspReportProfile ReadSpeedProfileReportV3(DeserializationStream stream)
		{
			// Everything up to AggregatedObjects matches ReadSpeedProfileReportV2 exactly; the
			// objects use ReadObjectV3 and the comment string follows them.
			return new RmspReportProfile
			{
				ProfileName = stream.ReadString(),
				Distance = stream.ReadString(),
				MaxSpeed = stream.ReadString(),
				AllowedSpeedOverdrafts = stream.ReadString(),
				AllowedSpeedOverdraftsTotalTime = stream.ReadString(),
				AllowedSpeedOverdraftsPercents = stream.ReadString(),
				AllowedSpeedOverdraftsTimes = stream.ReadString(),
				CriticalSpeedOverdrafts = stream.ReadString(),
				CriticalSpeedOverdraftsTotalTime = stream.ReadString(),
				CriticalSpeedOverdraftsPercents = stream.ReadString(),
				CriticalSpeedOverdraftsTimes = stream.ReadString(),
				TimeWithoutBeamsPercentage = stream.ReadString(),
				TimeWithoutSeatBeltPercentage = stream.ReadString(),
				AccelerationsPer100Km = stream.ReadString(),
				BrakingsPer100Km = stream.ReadString(),
				RotationsLeftPer100Km = stream.ReadString(),
				RotationsRightPer100Km = stream.ReadString(),
				HighEngineSpeedPerHour = stream.ReadString(),
				SpeedQuality = stream.ReadString(),
				AccelerationsQuality = stream.ReadString(),
				BrakingQuality = stream.ReadString(),
				EngineSpeedQuality = stream.ReadString(),
				BeamsQuality = stream.ReadString(),
				SeatBeltQuality = stream.ReadString(),
				DrivingSafetyQuality = stream.ReadString(),
				RotationsLeftQuality = stream.ReadString(),
				RotationsRightQuality = stream.ReadString(),

				SpeedRegimeQualityMark = stream.ReadInt32(),
				EngineRevolutionsQualityMark = stream.ReadInt32(),
				AccelerationsQualityMark = stream.ReadInt32(),
				BrakingsQualityMark = stream.ReadInt32(),
				SeatBeltQualityMark = stream.ReadInt32(),
				BeamsQualityMark = stream.ReadInt32(),
				DrivingSafetyMark = stream.ReadInt32(),
				RotationsLeftQualityMark = stream.ReadInt32(),
				RotationsRightQualityMark = stream.ReadInt32(),

				IsTotal = stream.ReadBoolean(),

				AggregatedObjects = stream.ReadArray(ReadObjectV3),

				MarkAnalysisComment = stream.ReadString()
			};
		}

		/// <summary>
		/// Reads the same six fields in the same order as ReadObject.
		/// </summary>
		private static RmspReportObject ReadObjectV3(DeserializationStream stream)
		{
			return new RmspReportObject
			{
				ObjectName = stream.ReadString(),
				Description = stream.ReadString(),
				Owner = stream.ReadString(),
				UnitType = stream.ReadString(),
				IsDriver = stream.ReadBoolean(),
				ObjectId = stream.ReadInt32()
			};
		}

		/// <summary>
		/// The 43 strings of ReadTitles followed by Header_ColumnCommentHeader, 44 in all.
		/// </summary>
		private static RmspReportTitles ReadTitlesV3(DeserializationStream stream)
		{
			return new RmspReportTitles
			{
				Footer_Support = stream.ReadString(),
				Report_Title = stream.ReadString(),
				MainReportData_Period = stream.ReadString(),
				MainReportData_User = stream.ReadString(),
				MainReportData_Period_From = stream.ReadString(),
				MainReportData_Period_To = stream.ReadString(),
				Header_StateNumberHeader = stream.ReadString(),
				Header_UnitInfoSuperHeader = stream.ReadString(),
				Header_UnitTypeHeader = stream.ReadString(),
				Header_UnitOwnerHeader = stream.ReadString(),
				Header_UnitDescriptionHeader = stream.ReadString(),
				Header_DefiancePlaceHeader = stream.ReadString(),
				Header_MovingParametersSuperHeader = stream.ReadString(),
				Header_DistanceHeader = stream.ReadString(),
				Header_MaxSpeedHeader = stream.ReadString(),
				Header_DefiancesStatisticsSuperHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftTotalTimeHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftPercentsHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftTimesHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftTotalTimeHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftPercentsHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftTimesHeader = stream.ReadString(),
				Header_SeatBeltHeader = stream.ReadString(),
				Header_BeamsHeader = stream.ReadString(),
				Header_BrackingsHeader = stream.ReadString(),
				Header_AccelerationsHeader = stream.ReadString(),
				Header_EngineRevolutionsHeader = stream.ReadString(),
				Header_DrivingQualitySuperHeader = stream.ReadString(),
				Header_SpeedRegimeQualityHeader = stream.ReadString(),
				Header_SeatBeltQualityHeader = stream.ReadString(),
				Header_BeamsQualityHeader = stream.ReadString(),
				Header_BrakingsQualityHeader = stream.ReadString(),
				Header_AccelerationsQualityHeader = stream.ReadString(),
				Header_EngineRevolutionsQualityHeader = stream.ReadString(),
				Header_DrivingQualityEvaluationHeader = stream.ReadString(),
				Header_RotationsLeftHeader = stream.ReadString(),
				Header_RotationsLeftQualityHeader = stream.ReadString(),
				Header_RotationsRightHeader = stream.ReadString(),
				Header_RotationsRightQualityHeader = stream.ReadString(),
				Header_ColumnDriversHeader = stream.ReadString(),
				Header_ColumnUnitsHeader = stream.ReadString(),
				Header_ColumnCommentHeader = stream.ReadString()
			};
		}

		/// <summary>
		/// Same outer layout as V3. The differences are in the object reader, which gains a state
		/// number, and in the titles, which gain one more header.
		/// </summary>
		private RmspReportDataSource ReadRmspReportDataSourceV4(DeserializationStream stream)
		{
			var header = ReadReportHeader(stream);
			var reportColumns = ReadReportColumns(stream);

			var targetTitleColumnHeader = stream.ReadString();
			// ReadUnitDriverReportV4 leads to ReadObjectV4 for each aggregated object.
			var unitDriverReports = stream.ReadNullableArray(ReadUnitDriverReportV4);
			var targetType = stream.ReadString();
			var aggregatedObjectsType = stream.ReadString();
			var targetIds = stream.ReadString();
			var allAggregatedObjectsIds = stream.ReadString();
			var targetHeaderTooltip = stream.ReadString();
			var targetCellTooltip = stream.ReadString();
			var aggregatedObjectsHeaderTooltip = stream.ReadString();
			var aggregatedObjectsCellTooltip = stream.ReadString();
			var defiancesHeaderTooltip = stream.ReadString();
			var defiancesCellTooltip = stream.ReadString();
			var titles = ReadTitlesV4(stream);

			return new RmspReportDataSource
			{
				Header = header,
				ReportColumns = reportColumns,
				UnitDriverReports = unitDriverReports,
				TargetTitleColumnHeader = targetTitleColumnHeader,
				TargetType = targetType,
				AggregatedObjectsType = aggregatedObjectsType,
				TargetIds = targetIds,
				AllAggregatedObjectsIds = allAggregatedObjectsIds,
				TargetHeaderTooltip = targetHeaderTooltip,
				TargetCellTooltip = targetCellTooltip,
				AggregatedObjectsHeaderTooltip = aggregatedObjectsHeaderTooltip,
				AggregatedObjectsCellTooltip = aggregatedObjectsCellTooltip,
				DefiancesHeaderTooltip = defiancesHeaderTooltip,
				DefiancesCellTooltip = defiancesCellTooltip,
				Titles = titles
			};
		}

		/// <summary>
		/// Unchanged target shape; only the profile reader is version specific.
		/// </summary>
		private static RmspReportTarget ReadUnitDriverReportV4(DeserializationStream stream)
		{
			return new RmspReportTarget
			{
				TargetId = stream.ReadString(),
				TargetTitle = stream.ReadString(),
				StateNumber = stream.ReadString(),
				AggregatedObjectsIds = stream.ReadString(),
				SpeedProfileReports = stream.ReadNullableArray(ReadSpeedProfileReportV4)
			};
		}

		/// <summary>
		/// Same row as V3, except that aggregated objects are read with ReadObjectV4.
		/// </summary>
		private static RmspReportProfile ReadSpeedProfileReportV4(DeserializationStream stream)
		{
			// The profile fields are read exactly as in V3, ending with MarkAnalysisComment after
			// the objects array.
			return new RmspReportProfile
			{
				ProfileName = stream.ReadString(),
				Distance = stream.ReadString(),
				MaxSpeed = stream.ReadString(),
				AllowedSpeedOverdrafts = stream.ReadString(),
				AllowedSpeedOverdraftsTotalTime = stream.ReadString(),
				AllowedSpeedOverdraftsPercents = stream.ReadString(),
				AllowedSpeedOverdraftsTimes = stream.ReadString(),
				CriticalSpeedOverdrafts = stream.ReadString(),
				CriticalSpeedOverdraftsTotalTime = stream.ReadString(),
				CriticalSpeedOverdraftsPercents = stream.ReadString(),
				CriticalSpeedOverdraftsTimes = stream.ReadString(),
				TimeWithoutBeamsPercentage = stream.ReadString(),
				TimeWithoutSeatBeltPercentage = stream.ReadString(),
				AccelerationsPer100Km = stream.ReadString(),
				BrakingsPer100Km = stream.ReadString(),
				RotationsLeftPer100Km = stream.ReadString(),
				RotationsRightPer100Km = stream.ReadString(),
				HighEngineSpeedPerHour = stream.ReadString(),
				SpeedQuality = stream.ReadString(),
				AccelerationsQuality = stream.ReadString(),
				BrakingQuality = stream.ReadString(),
				EngineSpeedQuality = stream.ReadString(),
				BeamsQuality = stream.ReadString(),
				SeatBeltQuality = stream.ReadString(),
				DrivingSafetyQuality = stream.ReadString(),
				RotationsLeftQuality = stream.ReadString(),
				RotationsRightQuality = stream.ReadString(),

				SpeedRegimeQualityMark = stream.ReadInt32(),
				EngineRevolutionsQualityMark = stream.ReadInt32(),
				AccelerationsQualityMark = stream.ReadInt32(),
				BrakingsQualityMark = stream.ReadInt32(),
				SeatBeltQualityMark = stream.ReadInt32(),
				BeamsQualityMark = stream.ReadInt32(),
				DrivingSafetyMark = stream.ReadInt32(),
				RotationsLeftQualityMark = stream.ReadInt32(),
				RotationsRightQualityMark = stream.ReadInt32(),

				IsTotal = stream.ReadBoolean(),

				AggregatedObjects = stream.ReadArray(ReadObjectV4),

				MarkAnalysisComment = stream.ReadString()
			};
		}

		/// <summary>
		/// Adds ObjectStateNumber as the second string, directly after ObjectName, which shifts
		/// every later field; the remaining order matches ReadObject.
		/// </summary>
		private static RmspReportObject ReadObjectV4(DeserializationStream stream)
		{
			return new RmspReportObject
			{
				ObjectName = stream.ReadString(),
				ObjectStateNumber = stream.ReadString(),
				Description = stream.ReadString(),
				Owner = stream.ReadString(),
				UnitType = stream.ReadString(),
				IsDriver = stream.ReadBoolean(),
				ObjectId = stream.ReadInt32()
			};
		}

		/// <summary>
		/// The 44 strings of ReadTitlesV3 followed by Header_ColumnSatateNumberHeader, 45 in all.
		/// </summary>
		private static RmspReportTitles ReadTitlesV4(DeserializationStream stream)
		{
			return new RmspReportTitles
			{
				Footer_Support = stream.ReadString(),
				Report_Title = stream.ReadString(),
				MainReportData_Period = stream.ReadString(),
				MainReportData_User = stream.ReadString(),
				MainReportData_Period_From = stream.ReadString(),
				MainReportData_Period_To = stream.ReadString(),
				Header_StateNumberHeader = stream.ReadString(),
				Header_UnitInfoSuperHeader = stream.ReadString(),
				Header_UnitTypeHeader = stream.ReadString(),
				Header_UnitOwnerHeader = stream.ReadString(),
				Header_UnitDescriptionHeader = stream.ReadString(),
				Header_DefiancePlaceHeader = stream.ReadString(),
				Header_MovingParametersSuperHeader = stream.ReadString(),
				Header_DistanceHeader = stream.ReadString(),
				Header_MaxSpeedHeader = stream.ReadString(),
				Header_DefiancesStatisticsSuperHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftTotalTimeHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftPercentsHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftTimesHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftTotalTimeHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftPercentsHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftTimesHeader = stream.ReadString(),
				Header_SeatBeltHeader = stream.ReadString(),
				Header_BeamsHeader = stream.ReadString(),
				Header_BrackingsHeader = stream.ReadString(),
				Header_AccelerationsHeader = stream.ReadString(),
				Header_EngineRevolutionsHeader = stream.ReadString(),
				Header_DrivingQualitySuperHeader = stream.ReadString(),
				Header_SpeedRegimeQualityHeader = stream.ReadString(),
				Header_SeatBeltQualityHeader = stream.ReadString(),
				Header_BeamsQualityHeader = stream.ReadString(),
				Header_BrakingsQualityHeader = stream.ReadString(),
				Header_AccelerationsQualityHeader = stream.ReadString(),
				Header_EngineRevolutionsQualityHeader = stream.ReadString(),
				Header_DrivingQualityEvaluationHeader = stream.ReadString(),
				Header_RotationsLeftHeader = stream.ReadString(),
				Header_RotationsLeftQualityHeader = stream.ReadString(),
				Header_RotationsRightHeader = stream.ReadString(),
				Header_RotationsRightQualityHeader = stream.ReadString(),
				Header_ColumnDriversHeader = stream.ReadString(),
				Header_ColumnUnitsHeader = stream.ReadString(),

				Header_ColumnCommentHeader = stream.ReadString(),
				Header_ColumnSatateNumberHeader = stream.ReadString()
			};
		}

		/// <summary>
		/// Newest report layout: same outer sequence as V4, with profile rows and titles each
		/// gaining one trailing string.
		/// </summary>
		private RmspReportDataSource ReadRmspReportDataSourceV5(DeserializationStream stream)
		{
			var header = ReadReportHeader(stream);
			var reportColumns = ReadReportColumns(stream);

			var targetTitleColumnHeader = stream.ReadString();
			// V5 targets lead to V5 profile rows and ReadObjectV5 objects.
			var unitDriverReports = stream.ReadNullableArray(ReadUnitDriverReportV5);
			var targetType = stream.ReadString();
			var aggregatedObjectsType = stream.ReadString();
			var targetIds = stream.ReadString();
			var allAggregatedObjectsIds = stream.ReadString();
			var targetHeaderTooltip = stream.ReadString();
			var targetCellTooltip = stream.ReadString();
			var aggregatedObjectsHeaderTooltip = stream.ReadString();
			var aggregatedObjectsCellTooltip = stream.ReadString();
			var defiancesHeaderTooltip = stream.ReadString();
			var defiancesCellTooltip = stream.ReadString();
			var titles = ReadTitlesV5(stream);

			return new RmspReportDataSource
			{
				Header = header,
				ReportColumns = reportColumns,
				UnitDriverReports = unitDriverReports,
				TargetTitleColumnHeader = targetTitleColumnHeader,
				TargetType = targetType,
				AggregatedObjectsType = aggregatedObjectsType,
				TargetIds = targetIds,
				AllAggregatedObjectsIds = allAggregatedObjectsIds,
				TargetHeaderTooltip = targetHeaderTooltip,
				TargetCellTooltip = targetCellTooltip,
				AggregatedObjectsHeaderTooltip = aggregatedObjectsHeaderTooltip,
				AggregatedObjectsCellTooltip = aggregatedObjectsCellTooltip,
				DefiancesHeaderTooltip = defiancesHeaderTooltip,
				DefiancesCellTooltip = defiancesCellTooltip,
				Titles = titles
			};
		}

		/// <summary>
		/// Same target shape as every earlier version, using the V5 profile reader.
		/// </summary>
		private static RmspReportTarget ReadUnitDriverReportV5(DeserializationStream stream)
		{
			return new RmspReportTarget
			{
				TargetId = stream.ReadString(),
				TargetTitle = stream.ReadString(),
				StateNumber = stream.ReadString(),
				AggregatedObjectsIds = stream.ReadString(),
				SpeedProfileReports = stream.ReadNullableArray(ReadSpeedProfileReportV5)
			};
		}

		/// <summary>
		/// V4 profile row plus MovementDuration, read after MarkAnalysisComment as the final field.
		/// </summary>
		private static RmspReportProfile ReadSpeedProfileReportV5(DeserializationStream stream)
		{
			// Fields before AggregatedObjects match V4; the two strings after the objects array
			// come as the comment first, then the movement duration.
			return new RmspReportProfile
			{
				ProfileName = stream.ReadString(),
				Distance = stream.ReadString(),
				MaxSpeed = stream.ReadString(),
				AllowedSpeedOverdrafts = stream.ReadString(),
				AllowedSpeedOverdraftsTotalTime = stream.ReadString(),
				AllowedSpeedOverdraftsPercents = stream.ReadString(),
				AllowedSpeedOverdraftsTimes = stream.ReadString(),
				CriticalSpeedOverdrafts = stream.ReadString(),
				CriticalSpeedOverdraftsTotalTime = stream.ReadString(),
				CriticalSpeedOverdraftsPercents = stream.ReadString(),
				CriticalSpeedOverdraftsTimes = stream.ReadString(),
				TimeWithoutBeamsPercentage = stream.ReadString(),
				TimeWithoutSeatBeltPercentage = stream.ReadString(),
				AccelerationsPer100Km = stream.ReadString(),
				BrakingsPer100Km = stream.ReadString(),
				RotationsLeftPer100Km = stream.ReadString(),
				RotationsRightPer100Km = stream.ReadString(),
				HighEngineSpeedPerHour = stream.ReadString(),
				SpeedQuality = stream.ReadString(),
				AccelerationsQuality = stream.ReadString(),
				BrakingQuality = stream.ReadString(),
				EngineSpeedQuality = stream.ReadString(),
				BeamsQuality = stream.ReadString(),
				SeatBeltQuality = stream.ReadString(),
				DrivingSafetyQuality = stream.ReadString(),
				RotationsLeftQuality = stream.ReadString(),
				RotationsRightQuality = stream.ReadString(),

				SpeedRegimeQualityMark = stream.ReadInt32(),
				EngineRevolutionsQualityMark = stream.ReadInt32(),
				AccelerationsQualityMark = stream.ReadInt32(),
				BrakingsQualityMark = stream.ReadInt32(),
				SeatBeltQualityMark = stream.ReadInt32(),
				BeamsQualityMark = stream.ReadInt32(),
				DrivingSafetyMark = stream.ReadInt32(),
				RotationsLeftQualityMark = stream.ReadInt32(),
				RotationsRightQualityMark = stream.ReadInt32(),

				IsTotal = stream.ReadBoolean(),

				AggregatedObjects = stream.ReadArray(ReadObjectV5),

				MarkAnalysisComment = stream.ReadString(),
				MovementDuration = stream.ReadString()
			};
		}

		/// <summary>
		/// Reads the same seven fields in the same order as ReadObjectV4.
		/// </summary>
		private static RmspReportObject ReadObjectV5(DeserializationStream stream)
		{
			return new RmspReportObject
			{
				ObjectName = stream.ReadString(),
				ObjectStateNumber = stream.ReadString(),
				Description = stream.ReadString(),
				Owner = stream.ReadString(),
				UnitType = stream.ReadString(),
				IsDriver = stream.ReadBoolean(),
				ObjectId = stream.ReadInt32()
			};
		}

		/// <summary>
		/// The 45 strings of ReadTitlesV4 followed by Header_MovementDurationHeader, 46 in all.
		/// </summary>
		private static RmspReportTitles ReadTitlesV5(DeserializationStream stream)
		{
			return new RmspReportTitles
			{
				Footer_Support = stream.ReadString(),
				Report_Title = stream.ReadString(),
				MainReportData_Period = stream.ReadString(),
				MainReportData_User = stream.ReadString(),
				MainReportData_Period_From = stream.ReadString(),
				MainReportData_Period_To = stream.ReadString(),
				Header_StateNumberHeader = stream.ReadString(),
				Header_UnitInfoSuperHeader = stream.ReadString(),
				Header_UnitTypeHeader = stream.ReadString(),
				Header_UnitOwnerHeader = stream.ReadString(),
				Header_UnitDescriptionHeader = stream.ReadString(),
				Header_DefiancePlaceHeader = stream.ReadString(),
				Header_MovingParametersSuperHeader = stream.ReadString(),
				Header_DistanceHeader = stream.ReadString(),
				Header_MaxSpeedHeader = stream.ReadString(),
				Header_DefiancesStatisticsSuperHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftTotalTimeHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftPercentsHeader = stream.ReadString(),
				Header_AllowedSpeedOverdraftTimesHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftTotalTimeHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftPercentsHeader = stream.ReadString(),
				Header_CriticalSpeedOverdraftTimesHeader = stream.ReadString(),
				Header_SeatBeltHeader = stream.ReadString(),
				Header_BeamsHeader = stream.ReadString(),
				Header_BrackingsHeader = stream.ReadString(),
				Header_AccelerationsHeader = stream.ReadString(),
				Header_EngineRevolutionsHeader = stream.ReadString(),
				Header_DrivingQualitySuperHeader = stream.ReadString(),
				Header_SpeedRegimeQualityHeader = stream.ReadString(),
				Header_SeatBeltQualityHeader = stream.ReadString(),
				Header_BeamsQualityHeader = stream.ReadString(),
				Header_BrakingsQualityHeader = stream.ReadString(),
				Header_AccelerationsQualityHeader = stream.ReadString(),
				Header_EngineRevolutionsQualityHeader = stream.ReadString(),
				Header_DrivingQualityEvaluationHeader = stream.ReadString(),
				Header_RotationsLeftHeader = stream.ReadString(),
				Header_RotationsLeftQualityHeader = stream.ReadString(),
				Header_RotationsRightHeader = stream.ReadString(),
				Header_RotationsRightQualityHeader = stream.ReadString(),
				Header_ColumnDriversHeader = stream.ReadString(),
				Header_ColumnUnitsHeader = stream.ReadString(),

				Header_ColumnCommentHeader = stream.ReadString(),
				Header_ColumnSatateNumberHeader = stream.ReadString(),
				Header_MovementDurationHeader = stream.ReadString()
			};
		}

		/// <summary>
		/// Reads the settings version and picks a layout. Any value up to 2, including 0 and
		/// negatives, takes the V2 reader; 3 and 4 are matched exactly; higher values throw. For
		/// example, version 1 uses ReadRmspReportSettingsV2 and version 5 throws. Unlike the Read
		/// entry points, this method adds no ReadNullableClass wrapping of its own.
		/// </summary>
		public RmspReportSettings ReadSettings(DeserializationStream stream)
		{
			// Settings versions are counted independently of report versions: settings stop at 4,
			// while reports reach 5.
			var version = stream.ReadInt32();
			if (version <= 2)
			{
				return ReadRmspReportSettingsV2(stream);
			}
			if (version == 3)
			{
				return ReadRmspReportSettingsV3(stream);
			}
			if (version == 4)
			{
				return ReadRmspReportSettingsV4(stream);
			}
			// Reached only for versions above 4; the message carries the version read.
			throw new SerializationException($"Неизвестная версия настроек отчета RMSP: {version}");
		}

		/// <summary>
		/// Oldest settings layout: profile id, an Int32 array of speed profile ids, then the
		/// statistics flag. ReportProfileId is not assigned here, so it keeps whatever default
		/// RmspReportSettings gives it.
		/// </summary>
		private static RmspReportSettings ReadRmspReportSettingsV2(DeserializationStream stream)
		{
			// stream.ReadInt32 is passed as a method group bound to this same stream and serves as
			// ReadArray's element reader.
			return new RmspReportSettings
			{
				DrivingSafetyProfileId = stream.ReadInt32(),
				SpeedProfilesIds = stream.ReadArray(stream.ReadInt32),
				ShowSpeedProfilesStatistics = stream.ReadBoolean()
			};
		}

		/// <summary>
		/// Adds a nullable Int32 ReportProfileId before the V2 fields; the remaining three fields
		/// follow in V2 order.
		/// </summary>
		private static RmspReportSettings ReadRmspReportSettingsV3(DeserializationStream stream)
		{
			return new RmspReportSettings
			{
				ReportProfileId = stream.ReadNullable(stream.ReadInt32),
				DrivingSafetyProfileId = stream.ReadInt32(),
				SpeedProfilesIds = stream.ReadArray(stream.ReadInt32),
				ShowSpeedProfilesStatistics = stream.ReadBoolean()
			};
		}

		/// <summary>
		/// Adds UseExclusionPeriods between the speed profile ids and the statistics flag, so
		/// ShowSpeedProfilesStatistics becomes the fifth and last value read.
		/// </summary>
		private static RmspReportSettings ReadRmspReportSettingsV4(DeserializationStream stream)
		{
			// Initializer order fixes the read order: nullable report profile id, driving safety
			// profile id, id array, exclusion flag, statistics flag.
			return new RmspReportSettings
			{
				ReportProfileId = stream.ReadNullable(stream.ReadInt32),
				DrivingSafetyProfileId = stream.ReadInt32(),
				SpeedProfilesIds = stream.ReadArray(stream.ReadInt32),
				UseExclusionPeriods = stream.ReadBoolean(),
				ShowSpeedProfilesStatistics = stream.ReadBoolean()
			};
		}

	}

}
