/*
 * Reads the binary form of a report, and of its settings, from a DeserializationStream. Each Read
 * entry point wraps the work in ReadNullableClass, and a leading Int32 version then picks the
 * versioned reader that parses the rest. An unknown version throws SerializationException. A
 * report holds a nullable data source made of a header, a column collection and an array of unit
 * summaries, and later versions only append fields to each unit. Every field is read by position,
 * so the order of reads must match RsbReportWriter exactly.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rsb.Serialization
{
    public class RsbReportReader : ICustomReader<RsbReport>, ICustomReader<IReport>, ICustomReader<RsbReportSettings>, ICustomReader<IReportSettings>
    {
        /// <summary>
        /// Both nested readers are created once per RsbReportReader and reused by the header and
        /// column reads of every version.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

        #region ICustomReader<RsbReport> Members

        public RsbReport Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReport);
        }

        #endregion

        #region ICustomReader<IReport> Members

        /// <summary>
        /// The typed entry point and the IReport entry point share ReadReport, so both accept
        /// exactly the same stream layout.
        /// </summary>
        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReport);
        }

        #endregion

        private RsbReport ReadReport(DeserializationStream stream)
        {
            // Versions 1 and 2 are accepted for reading even though RsbReportWriter only writes
            // ReportVersion 3.
            var version = stream.ReadInt32();
            switch (version)
            {
                case 1:
                    return ReadReportV1(stream);
                case 2:
                    return ReadReportV2(stream);
                case 3:
                    return ReadReportV3(stream);
            }
            // Reached for any version other than 1, 2 or 3, such as 0 or 4; no partial report is
            // returned.
            throw new SerializationException();
        }

        #region ReadReport V1

        private RsbReport ReadReportV1(DeserializationStream stream)
        {
            // The data source has its own nullable wrapper inside the versioned report, separate
            // from the wrapper around the report itself.
            return new RsbReport(stream.ReadNullableClass(ReadReportDataSourceV1));
        }

        private RsbReportDataSource ReadReportDataSourceV1(DeserializationStream stream)
        {
            // Header, then columns, then the unit array, in the same order as
            // RsbReportWriter.WriteReportDataSource. Swapping any two of these reads would misread
            // the stream.
            var header = ReadReportHeaderV1(stream);
            var columns = ReadReportColumnsV1(stream);
            var units = stream.ReadArray(ReadUnitSummaryV1);
            return new RsbReportDataSource(columns, units) { Header = header };
        }

        /// <summary>
        /// The header and column reads are identical in all three versions; only the unit layout
        /// differs.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        private ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Properties not listed here are not assigned by this reader, so they keep whatever
        /// RsbReportUnit gives them by default.
        /// </summary>
        private static RsbReportUnit ReadUnitSummaryV1(DeserializationStream stream)
        {
            // Object initializer assignments run top to bottom, so this list is the read order. It
            // has 19 fields, all strings except DrainingsCount and FillingsCount, which are Int32.
            return new RsbReportUnit
            {
                AverageSpeed = stream.ReadString(),
                BeginVolume = stream.ReadString(),
                BreakTime = stream.ReadString(),
                DrainingsCount = stream.ReadInt32(),
                EndVolume = stream.ReadString(),
                EngineIdleTime = stream.ReadString(),
                EngineOnTime = stream.ReadString(),
                EngineWorkTime = stream.ReadString(),
                FillingsCount = stream.ReadInt32(),
                FillingsDownVolume = stream.ReadString(),
                FillingsUpVolume = stream.ReadString(),
                FuelSpent = stream.ReadString(),
                MaxSpeed = stream.ReadString(),
                Mileage = stream.ReadString(),
                MileageAtBreak = stream.ReadString(),
                MoveTime = stream.ReadString(),
                ParkingTime = stream.ReadString(),
                UnitName = stream.ReadString(),
                StateNumber = stream.ReadString()
            };
        }

        #endregion

        #region ReadReport V2

        private RsbReport ReadReportV2(DeserializationStream stream)
        {
            return new RsbReport(stream.ReadNullableClass(ReadReportDataSourceV2));
        }

        private RsbReportDataSource ReadReportDataSourceV2(DeserializationStream stream)
        {
            var header = ReadReportHeaderV2(stream);
            var columns = ReadReportColumnsV2(stream);
            var units = stream.ReadArray(ReadUnitSummaryV2);
            return new RsbReportDataSource(columns, units) { Header = header };
        }

        private ScoutReportHeader ReadReportHeaderV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        private ReportColumnCollection ReadReportColumnsV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        private static RsbReportUnit ReadUnitSummaryV2(DeserializationStream stream)
        {
            // The same 19 fields in the same order as V1, followed by the three odometer strings,
            // 22 in all.
            return new RsbReportUnit
            {
                AverageSpeed = stream.ReadString(),
                BeginVolume = stream.ReadString(),
                BreakTime = stream.ReadString(),
                DrainingsCount = stream.ReadInt32(),
                EndVolume = stream.ReadString(),
                EngineIdleTime = stream.ReadString(),
                EngineOnTime = stream.ReadString(),
                EngineWorkTime = stream.ReadString(),
                FillingsCount = stream.ReadInt32(),
                FillingsDownVolume = stream.ReadString(),
                FillingsUpVolume = stream.ReadString(),
                FuelSpent = stream.ReadString(),
                MaxSpeed = stream.ReadString(),
                Mileage = stream.ReadString(),
                MileageAtBreak = stream.ReadString(),
                MoveTime = stream.ReadString(),
                ParkingTime = stream.ReadString(),
                UnitName = stream.ReadString(),
                StateNumber = stream.ReadString(),
                OdometerMileageAtBegin = stream.ReadString(),
                OdometerMileageAtEnd = stream.ReadString(),
                OdometerMileage = stream.ReadString()
            };
        }

        #endregion

        #region ReadReport V3

        private RsbReport ReadReportV3(DeserializationStream stream)
        {
            return new RsbReport(stream.ReadNullableClass(ReadReportDataSourceV3));
        }

        private RsbReportDataSource ReadReportDataSourceV3(DeserializationStream stream)
        {
            var header = ReadReportHeaderV3(stream);
            var columns = ReadReportColumnsV3(stream);
            var units = stream.ReadArray(ReadUnitSummaryV3);
            return new RsbReportDataSource(columns, units) { Header = header };
        }

        private ScoutReportHeader ReadReportHeaderV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        private ReportColumnCollection ReadReportColumnsV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        private static RsbReportUnit ReadUnitSummaryV3(DeserializationStream stream)
        {
            // The 22 fields of V2 plus FirstEngineTurnOnTime and FuelFlowSpent, 24 in all. This is
            // the layout RsbReportWriter.WriteUnitSummary produces.
            return new RsbReportUnit
            {
                AverageSpeed = stream.ReadString(),
                BeginVolume = stream.ReadString(),
                BreakTime = stream.ReadString(),
                DrainingsCount = stream.ReadInt32(),
                EndVolume = stream.ReadString(),
                EngineIdleTime = stream.ReadString(),
                EngineOnTime = stream.ReadString(),
                EngineWorkTime = stream.ReadString(),
                FillingsCount = stream.ReadInt32(),
                FillingsDownVolume = stream.ReadString(),
                FillingsUpVolume = stream.ReadString(),
                FuelSpent = stream.ReadString(),
                MaxSpeed = stream.ReadString(),
                Mileage = stream.ReadString(),
                MileageAtBreak = stream.ReadString(),
                MoveTime = stream.ReadString(),
                ParkingTime = stream.ReadString(),
                UnitName = stream.ReadString(),
                StateNumber = stream.ReadString(),
                OdometerMileageAtBegin = stream.ReadString(),
                OdometerMileageAtEnd = stream.ReadString(),
                OdometerMileage = stream.ReadString(),
                FirstEngineTurnOnTime = stream.ReadString(),
                FuelFlowSpent = stream.ReadString()
            };
        }

        #endregion ReadReport Parts

        #region ICustomReader<RsbReportSettings> Members

        /// <summary>
        /// The settings readers mirror the report readers: both entry points share ReadSettings
        /// under a nullable wrapper.
        /// </summary>
        RsbReportSettings ICustomReader<RsbReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }

        #endregion

        #region ICustomReader<IReportSettings> Members

        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }

        #endregion

        private RsbReportSettings ReadSettings(DeserializationStream stream)
        {
            // Settings have their own version counter, separate from the report version;
            // RsbReportWriter writes version 2.
            var version = stream.ReadInt32();
            switch (version)
            {
                case 1:
                    return ReadSettingsV1(stream);
                case 2:
                    return ReadSettingsV2(stream);
            }
            // Any settings version other than 1 or 2 throws.
            throw new SerializationException();
        }

        private static RsbReportSettings ReadSettingsV1(DeserializationStream stream)
        {
            // Version 1 holds only MinBreakMileageKm as a double. TimeFormat is not assigned here
            // and keeps whatever RsbReportSettings sets by default.
            return new RsbReportSettings
            {
                MinBreakMileageKm = stream.ReadDouble()
            };
        }

        /// <summary>
        /// Version 2 adds TimeFormat, cast straight back from the Int32 that WriteSettings stores.
        /// </summary>
        private static RsbReportSettings ReadSettingsV2(DeserializationStream stream)
        {
            return new RsbReportSettings
            {
                MinBreakMileageKm = stream.ReadDouble(),
                TimeFormat = (TimeFormat) stream.ReadInt32()
            };
        }
    }
}
