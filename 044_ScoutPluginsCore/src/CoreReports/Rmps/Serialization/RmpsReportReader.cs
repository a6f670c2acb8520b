/*
 * Rebuilds reports and report settings from a DeserializationStream, mirroring RmpsReportWriter
 * field for field. Each entry point goes through ReadNullableClass, then reads an integer version
 * that picks the decoder; report data has one version and settings two, and any other number
 * raises SerializationException. The header and column collection are handed to their own readers,
 * then arrays of days and units follow. Reads are positional, so any change to field order here
 * must be matched in the writer, or later fields decode from the wrong bytes.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rmps.Serialization
{
    public class RmpsReportReader: 
        ICustomReader<RmpsReport>,
        ICustomReader<IReport>,
        ICustomReader<RmpsReportSettings>,
        ICustomReader<IReportSettings>
    {
        public RmpsReport Read(DeserializationStream stream)
        {
            // The IReport method below runs the same ReadReport, returning the same object under a
            // different static type.
            return stream.ReadNullableClass(ReadReport);
        }

        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReport);
        }
        
        RmpsReportSettings ICustomReader<RmpsReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }

        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }
        
        /// <summary>
        /// Helpers for the nested header and column sections; using them makes ReadReport and
        /// ReadReportDataSourceV1 instance methods, while the settings readers stay static.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();

        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

        private RmpsReport ReadReport(DeserializationStream stream)
        {
            // Only version 1 exists; the version is read before the payload, so a stream with any
            // other version fails here instead of being misread.
            if (stream.ReadInt32() == 1)
            {
                return ReadReportV1(stream);
            }
            throw new System.Runtime.Serialization.SerializationException();
        }

        private RmpsReport ReadReportV1(DeserializationStream stream)
        {
            // The data source goes through its own ReadNullableClass call nested inside the
            // report's, matching the nested WriteNullableClass in the writer.
            return new RmpsReport(
                stream.ReadNullableClass(ReadReportDataSourceV1));
        }

        private static RmpsReportSettings ReadSettings(DeserializationStream stream)
        {
            int version = stream.ReadInt32();
            if (version == 1)
            {
                return ReadSettingsV1(stream);
            }            
            // Version 2 adds TimeFormat after the version 1 fields.
            if (version == 2)
            {
                return ReadSettingsV2(stream);
            }
            throw new System.Runtime.Serialization.SerializationException();
        }

        /// <summary>
        /// Version 1 carries no TimeFormat, so the result keeps the constructor default,
        /// HoursMinutesSeconds. Shift bounds are seconds since midnight: 25200 becomes 07:00 and
        /// 72000 becomes 20:00.
        /// </summary>
        private static RmpsReportSettings ReadSettingsV1(DeserializationStream stream)
        {
            return new RmpsReportSettings
            {
                IsShiftsConsidered = stream.ReadBoolean(), 
                ShiftBeginTime = TimeSpan.FromSeconds(stream.ReadDouble()),
                ShiftEndTime = TimeSpan.FromSeconds(stream.ReadDouble())
            };
        }

        private static RmpsReportSettings ReadSettingsV2(DeserializationStream stream)
        {
            return new RmpsReportSettings
            {
                IsShiftsConsidered = stream.ReadBoolean(),
                ShiftBeginTime = TimeSpan.FromSeconds(stream.ReadDouble()),
                ShiftEndTime = TimeSpan.FromSeconds(stream.ReadDouble()),
                TimeFormat = (TimeFormat)stream.ReadInt32()
            };
        }

        private RmpsReportDataSource ReadReportDataSourceV1(DeserializationStream stream)
        {
            ScoutReportHeader header = ReadReportHeaderV1(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV1(stream);
            // Object initializer assignments run in the order written, which here is also the
            // stream order: day reports, then the flag, then summaries, then the two shift
            // strings.
            return new RmpsReportDataSource
            {
                Header = header, 
                ReportColumns = reportColumns, 
                DayReports = stream.ReadArray(ReadDayReportV1),
                IsShiftsConsidered = stream.ReadBoolean(), 
                ReportSummaries = stream.ReadArray(ReadUnitInfoV1), 
                ShiftBeginTime = stream.ReadString(), 
                ShiftEndTime = stream.ReadString()
            };
        }

        private ScoutReportHeader ReadReportHeaderV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        private ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        private static RmpsReportDay ReadDayReportV1(DeserializationStream stream)
        {
            return new RmpsReportDay
            {
                BeginDateTimeValue = stream.ReadDateTime(), 
                Day = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                IsWeekEnd = stream.ReadBoolean(),
                Results = stream.ReadArray(ReadUnitInfoV1)
            };
        }

        private static RmpsReportUnit ReadUnitInfoV1(DeserializationStream stream)
        {
            // Fields are read in alphabetical order of name, with UnitId as an int between
            // TotalStopTime and UnitName, matching WriteUnitReport.
            return new RmpsReportUnit
            {
                AdditionalConsumerWorkTime = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                FuelSpentAtRates = stream.ReadString(),
                IdleTime = stream.ReadString(),
                MileageInShift = stream.ReadString(),
                MoveTime = stream.ReadString(),
                StopTime = stream.ReadString(),
                TimeBegin = stream.ReadString(),
                TimeEnd = stream.ReadString(),
                TotalMileage = stream.ReadString(),
                TotalStopTime = stream.ReadString(),
                UnitId = stream.ReadInt32(),
                UnitName = stream.ReadString(),
                WorkTime = stream.ReadString()
            };
        }
    }
}
