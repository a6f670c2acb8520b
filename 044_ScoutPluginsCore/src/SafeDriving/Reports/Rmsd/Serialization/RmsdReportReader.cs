/*
 * Turns the binary form of safe-driving reports and their settings back into objects: RmsdReport
 * for the report and RmsdReportSettings for its settings. Both follow the same pattern, reading a
 * version number and then handing the stream to a reader for that version's field layout. A report
 * holds per-target defiance lists plus a data source. The data source is built from a shared
 * header reader, a shared column reader, per-target rows with summaries, a block of title strings
 * and a run of boolean flags. Every field is read in a fixed order, so each version's reader has
 * to match the writer's byte order exactly. Versions the reader does not know throw a
 * SerializationException.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd.Serialization
{
    /// <summary>
    /// A single instance serves four reader interfaces. The IReport and RmsdReport entries go
    /// through the versioned report path; the IReportSettings and RmsdReportSettings entries go
    /// through the settings path. Either way, the caller gets one parsing routine whatever
    /// interface it asked for.
    /// </summary>
    public class RmsdReportReader : ICustomReader<IReport>, ICustomReader<IReportSettings>, ICustomReader<RmsdReport>, ICustomReader<RmsdReportSettings>
    {
        /// <summary>
        /// Created once in the constructor and passed to CustomSerializer for every report's column
        /// block, so each read through this instance reuses the same column reader.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader;
        /// <summary>
        /// Created once in the constructor and passed to CustomSerializer for every report's header
        /// block. Like the column reader, it is shared by all report versions this instance reads.
        /// </summary>
        private readonly ScoutReportHeaderReader _reportHeaderReader;

        /// <summary>
        /// Both helper readers must exist before any Read call, because every report data-source
        /// reader hands them to CustomSerializer.
        /// </summary>
        public RmsdReportReader()
        {
            _reportColumnsReader = new ReportColumnsReader();
            _reportHeaderReader = new ScoutReportHeaderReader();
        }

        /// <summary>
        /// Reads a report whose version tag is supplied by the stream's nullable-with-version
        /// helper. That helper passes the version to ReadReportWithVersion as a byte, which picks
        /// the per-version layout.
        /// </summary>
        public RmsdReport Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportWithVersion);
        }

        #region ICustomReader<IReport> Members

        /// <summary>
        /// The IReport entry uses the same delegate as the public Read above, so both give the same
        /// RmsdReport for the same bytes; here it is simply typed as IReport.
        /// </summary>
        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportWithVersion);
        }

        #endregion ICustomReader<IReport> Members

        #region ICustomReader<RmsdReportSettings> Members

        /// <summary>
        /// The settings are wrapped in ReadNullableClass, which has no version argument.
        /// ReadReportSettings therefore reads its own Int32 version from inside the wrapped
        /// payload.
        /// </summary>
        RmsdReportSettings ICustomReader<RmsdReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportSettings);
        }

        #endregion ICustomReader<RmsdReportSettings> Members

        #region ICustomReader<IReportSettings> Members

        /// <summary>
        /// Same path as the RmsdReportSettings entry, returned as IReportSettings, so both entry
        /// points accept identical bytes.
        /// </summary>
        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportSettings);
        }

        /// <summary>
        /// Unlike the report path, which gets a byte version from the stream helper, the settings
        /// version is a full Int32 read here. For example, the four bytes of an Int32 holding 4
        /// send the rest of the stream to ReadReportSettingsV4.
        /// </summary>
        public RmsdReportSettings ReadReportSettings(DeserializationStream stream)
        {
            // This must be the first read, because every per-version reader assumes the stream
            // sits just past the version number.
            var version = stream.ReadInt32();

            switch(version)
            {
                case 1: return ReadReportSettingsV1(stream);
                case 2: return ReadReportSettingsV2(stream);
                case 3: return ReadReportSettingsV3(stream);
                case 4: return ReadReportSettingsV4(stream);
                case 5: return ReadReportSettingsV5(stream);
                case 6: return ReadReportSettingsV6(stream);
                case 7: return ReadReportSettingsV7(stream);
                // Any version outside 1 through 7, including 0 or a negative Int32, ends the read
                // with a SerializationException rather than guessing at a layout.
                default:
                    throw new SerializationException("Неизвестная версия RmsdReportSettings");
            }
        }

        #endregion ICustomReader<IReportSettings> Members

        /// <summary>
        /// Version 1 layout: one Int32 profile id, an Int32 array of speed profile ids, then eight
        /// booleans. It has no rotation flags, so both rotation settings are forced to false. No
        /// report profile id or exclusion-period flag is read, so those keep whatever defaults
        /// RmsdReportSettings gives them.
        /// </summary>
        private static RmsdReportSettings ReadReportSettingsV1(DeserializationStream stream)
        {
            // C# runs object-initializer assignments in the order they are written. The stream
            // reads below therefore happen top to bottom, and that order must match the serialized
            // order of the version 1 fields.
            return new RmsdReportSettings
            {
                DrivingSafetyProfileId = stream.ReadInt32(),
                SpeedProfilesIds = stream.ReadArray(stream.ReadInt32),
                NeedSpeedBarChart = stream.ReadBoolean(),
                NeedDetailedAllowedSpeedOverdrafts = stream.ReadBoolean(),
                NeedDetailedCriticalSpeedOverdrafts = stream.ReadBoolean(),
                NeedDetailedAccelerations = stream.ReadBoolean(),
                NeedDetailedBrakings = stream.ReadBoolean(),
                NeedDetailedCriticalEngineSpeed = stream.ReadBoolean(),
                NeedDetailedMovingWithoutSeatBelt = stream.ReadBoolean(),
                NeedDetailedMovingWithoutBeams = stream.ReadBoolean(),
                NeedDetailedRotationsLeft = false,
                NeedDetailedRotationsRight = false
            };
        }

        /// <summary>
        /// Version 2 has the same leading fields as version 1 plus a trailing Int32 duration in
        /// seconds. The values are read into locals first so the read order is explicit, and they
        /// are assigned afterwards.
        /// </summary>
        private static RmsdReportSettings ReadReportSettingsV2(DeserializationStream stream)
        {
            var drivingSafetyProfileId = stream.ReadInt32();
            var speedProfilesIds = stream.ReadArray(stream.ReadInt32);
            var needSpeedBarChart = stream.ReadBoolean();
            var needDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedAccelerations = stream.ReadBoolean();
            var needDetailedBrakings = stream.ReadBoolean();
            var needDetailedCriticalEngineSpeed = stream.ReadBoolean();
            var needDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            var needDetailedMovingWithoutBeams = stream.ReadBoolean();
            // The trailing Int32 is turned into a TimeSpan and thrown away; an Int32 of 90, for
            // example, becomes one and a half minutes and is dropped. Reading it still moves the
            // stream past those four bytes, so whatever the caller reads next starts in the right
            // place.
            TimeSpan.FromSeconds(stream.ReadInt32());

            return new RmsdReportSettings
            {
                DrivingSafetyProfileId = drivingSafetyProfileId,
                SpeedProfilesIds = speedProfilesIds,
                NeedSpeedBarChart = needSpeedBarChart,
                NeedDetailedAllowedSpeedOverdrafts = needDetailedAllowedSpeedOverdrafts,
                NeedDetailedCriticalSpeedOverdrafts = needDetailedCriticalSpeedOverdrafts,
                NeedDetailedAccelerations = needDetailedAccelerations,
                NeedDetailedBrakings = needDetailedBrakings,
                NeedDetailedCriticalEngineSpeed = needDetailedCriticalEngineSpeed,
                NeedDetailedMovingWithoutSeatBelt = needDetailedMovingWithoutSeatBelt,
                NeedDetailedMovingWithoutBeams = needDetailedMovingWithoutBeams,
                NeedDetailedRotationsLeft = false,
                NeedDetailedRotationsRight = false
            };
        }

        /// <summary>
        /// Version 3 matches version 2 except the trailing duration is stored in the stream's own
        /// TimeSpan encoding instead of an Int32 count of seconds.
        /// </summary>
        private static RmsdReportSettings ReadReportSettingsV3(DeserializationStream stream)
        {
            var drivingSafetyProfileId = stream.ReadInt32();
            var speedProfilesIds = stream.ReadArray(stream.ReadInt32);
            var needSpeedBarChart = stream.ReadBoolean();
            var needDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedAccelerations = stream.ReadBoolean();
            var needDetailedBrakings = stream.ReadBoolean();
            var needDetailedCriticalEngineSpeed = stream.ReadBoolean();
            var needDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            var needDetailedMovingWithoutBeams = stream.ReadBoolean();
            // The TimeSpan is read only to consume its bytes; no settings property receives it.
            stream.ReadTimeSpan();

            return new RmsdReportSettings
            {
                DrivingSafetyProfileId = drivingSafetyProfileId,
                SpeedProfilesIds = speedProfilesIds,
                NeedSpeedBarChart = needSpeedBarChart,
                NeedDetailedAllowedSpeedOverdrafts = needDetailedAllowedSpeedOverdrafts,
                NeedDetailedCriticalSpeedOverdrafts = needDetailedCriticalSpeedOverdrafts,
                NeedDetailedAccelerations = needDetailedAccelerations,
                NeedDetailedBrakings = needDetailedBrakings,
                NeedDetailedCriticalEngineSpeed = needDetailedCriticalEngineSpeed,
                NeedDetailedMovingWithoutSeatBelt = needDetailedMovingWithoutSeatBelt,
                NeedDetailedMovingWithoutBeams = needDetailedMovingWithoutBeams,
                NeedDetailedRotationsLeft = false,
                NeedDetailedRotationsRight = false
            };
        }

        /// <summary>
        /// Version 4 is the first settings layout to carry the two rotation flags. They sit after
        /// the eight version 1 booleans and before the trailing TimeSpan.
        /// </summary>
        private static RmsdReportSettings ReadReportSettingsV4(DeserializationStream stream)
        {
            var drivingSafetyProfileId = stream.ReadInt32();
            var speedProfilesIds = stream.ReadArray(stream.ReadInt32);
            var needSpeedBarChart = stream.ReadBoolean();
            var needDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedAccelerations = stream.ReadBoolean();
            var needDetailedBrakings = stream.ReadBoolean();
            var needDetailedCriticalEngineSpeed = stream.ReadBoolean();
            var needDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            var needDetailedMovingWithoutBeams = stream.ReadBoolean();
            // The left and right rotation flags are read in that order. Swapping them would
            // quietly mix up the two detailed-rotation options without any error.
            var needDetailedRotationsLeft = stream.ReadBoolean();
            var needDetailedRotationsRight = stream.ReadBoolean();
            // The TimeSpan still ends the version 4 layout and is consumed without being kept, as
            // in version 3.
            stream.ReadTimeSpan();

            return new RmsdReportSettings
            {
                DrivingSafetyProfileId = drivingSafetyProfileId,
                SpeedProfilesIds = speedProfilesIds,
                NeedSpeedBarChart = needSpeedBarChart,
                NeedDetailedAllowedSpeedOverdrafts = needDetailedAllowedSpeedOverdrafts,
                NeedDetailedCriticalSpeedOverdrafts = needDetailedCriticalSpeedOverdrafts,
                NeedDetailedAccelerations = needDetailedAccelerations,
                NeedDetailedBrakings = needDetailedBrakings,
                NeedDetailedCriticalEngineSpeed = needDetailedCriticalEngineSpeed,
                NeedDetailedMovingWithoutSeatBelt = needDetailedMovingWithoutSeatBelt,
                NeedDetailedMovingWithoutBeams = needDetailedMovingWithoutBeams,
                NeedDetailedRotationsLeft = needDetailedRotationsLeft,
                NeedDetailedRotationsRight = needDetailedRotationsRight
            };
        }

        /// <summary>
        /// Version 5 drops the trailing TimeSpan. Its payload is the Int32 profile id, the speed
        /// profile id array and ten booleans, ending with the two rotation flags.
        /// </summary>
        private static RmsdReportSettings ReadReportSettingsV5(DeserializationStream stream)
        {
            var drivingSafetyProfileId = stream.ReadInt32();
            var speedProfilesIds = stream.ReadArray(stream.ReadInt32);
            var needSpeedBarChart = stream.ReadBoolean();
            var needDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedAccelerations = stream.ReadBoolean();
            var needDetailedBrakings = stream.ReadBoolean();
            var needDetailedCriticalEngineSpeed = stream.ReadBoolean();
            var needDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            var needDetailedMovingWithoutBeams = stream.ReadBoolean();
            var needDetailedRotationsLeft = stream.ReadBoolean();
            var needDetailedRotationsRight = stream.ReadBoolean();

            return new RmsdReportSettings
            {
                DrivingSafetyProfileId = drivingSafetyProfileId,
                SpeedProfilesIds = speedProfilesIds,
                NeedSpeedBarChart = needSpeedBarChart,
                NeedDetailedAllowedSpeedOverdrafts = needDetailedAllowedSpeedOverdrafts,
                NeedDetailedCriticalSpeedOverdrafts = needDetailedCriticalSpeedOverdrafts,
                NeedDetailedAccelerations = needDetailedAccelerations,
                NeedDetailedBrakings = needDetailedBrakings,
                NeedDetailedCriticalEngineSpeed = needDetailedCriticalEngineSpeed,
                NeedDetailedMovingWithoutSeatBelt = needDetailedMovingWithoutSeatBelt,
                NeedDetailedMovingWithoutBeams = needDetailedMovingWithoutBeams,
                NeedDetailedRotationsLeft = needDetailedRotationsLeft,
                NeedDetailedRotationsRight = needDetailedRotationsRight
            };
        }

        /// <summary>
        /// Version 6 puts a nullable Int32 report profile id in front of everything else. It is the
        /// first settings version that sets ReportProfileId.
        /// </summary>
        private static RmsdReportSettings ReadReportSettingsV6(DeserializationStream stream)
        {
            // Read through ReadNullable, so a stored absent value becomes a null ReportProfileId
            // instead of an Int32 value; it must come before the driving safety profile id.
            var reportProfileId = stream.ReadNullable(stream.ReadInt32);
            var drivingSafetyProfileId = stream.ReadInt32();
            var speedProfilesIds = stream.ReadArray(stream.ReadInt32);
            var needSpeedBarChart = stream.ReadBoolean();
            var needDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedAccelerations = stream.ReadBoolean();
            var needDetailedBrakings = stream.ReadBoolean();
            var needDetailedCriticalEngineSpeed = stream.ReadBoolean();
            var needDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            var needDetailedMovingWithoutBeams = stream.ReadBoolean();
            var needDetailedRotationsLeft = stream.ReadBoolean();
            var needDetailedRotationsRight = stream.ReadBoolean();

            return new RmsdReportSettings
            {
                ReportProfileId = reportProfileId,
                DrivingSafetyProfileId = drivingSafetyProfileId,
                SpeedProfilesIds = speedProfilesIds,
                NeedSpeedBarChart = needSpeedBarChart,
                NeedDetailedAllowedSpeedOverdrafts = needDetailedAllowedSpeedOverdrafts,
                NeedDetailedCriticalSpeedOverdrafts = needDetailedCriticalSpeedOverdrafts,
                NeedDetailedAccelerations = needDetailedAccelerations,
                NeedDetailedBrakings = needDetailedBrakings,
                NeedDetailedCriticalEngineSpeed = needDetailedCriticalEngineSpeed,
                NeedDetailedMovingWithoutSeatBelt = needDetailedMovingWithoutSeatBelt,
                NeedDetailedMovingWithoutBeams = needDetailedMovingWithoutBeams,
                NeedDetailedRotationsLeft = needDetailedRotationsLeft,
                NeedDetailedRotationsRight = needDetailedRotationsRight,
            };
        }

        /// <summary>
        /// Version 7 adds the exclusion-period flag. It sits between the speed profile id array and
        /// the first of the eleven remaining booleans, so every boolean after it is one position
        /// later than in version 6.
        /// </summary>
        private static RmsdReportSettings ReadReportSettingsV7(DeserializationStream stream)
        {
            var reportProfileId = stream.ReadNullable(stream.ReadInt32);
            var drivingSafetyProfileId = stream.ReadInt32();
            var speedProfilesIds = stream.ReadArray(stream.ReadInt32);
            // Read right after the speed profile ids and before NeedSpeedBarChart. Treating a
            // version 7 stream as version 6 would shift each boolean by one field.
            var useExclusionPeriods = stream.ReadBoolean();
            var needSpeedBarChart = stream.ReadBoolean();
            var needDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            var needDetailedAccelerations = stream.ReadBoolean();
            var needDetailedBrakings = stream.ReadBoolean();
            var needDetailedCriticalEngineSpeed = stream.ReadBoolean();
            var needDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            var needDetailedMovingWithoutBeams = stream.ReadBoolean();
            var needDetailedRotationsLeft = stream.ReadBoolean();
            var needDetailedRotationsRight = stream.ReadBoolean();

            return new RmsdReportSettings
            {
                ReportProfileId = reportProfileId,
                DrivingSafetyProfileId = drivingSafetyProfileId,
                SpeedProfilesIds = speedProfilesIds,
                UseExclusionPeriods = useExclusionPeriods,
                NeedSpeedBarChart = needSpeedBarChart,
                NeedDetailedAllowedSpeedOverdrafts = needDetailedAllowedSpeedOverdrafts,
                NeedDetailedCriticalSpeedOverdrafts = needDetailedCriticalSpeedOverdrafts,
                NeedDetailedAccelerations = needDetailedAccelerations,
                NeedDetailedBrakings = needDetailedBrakings,
                NeedDetailedCriticalEngineSpeed = needDetailedCriticalEngineSpeed,
                NeedDetailedMovingWithoutSeatBelt = needDetailedMovingWithoutSeatBelt,
                NeedDetailedMovingWithoutBeams = needDetailedMovingWithoutBeams,
                NeedDetailedRotationsLeft = needDetailedRotationsLeft,
                NeedDetailedRotationsRight = needDetailedRotationsRight,
            };
        }

        /// <summary>
        /// Receives the byte version from ReadNullableClassWithVersion and picks the per-version
        /// report reader. Cases are matched by value, so writing them as 3, 2, 1 does not change
        /// which reader runs.
        /// </summary>
        private RmsdReport ReadReportWithVersion(DeserializationStream stream, byte version)
        {
            switch(version)
            {
                case 3: return ReadReportV3(stream);
                case 2: return ReadReportV2(stream);
                case 1: return ReadReportV1(stream);
                // A version byte other than 1, 2 or 3 throws a SerializationException, so unknown
                // report formats are rejected instead of being read with the wrong layout.
                default:
                    throw new SerializationException("Неизвестная версия RmsdReport");
            }
        }

        #region ReadReportV1

        /// <summary>
        /// A version 1 report is a nullable array of per-target defiance info followed by a
        /// nullable data source. The RmsdReport is built from the data source, which can be null,
        /// and then gets the target array.
        /// </summary>
        private RmsdReport ReadReportV1(DeserializationStream stream)
        {
            // The target array comes before the data source in the stream. A null array is passed
            // through as null TargetReports instead of an empty array.
            var targetReports = stream.ReadNullableArray(ReadTargetDefianceInfoV1);

            var report = stream.ReadNullableClass(ReadReportDataSourceV1);
            return new RmsdReport(report)
            {
                TargetReports = targetReports
            };
        }

        /// <summary>
        /// One target entry is an Int32 target id followed by two nullable arrays: defiance infos,
        /// then unit sessions.
        /// </summary>
        private static RmsdTargetInfo ReadTargetDefianceInfoV1(DeserializationStream stream)
        {
            var targetId = stream.ReadInt32();
            var defiances = stream.ReadNullableArray(ReadDefianceInfoV1);
            var unitSessions = stream.ReadNullableArray(ReadUnitSessionInfoV1);

            return new RmsdTargetInfo
            {
                TargetId = targetId,
                Defiances = defiances,
                UnitSessions = unitSessions
            };
        }

        /// <summary>
        /// Reads one defiance info: a Guid id, a one-byte type code, a date-time range and a title
        /// string, in that order.
        /// </summary>
        private static RmsdDefianceInfo ReadDefianceInfoV1(DeserializationStream stream)
        {
            var defianceId = stream.ReadGuid();

            var defianceTypeValue = stream.ReadByte();
            // A byte not defined in RmsdDefianceType becomes 0 instead of being cast as is. For
            // example, if 200 is not a declared member, the result is the enum's zero value.
            var defianceType = (RmsdDefianceType)(Enum.IsDefined(typeof(RmsdDefianceType), defianceTypeValue) ? defianceTypeValue : 0);

            var period = stream.ReadDateTimeRange();
            var title = stream.ReadString();

            return new RmsdDefianceInfo
            {
                DefianceId = defianceId,
                DefianceType = defianceType,
                Period = period,
                Title = title
            };
        }

        /// <summary>
        /// A unit session is an Int32 unit id followed by a date-time range.
        /// </summary>
        private static RmsdUnitSessionInfo ReadUnitSessionInfoV1(DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            var period = stream.ReadDateTimeRange();

            return new RmsdUnitSessionInfo { UnitId = unitId, Period = period };
        }

        /// <summary>
        /// Delegates the header block to CustomSerializer with the shared header reader, so the
        /// header's own layout is handled outside this class.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Delegates the column block to CustomSerializer with the shared column reader held by
        /// this instance.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// The data source is read in this order: header, columns, target id string, single-column
        /// flag, nullable target rows, titles, then nine detail flags. The first six feed the
        /// constructor; the flags are set afterwards from the stream.
        /// </summary>
        private RmsdReportDataSource ReadReportDataSourceV1(DeserializationStream stream)
        {
            var header = ReadReportHeaderV1(stream);
            var columns = ReadReportColumnsV1(stream);
            // Here the target id is a string, while the per-target defiance info reads it as an
            // Int32; each reader must use the type its own stream position holds.
            var targetId = stream.ReadString();
            var objectNamesAsSingleColumn = stream.ReadBoolean();

            // Nullable array of per-target report rows; each element is read by
            // ReadUnitDriverReportV1.
            var targetReports = stream.ReadNullableArray(ReadUnitDriverReportV1);

            // The titles block comes after the target rows and before the flags, so it must be
            // read in that place.
            var titles = ReadTitlesV1(stream);

            RmsdReportDataSource source;
            source = new RmsdReportDataSource(header, columns, targetReports, targetId, objectNamesAsSingleColumn, titles);
            // The nine flags follow a different order from the settings readers: accelerations,
            // allowed speed, brakings, engine speed, critical speed, beams, seat belt, then left
            // and right rotations. Unlike settings version 1, the version 1 report already carries
            // both rotation flags.
            source.NeedDetailedAccelerations = stream.ReadBoolean();
            source.NeedDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            source.NeedDetailedBrakings = stream.ReadBoolean();
            source.NeedDetailedCriticalEngineSpeed = stream.ReadBoolean();
            source.NeedDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            source.NeedDetailedMovingWithoutBeams = stream.ReadBoolean();
            source.NeedDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            source.NeedDetailedRotationsLeft = stream.ReadBoolean();
            source.NeedDetailedRotationsRight = stream.ReadBoolean();

            return source;
        }

        /// <summary>
        /// A target row starts with a non-nullable defiance array, then three strings, a nullable
        /// summary and the speed bar chart as a byte array.
        /// </summary>
        private static RmsdReportTarget ReadUnitDriverReportV1(DeserializationStream stream)
        {
            return new RmsdReportTarget
            {
                Defiances = stream.ReadArray(ReadDefianceV1),
                TargetId = stream.ReadString(),
                TargetTitle = stream.ReadString(),
                AggregatedObjects = stream.ReadString(),
                Summary = stream.ReadNullableClass(ReadUnitDriverReportSummaryV1),
                SpeedBarChart = stream.ReadByteArray()
            };
        }

        /// <summary>
        /// The summary layout is twenty strings from Distance to DrivingSafetyQuality, ten Int32
        /// marks, the IsTotal boolean, and three trailing strings. The initializer reads them
        /// strictly in this written order.
        /// </summary>
        private static RmsdReportTargetSummary ReadUnitDriverReportSummaryV1(DeserializationStream stream)
        {
            return new RmsdReportTargetSummary
            {
                Distance = stream.ReadString(),
                AllowedSpeedOverdraftsPercentage = stream.ReadString(),
                AllowedSpeedOverdraftsCount = stream.ReadString(),
                AllowedSpeedOverdrafts = stream.ReadString(),
                CriticalSpeedOverdraftsPercentage = stream.ReadString(),
                CriticalSpeedOverdraftsCount = stream.ReadString(),
                CriticalSpeedOverdrafts = stream.ReadString(),
                TimeWithoutBeamsPercentage = stream.ReadString(),
                TimeWithoutSeatBeltPercentage = stream.ReadString(),
                AccelerationsPer100Km = stream.ReadString(),
                AccelerationsCount = stream.ReadString(),
                BrakingsPer100Km = stream.ReadString(),
                BrakingsCount = stream.ReadString(),
                RotationsLeftPer100Km = stream.ReadString(),
                RotationsLeftCount = stream.ReadString(),
                RotationsRightPer100Km = stream.ReadString(),
                RotationsRightCount = stream.ReadString(),
                HighEngineSpeedPerHour = stream.ReadString(),
                HighEngineSpeedCount = stream.ReadString(),
                DrivingSafetyQuality = stream.ReadString(),
                AllowedSpeedRegimeQualityMark = stream.ReadInt32(),
                CriticalSpeedRegimeQualityMark = stream.ReadInt32(),
                EngineRevolutionsQualityMark = stream.ReadInt32(),
                AccelerationsQualityMark = stream.ReadInt32(),
                BrakingsQualityMark = stream.ReadInt32(),
                SeatBeltQualityMark = stream.ReadInt32(),
                BeamsQualityMark = stream.ReadInt32(),
                DrivingSafetyMark = stream.ReadInt32(),
                RotationsLeftQualityMark = stream.ReadInt32(),
                RotationsRightQualityMark = stream.ReadInt32(),
                IsTotal = stream.ReadBoolean(),
                TimeWithoutBeams = stream.ReadString(),
                TimeWithoutSeatBelt = stream.ReadString(),
                MarkAnalysisComment = stream.ReadString()
            };
        }

        /// <summary>
        /// A version 1 defiance row has a string id, a string name, an Int32 type, then four
        /// strings from Profile to Duration. The id here is a string and the type an Int32, unlike
        /// the Guid and byte used by RmsdDefianceInfo.
        /// </summary>
        private static RmsdDefiance ReadDefianceV1(DeserializationStream stream)
        {
            return new RmsdDefiance
            {
                DefianceId = stream.ReadString(),
                DefianceName = stream.ReadString(),
                DefianceType = stream.ReadInt32(),
                Profile = stream.ReadString(),
                Value = stream.ReadString(),
                DateTimeBegin = stream.ReadString(),
                Duration = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads thirty-seven title strings in a fixed order that runs from the report title to the
        /// speed bar chart label. Adding, removing or reordering a line breaks the alignment of
        /// every later title and of the flags that follow the block.
        /// </summary>
        private RmsdReportTitles ReadTitlesV1(DeserializationStream stream)
        {
            return new RmsdReportTitles
            {
                Report_Title = stream.ReadString(),
                Footer_Support = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_ReportPeriod_From = stream.ReadString(),
                UnitReportData_ReportPeriod_To = stream.ReadString(),
                UnitReportData_User = stream.ReadString(),
                Header_DefiancesList = stream.ReadString(),
                UnitTooltip = stream.ReadString(),
                Header_Quality = stream.ReadString(),
                Header_DefianceEvent = stream.ReadString(),
                Header_DefianceProfile = stream.ReadString(),
                Header_DefianceDateTimeBegin = stream.ReadString(),
                Header_DefianceDuration = stream.ReadString(),
                Header_DefianceMaxValue = stream.ReadString(),
                Summary_AccelerationsPer100km = stream.ReadString(),
                Summary_TimeWithoutBeamsPercentage = stream.ReadString(),
                Summary_BrakingsPer100km = stream.ReadString(),
                Summary_AllowedSpeedOverdraftsPercentage = stream.ReadString(),
                Summary_AllowedSpeedOverdraftTime = stream.ReadString(),
                Summary_AllowedSpeedOverdraftsCount = stream.ReadString(),
                Summary_AccelerationsCount = stream.ReadString(),
                Summary_CriticalSpeedOverdraftsPercentage = stream.ReadString(),
                Summary_CriticalSpeedOverdraftTime = stream.ReadString(),
                Summary_BrakingsCount = stream.ReadString(),
                Summary_CriticalSpeedOverdraftsCount = stream.ReadString(),
                Summary_TimeWithoutSeatBeltPercentage = stream.ReadString(),
                Summary_HighEngineSpeedCount = stream.ReadString(),
                Summary_Distance = stream.ReadString(),
                Summary_DrivingSafetyQuality = stream.ReadString(),
                Summary_Header_TotalData = stream.ReadString(),
                Summary_TimeWithoutBeams = stream.ReadString(),
                Summary_TimeWithoutSeatBelt = stream.ReadString(),
                Summary_HighEngineSpeedPerHour = stream.ReadString(),
                Summary_RotationsLeftCount = stream.ReadString(),
                Summary_RotationsRightCount = stream.ReadString(),
                Chart_SpeedBarChart = stream.ReadString()
            };
        }

        #endregion

        #region ReadReportV2

        /// <summary>
        /// Version 2 has the same outer structure as version 1: a nullable target-info array, then
        /// a nullable data source that becomes the RmsdReport.
        /// </summary>
        private RmsdReport ReadReportV2(DeserializationStream stream)
        {
            var targetReports = stream.ReadNullableArray(ReadTargetDefianceInfoV2);

            var report = stream.ReadNullableClass(ReadReportDataSourceV2);
            return new RmsdReport(report)
            {
                TargetReports = targetReports
            };
        }

        /// <summary>
        /// Same layout as the version 1 target entry: an Int32 id, nullable defiance infos,
        /// nullable unit sessions.
        /// </summary>
        private static RmsdTargetInfo ReadTargetDefianceInfoV2(DeserializationStream stream)
        {
            var targetId = stream.ReadInt32();
            var defiances = stream.ReadNullableArray(ReadDefianceInfoV2);
            var unitSessions = stream.ReadNullableArray(ReadUnitSessionInfoV2);

            return new RmsdTargetInfo
            {
                TargetId = targetId,
                Defiances = defiances,
                UnitSessions = unitSessions
            };
        }

        /// <summary>
        /// Reads the same fields as ReadDefianceInfoV1: Guid, type byte, date-time range and title.
        /// </summary>
        private static RmsdDefianceInfo ReadDefianceInfoV2(DeserializationStream stream)
        {
            var defianceId = stream.ReadGuid();

            var defianceTypeValue = stream.ReadByte();
            // Undeclared type bytes again map to the enum's zero value.
            var defianceType = (RmsdDefianceType)(Enum.IsDefined(typeof(RmsdDefianceType), defianceTypeValue) ? defianceTypeValue : 0);

            var period = stream.ReadDateTimeRange();
            var title = stream.ReadString();

            return new RmsdDefianceInfo
            {
                DefianceId = defianceId,
                DefianceType = defianceType,
                Period = period,
                Title = title
            };
        }

        /// <summary>
        /// An Int32 unit id and a date-time range, as in version 1.
        /// </summary>
        private static RmsdUnitSessionInfo ReadUnitSessionInfoV2(DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            var period = stream.ReadDateTimeRange();

            return new RmsdUnitSessionInfo { UnitId = unitId, Period = period };
        }

        /// <summary>
        /// Uses the shared header reader through CustomSerializer, with the same body as the
        /// version 1 helper.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Uses the shared column reader through CustomSerializer, with the same body as the
        /// version 1 helper.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// The data source layout matches version 1; the differences are in the target rows and
        /// titles, which now carry a movement-duration value.
        /// </summary>
        private RmsdReportDataSource ReadReportDataSourceV2(DeserializationStream stream)
        {
            var header = ReadReportHeaderV2(stream);
            var columns = ReadReportColumnsV2(stream);
            var targetId = stream.ReadString();
            var objectNamesAsSingleColumn = stream.ReadBoolean();

            // Target rows in version 2 use ReadUnitDriverReportV2, whose summary carries an extra
            // trailing field.
            var targetReports = stream.ReadNullableArray(ReadUnitDriverReportV2);

            var titles = ReadTitlesV2(stream);

            RmsdReportDataSource source;
            source = new RmsdReportDataSource(header, columns, targetReports, targetId, objectNamesAsSingleColumn, titles);
            // The nine detail flags keep the version 1 order, with the two rotation flags last.
            source.NeedDetailedAccelerations = stream.ReadBoolean();
            source.NeedDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            source.NeedDetailedBrakings = stream.ReadBoolean();
            source.NeedDetailedCriticalEngineSpeed = stream.ReadBoolean();
            source.NeedDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            source.NeedDetailedMovingWithoutBeams = stream.ReadBoolean();
            source.NeedDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            source.NeedDetailedRotationsLeft = stream.ReadBoolean();
            source.NeedDetailedRotationsRight = stream.ReadBoolean();

            return source;
        }

        /// <summary>
        /// The row layout is unchanged from version 1; only the summary reader it calls differs.
        /// </summary>
        private static RmsdReportTarget ReadUnitDriverReportV2(DeserializationStream stream)
        {
            return new RmsdReportTarget
            {
                Defiances = stream.ReadArray(ReadDefianceV2),
                TargetId = stream.ReadString(),
                TargetTitle = stream.ReadString(),
                AggregatedObjects = stream.ReadString(),
                Summary = stream.ReadNullableClass(ReadUnitDriverReportSummaryV2),
                SpeedBarChart = stream.ReadByteArray()
            };
        }

        /// <summary>
        /// Same fields as the version 1 summary, in the same order, plus one trailing
        /// MovementDuration string after MarkAnalysisComment.
        /// </summary>
        private static RmsdReportTargetSummary ReadUnitDriverReportSummaryV2(DeserializationStream stream)
        {
            return new RmsdReportTargetSummary
            {
                Distance = stream.ReadString(),
                AllowedSpeedOverdraftsPercentage = stream.ReadString(),
                AllowedSpeedOverdraftsCount = stream.ReadString(),
                AllowedSpeedOverdrafts = stream.ReadString(),
                CriticalSpeedOverdraftsPercentage = stream.ReadString(),
                CriticalSpeedOverdraftsCount = stream.ReadString(),
                CriticalSpeedOverdrafts = stream.ReadString(),
                TimeWithoutBeamsPercentage = stream.ReadString(),
                TimeWithoutSeatBeltPercentage = stream.ReadString(),
                AccelerationsPer100Km = stream.ReadString(),
                AccelerationsCount = stream.ReadString(),
                BrakingsPer100Km = stream.ReadString(),
                BrakingsCount = stream.ReadString(),
                RotationsLeftPer100Km = stream.ReadString(),
                RotationsLeftCount = stream.ReadString(),
                RotationsRightPer100Km = stream.ReadString(),
                RotationsRightCount = stream.ReadString(),
                HighEngineSpeedPerHour = stream.ReadString(),
                HighEngineSpeedCount = stream.ReadString(),
                DrivingSafetyQuality = stream.ReadString(),
                AllowedSpeedRegimeQualityMark = stream.ReadInt32(),
                CriticalSpeedRegimeQualityMark = stream.ReadInt32(),
                EngineRevolutionsQualityMark = stream.ReadInt32(),
                AccelerationsQualityMark = stream.ReadInt32(),
                BrakingsQualityMark = stream.ReadInt32(),
                SeatBeltQualityMark = stream.ReadInt32(),
                BeamsQualityMark = stream.ReadInt32(),
                DrivingSafetyMark = stream.ReadInt32(),
                RotationsLeftQualityMark = stream.ReadInt32(),
                RotationsRightQualityMark = stream.ReadInt32(),
                IsTotal = stream.ReadBoolean(),
                TimeWithoutBeams = stream.ReadString(),
                TimeWithoutSeatBelt = stream.ReadString(),
                MarkAnalysisComment = stream.ReadString(),
                MovementDuration = stream.ReadString()
            };
        }

        /// <summary>
        /// Same field layout as ReadDefianceV1: string id, string name, Int32 type, four strings.
        /// </summary>
        private static RmsdDefiance ReadDefianceV2(DeserializationStream stream)
        {
            return new RmsdDefiance
            {
                DefianceId = stream.ReadString(),
                DefianceName = stream.ReadString(),
                DefianceType = stream.ReadInt32(),
                Profile = stream.ReadString(),
                Value = stream.ReadString(),
                DateTimeBegin = stream.ReadString(),
                Duration = stream.ReadString()
            };
        }

        /// <summary>
        /// The same thirty-seven titles as version 1, followed by one more,
        /// Summary_MovementDuration, for thirty-eight in all.
        /// </summary>
        private RmsdReportTitles ReadTitlesV2(DeserializationStream stream)
        {
            return new RmsdReportTitles
            {
                Report_Title = stream.ReadString(),
                Footer_Support = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_ReportPeriod_From = stream.ReadString(),
                UnitReportData_ReportPeriod_To = stream.ReadString(),
                UnitReportData_User = stream.ReadString(),
                Header_DefiancesList = stream.ReadString(),
                UnitTooltip = stream.ReadString(),
                Header_Quality = stream.ReadString(),
                Header_DefianceEvent = stream.ReadString(),
                Header_DefianceProfile = stream.ReadString(),
                Header_DefianceDateTimeBegin = stream.ReadString(),
                Header_DefianceDuration = stream.ReadString(),
                Header_DefianceMaxValue = stream.ReadString(),
                Summary_AccelerationsPer100km = stream.ReadString(),
                Summary_TimeWithoutBeamsPercentage = stream.ReadString(),
                Summary_BrakingsPer100km = stream.ReadString(),
                Summary_AllowedSpeedOverdraftsPercentage = stream.ReadString(),
                Summary_AllowedSpeedOverdraftTime = stream.ReadString(),
                Summary_AllowedSpeedOverdraftsCount = stream.ReadString(),
                Summary_AccelerationsCount = stream.ReadString(),
                Summary_CriticalSpeedOverdraftsPercentage = stream.ReadString(),
                Summary_CriticalSpeedOverdraftTime = stream.ReadString(),
                Summary_BrakingsCount = stream.ReadString(),
                Summary_CriticalSpeedOverdraftsCount = stream.ReadString(),
                Summary_TimeWithoutSeatBeltPercentage = stream.ReadString(),
                Summary_HighEngineSpeedCount = stream.ReadString(),
                Summary_Distance = stream.ReadString(),
                Summary_DrivingSafetyQuality = stream.ReadString(),
                Summary_Header_TotalData = stream.ReadString(),
                Summary_TimeWithoutBeams = stream.ReadString(),
                Summary_TimeWithoutSeatBelt = stream.ReadString(),
                Summary_HighEngineSpeedPerHour = stream.ReadString(),
                Summary_RotationsLeftCount = stream.ReadString(),
                Summary_RotationsRightCount = stream.ReadString(),
                Chart_SpeedBarChart = stream.ReadString(),
                Summary_MovementDuration = stream.ReadString()
            };
        }

        #endregion

        #region ReadReportV3

        /// <summary>
        /// Version 3 keeps the outer report structure of versions 1 and 2. Its changes are in the
        /// defiance rows and titles.
        /// </summary>
        private RmsdReport ReadReportV3(DeserializationStream stream)
        {
            var targetReports = stream.ReadNullableArray(ReadTargetDefianceInfoV3);

            var report = stream.ReadNullableClass(ReadReportDataSourceV3);
            return new RmsdReport(report)
            {
                TargetReports = targetReports
            };
        }

        /// <summary>
        /// Same target layout as earlier versions: an Int32 id and two nullable arrays.
        /// </summary>
        private static RmsdTargetInfo ReadTargetDefianceInfoV3(DeserializationStream stream)
        {
            var targetId = stream.ReadInt32();
            var defiances = stream.ReadNullableArray(ReadDefianceInfoV3);
            var unitSessions = stream.ReadNullableArray(ReadUnitSessionInfoV3);

            return new RmsdTargetInfo
            {
                TargetId = targetId,
                Defiances = defiances,
                UnitSessions = unitSessions
            };
        }

        /// <summary>
        /// Reads the same Guid, type byte, range and title sequence as the earlier versions.
        /// </summary>
        private static RmsdDefianceInfo ReadDefianceInfoV3(DeserializationStream stream)
        {
            var defianceId = stream.ReadGuid();

            var defianceTypeValue = stream.ReadByte();
            // As before, a type byte not declared in RmsdDefianceType becomes 0.
            var defianceType = (RmsdDefianceType)(Enum.IsDefined(typeof(RmsdDefianceType), defianceTypeValue) ? defianceTypeValue : 0);

            var period = stream.ReadDateTimeRange();
            var title = stream.ReadString();

            return new RmsdDefianceInfo
            {
                DefianceId = defianceId,
                DefianceType = defianceType,
                Period = period,
                Title = title
            };
        }

        /// <summary>
        /// Unit session layout is unchanged: an Int32 id then a date-time range.
        /// </summary>
        private static RmsdUnitSessionInfo ReadUnitSessionInfoV3(DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            var period = stream.ReadDateTimeRange();

            return new RmsdUnitSessionInfo { UnitId = unitId, Period = period };
        }

        /// <summary>
        /// Shared header reader through CustomSerializer, with the same body as the earlier
        /// helpers.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Shared column reader through CustomSerializer, with the same body as the earlier
        /// helpers.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Same data-source layout as version 2. The header and columns are read through the
        /// version 2 helpers, whose bodies match the version 3 ones, so the bytes read are the
        /// same.
        /// </summary>
        private RmsdReportDataSource ReadReportDataSourceV3(DeserializationStream stream)
        {
            var header = ReadReportHeaderV2(stream);
            var columns = ReadReportColumnsV2(stream);
            var targetId = stream.ReadString();
            var objectNamesAsSingleColumn = stream.ReadBoolean();

            // Target rows use ReadUnitDriverReportV3, whose defiance rows carry two extra strings.
            var targetReports = stream.ReadNullableArray(ReadUnitDriverReportV3);

            var titles = ReadTitlesV3(stream);

            RmsdReportDataSource source;
            source = new RmsdReportDataSource(header, columns, targetReports, targetId, objectNamesAsSingleColumn, titles);
            // The nine flags again follow the titles, in the order used since version 1.
            source.NeedDetailedAccelerations = stream.ReadBoolean();
            source.NeedDetailedAllowedSpeedOverdrafts = stream.ReadBoolean();
            source.NeedDetailedBrakings = stream.ReadBoolean();
            source.NeedDetailedCriticalEngineSpeed = stream.ReadBoolean();
            source.NeedDetailedCriticalSpeedOverdrafts = stream.ReadBoolean();
            source.NeedDetailedMovingWithoutBeams = stream.ReadBoolean();
            source.NeedDetailedMovingWithoutSeatBelt = stream.ReadBoolean();
            source.NeedDetailedRotationsLeft = stream.ReadBoolean();
            source.NeedDetailedRotationsRight = stream.ReadBoolean();

            return source;
        }

        /// <summary>
        /// Row layout is unchanged; the defiance array it holds is read with ReadDefianceV3.
        /// </summary>
        private static RmsdReportTarget ReadUnitDriverReportV3(DeserializationStream stream)
        {
            return new RmsdReportTarget
            {
                Defiances = stream.ReadArray(ReadDefianceV3),
                TargetId = stream.ReadString(),
                TargetTitle = stream.ReadString(),
                AggregatedObjects = stream.ReadString(),
                Summary = stream.ReadNullableClass(ReadUnitDriverReportSummaryV3),
                SpeedBarChart = stream.ReadByteArray()
            };
        }

        /// <summary>
        /// The summary matches version 2, including the trailing MovementDuration.
        /// </summary>
        private static RmsdReportTargetSummary ReadUnitDriverReportSummaryV3(DeserializationStream stream)
        {
            return new RmsdReportTargetSummary
            {
                Distance = stream.ReadString(),
                AllowedSpeedOverdraftsPercentage = stream.ReadString(),
                AllowedSpeedOverdraftsCount = stream.ReadString(),
                AllowedSpeedOverdrafts = stream.ReadString(),
                CriticalSpeedOverdraftsPercentage = stream.ReadString(),
                CriticalSpeedOverdraftsCount = stream.ReadString(),
                CriticalSpeedOverdrafts = stream.ReadString(),
                TimeWithoutBeamsPercentage = stream.ReadString(),
                TimeWithoutSeatBeltPercentage = stream.ReadString(),
                AccelerationsPer100Km = stream.ReadString(),
                AccelerationsCount = stream.ReadString(),
                BrakingsPer100Km = stream.ReadString(),
                BrakingsCount = stream.ReadString(),
                RotationsLeftPer100Km = stream.ReadString(),
                RotationsLeftCount = stream.ReadString(),
                RotationsRightPer100Km = stream.ReadString(),
                RotationsRightCount = stream.ReadString(),
                HighEngineSpeedPerHour = stream.ReadString(),
                HighEngineSpeedCount = stream.ReadString(),
                DrivingSafetyQuality = stream.ReadString(),
                AllowedSpeedRegimeQualityMark = stream.ReadInt32(),
                CriticalSpeedRegimeQualityMark = stream.ReadInt32(),
                EngineRevolutionsQualityMark = stream.ReadInt32(),
                AccelerationsQualityMark = stream.ReadInt32(),
                BrakingsQualityMark = stream.ReadInt32(),
                SeatBeltQualityMark = stream.ReadInt32(),
                BeamsQualityMark = stream.ReadInt32(),
                DrivingSafetyMark = stream.ReadInt32(),
                RotationsLeftQualityMark = stream.ReadInt32(),
                RotationsRightQualityMark = stream.ReadInt32(),
                IsTotal = stream.ReadBoolean(),
                TimeWithoutBeams = stream.ReadString(),
                TimeWithoutSeatBelt = stream.ReadString(),
                MarkAnalysisComment = stream.ReadString(),
                MovementDuration = stream.ReadString()
            };
        }

        /// <summary>
        /// Version 3 defiance rows insert an Address string between Profile and Value, and add a
        /// SessionObject string at the end, for nine fields in all.
        /// </summary>
        private static RmsdDefiance ReadDefianceV3(DeserializationStream stream)
        {
            return new RmsdDefiance
            {
                DefianceId = stream.ReadString(),
                DefianceName = stream.ReadString(),
                DefianceType = stream.ReadInt32(),
                Profile = stream.ReadString(),
                Address = stream.ReadString(),
                Value = stream.ReadString(),
                DateTimeBegin = stream.ReadString(),
                Duration = stream.ReadString(),
                SessionObject = stream.ReadString()
            };
        }

        /// <summary>
        /// Version 2's thirty-eight titles, with Header_DefianceAddress inserted after
        /// Header_DefianceProfile and Header_DefianceSessionObject appended at the end, for forty
        /// strings in all.
        /// </summary>
        private RmsdReportTitles ReadTitlesV3(DeserializationStream stream)
        {
            return new RmsdReportTitles
            {
                Report_Title = stream.ReadString(),
                Footer_Support = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_ReportPeriod_From = stream.ReadString(),
                UnitReportData_ReportPeriod_To = stream.ReadString(),
                UnitReportData_User = stream.ReadString(),
                Header_DefiancesList = stream.ReadString(),
                UnitTooltip = stream.ReadString(),
                Header_Quality = stream.ReadString(),
                Header_DefianceEvent = stream.ReadString(),
                Header_DefianceProfile = stream.ReadString(),
                Header_DefianceAddress = stream.ReadString(),
                Header_DefianceDateTimeBegin = stream.ReadString(),
                Header_DefianceDuration = stream.ReadString(),
                Header_DefianceMaxValue = stream.ReadString(),
                Summary_AccelerationsPer100km = stream.ReadString(),
                Summary_TimeWithoutBeamsPercentage = stream.ReadString(),
                Summary_BrakingsPer100km = stream.ReadString(),
                Summary_AllowedSpeedOverdraftsPercentage = stream.ReadString(),
                Summary_AllowedSpeedOverdraftTime = stream.ReadString(),
                Summary_AllowedSpeedOverdraftsCount = stream.ReadString(),
                Summary_AccelerationsCount = stream.ReadString(),
                Summary_CriticalSpeedOverdraftsPercentage = stream.ReadString(),
                Summary_CriticalSpeedOverdraftTime = stream.ReadString(),
                Summary_BrakingsCount = stream.ReadString(),
                Summary_CriticalSpeedOverdraftsCount = stream.ReadString(),
                Summary_TimeWithoutSeatBeltPercentage = stream.ReadString(),
                Summary_HighEngineSpeedCount = stream.ReadString(),
                Summary_Distance = stream.ReadString(),
                Summary_DrivingSafetyQuality = stream.ReadString(),
                Summary_Header_TotalData = stream.ReadString(),
                Summary_TimeWithoutBeams = stream.ReadString(),
                Summary_TimeWithoutSeatBelt = stream.ReadString(),
                Summary_HighEngineSpeedPerHour = stream.ReadString(),
                Summary_RotationsLeftCount = stream.ReadString(),
                Summary_RotationsRightCount = stream.ReadString(),
                Chart_SpeedBarChart = stream.ReadString(),
                Summary_MovementDuration = stream.ReadString(),
                Header_DefianceSessionObject = stream.ReadString()
            };
        }

        #endregion
    }
}
