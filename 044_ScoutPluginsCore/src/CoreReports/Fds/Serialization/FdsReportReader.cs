/*
 * Turns versioned binary data from a DeserializationStream back into FDS group reports and their
 * settings objects. Each explicit ICustomReader implementation passes the stream to a
 * version-aware helper, which calls ReadReportWithVersion or ReadReportSettingsWithVersion with
 * the stored version byte. Those two methods dispatch to a per-version chain of Read*Vn methods.
 * Each chain reads fields strictly in stream order: report columns, header, units data, day data
 * and, from version 4, a block of title strings. Column collections and later headers are
 * delegated, through CustomSerializer.Instance, to two reader instances held in fields. Unknown
 * versions produce null.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Fds.Serialization
{
    /// <summary>
    /// One instance serves four reader contracts. A caller asking for the concrete FdsGroupReport
    /// or for the IReport abstraction gets the same decoding, and the same holds for
    /// FdsReportSettings and IReportSettings. Because every interface is implemented explicitly,
    /// the Read methods can be reached only through an interface reference, not through an
    /// FdsReportReader variable.
    /// </summary>
    public class FdsReportReader
        : ICustomReader<FdsGroupReport>,
        ICustomReader<IReport>,
        ICustomReader<FdsReportSettings>,
        ICustomReader<IReportSettings>
    {
        #region private readonly - объекты для десериализации

        /// <summary>
        /// Column reader passed to CustomSerializer by every ReadReportColumnsVn and
        /// ReadReportSettingsColumnsVn method, so report column lists and settings column lists
        /// decode the same way. It is created once per FdsReportReader and reused for every nested
        /// read.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        /// <summary>
        /// Header reader used from version 2 onward. Version 1 headers are decoded field by field
        /// in ReadFdsReportHeaderV1 instead, so version 1 data never reaches this field.
        /// </summary>
        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

        #endregion

        #region Implementation of ICustomReader<out FdsGroupReport>

        FdsGroupReport ICustomReader<FdsGroupReport>.Read(DeserializationStream stream)
        {
            // The version byte stored with the object selects the layout. The helper hands that
            // byte to ReadReportWithVersion, which returns null for any version outside 1 to 4.
            // The IReport implementation below takes the same path, so both return equivalent
            // objects for identical bytes.
            return stream.ReadNullableClassWithVersion<FdsGroupReport>(ReadReportWithVersion);
        }

        #endregion

        #region Implementation of ICustomReader<out IReport>

        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            // Although the declared result is IReport, the helper is typed to FdsGroupReport. An
            // IReport read through this reader is therefore always an FdsGroupReport or null.
            return stream.ReadNullableClassWithVersion<FdsGroupReport>(ReadReportWithVersion);
        }

        #endregion

        #region Implementation of ICustomReader<out FdsReportSettings>

        FdsReportSettings ICustomReader<FdsReportSettings>.Read(DeserializationStream stream)
        {
            // Settings go through their own version chain, separate from the report version.
            // Settings know only versions 1 and 2, so a settings object tagged with version 3
            // yields null even though reports accept 3.
            return stream.ReadNullableClassWithVersion<FdsReportSettings>(ReadReportSettingsWithVersion);
        }

        #endregion

        #region Implementation of ICustomReader<out IReportSettings>
        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            // Mirrors the FdsReportSettings reader above. A caller that holds only the
            // IReportSettings abstraction still receives a concrete FdsReportSettings, or null.
            return stream.ReadNullableClassWithVersion<FdsReportSettings>(ReadReportSettingsWithVersion);
        }

        #endregion

        #region private Read*WithVersion - десериализация с заметным версии

        /// <summary>
        /// Maps a settings version to its decoder. Version 1 yields settings with
        /// BuildSummaryDataOnly forced to false. Version 2 reads that flag from the stream. Version
        /// 0 or 3 falls through to null.
        /// </summary>
        private FdsReportSettings ReadReportSettingsWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadReporSettingstV1(stream);

            if (version == 2)
                return ReadReporSettingstV2(stream);

            // An unknown version gives null without any further bytes being read here. A new
            // settings version needs its own branch above; without one it reads as null.
            return null;
        }

        /// <summary>
        /// Maps a report version to its top-level reader. Version 1 reads the header field by
        /// field, version 2 moves header decoding to ScoutReportHeaderReader, version 3 drops one
        /// string from every row, and version 4 appends a block of title strings after the day
        /// data. A version byte of 4 routes to ReadReportV4, while 5 or 0 returns null.
        /// </summary>
        private FdsGroupReport ReadReportWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadReportV1(stream);

            if (version == 2)
                return ReadReportV2(stream);

            if (version == 3)
                return ReadReportV3(stream);

            if (version == 4)
                return ReadReportV4(stream);

            // Same null fallback as for settings: no exception is thrown for an unknown version.
            // Callers must therefore treat a null report as a possible result even when a
            // versioned object was present in the stream.
            return null;
        }

        #endregion

        #region private Read*V1 - десериализация объекта версии 1

        /// <summary>
        /// Top-level layout shared by all four versions: a nullable data source followed by a
        /// nullable interaction data source, in that order. Only the inner readers change from one
        /// version to the next.
        /// </summary>
        private FdsGroupReport ReadReportV1(DeserializationStream stream)
        {
            // The data source carries all report content. It has to be read before the interaction
            // part because the stream is consumed strictly in sequence.
            var dataSource = stream.ReadNullableClass(ReadFdsReportDataSourceV1);
            // The interaction reader reads no bytes of its own and returns an empty
            // FdsReportInteractionDataSource. This slot's footprint in the stream is therefore
            // whatever ReadNullableClass itself reads.
            var interactionDataSource = stream.ReadNullableClass(ReadFdsReportInteractionDataSourceV1);
            return new FdsGroupReport
            {
                DataSource = dataSource,
                InteractionDataSource = interactionDataSource,
            };
        }

        #region private Read*V1 - <FdsReportDataSource>, <ReportColumnCollection>, <ScoutReportHeader>, <FdsUnitsData>, <FdsDayData>, <FdsReportInteractionDataSource>

        /// <summary>
        /// Version 1 data source order: columns, nullable header, nullable units data, then a
        /// nullable array of days. Changing the order of these four reads would misalign every
        /// field that follows.
        /// </summary>
        private FdsReportDataSource ReadFdsReportDataSourceV1(DeserializationStream stream)
        {
            // Columns are not wrapped in ReadNullableClass. They are decoded directly through
            // CustomSerializer with the shared column reader.
            var columns = ReadReportColumnsV1(stream);
            // In version 1 only, the header sits in its own nullable wrapper and is decoded inline
            // by ReadFdsReportHeaderV1. Versions 2 to 4 pass it straight to CustomSerializer.
            var header = stream.ReadNullableClass(ReadFdsReportHeaderV1);
            var unitsData = stream.ReadNullableClass(ReadFdsUnitsDataV1);
            // Each array element is decoded by ReadFdsDayDataV1, which decodes its rows with
            // ReadFdsRowV1. The whole version 1 tree therefore uses a single row layout.
            var daysDatas = stream.ReadNullableArray(ReadFdsDayDataV1);

            return new FdsReportDataSource
            {
                ReportColumns = columns,
                Header = header,
                UnitsData = unitsData,
                DaysDatas = daysDatas,
            };
        }

        private ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
        {
            // All four report column readers and both settings column readers make this same call,
            // so this class does not version the column layout. Any change to that layout belongs
            // in the column reader itself.
            return CustomSerializer.Instance.Deserialize<ReportColumnCollection>(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Reads nine values in fixed order and keeps four: the title, the begin and end dates, and
        /// the user name. The five discarded values are still read so the stream position moves
        /// past them. Removing any of those reads would shift the units data that follows onto the
        /// wrong bytes.
        /// </summary>
        private ScoutReportHeader ReadFdsReportHeaderV1(DeserializationStream stream)
        {
            var title = stream.ReadString();
            /*subtitle*/stream.ReadString();
            var beginDateTime = stream.ReadDateTime();
            /*beginDateTimeForDisplay*/stream.ReadString();
            var endDateTime = stream.ReadDateTime();
            var userName = stream.ReadString();
            /*footerLeft*/stream.ReadString();
            /*footerCenter*/stream.ReadString();
            /*footerRight*/stream.ReadString();

            // Only four properties are set. The display and footer strings read above are dropped,
            // and the other header properties keep whatever defaults ScoutReportHeader gives them.
            return new ScoutReportHeader
            {
                Title = title,
                BeginDateTime = beginDateTime,
                EndDateTime = endDateTime,
                UserName = userName,
            };
        }

        /// <summary>
        /// Units data is a nullable array of per-unit rows followed by a nullable summary row.
        /// Either part may be absent independently of the other.
        /// </summary>
        private FdsUnitsData ReadFdsUnitsDataV1(DeserializationStream stream)
        {
            var unitsRows = stream.ReadNullableArray(ReadFdsRowV1);
            var summaryRow = stream.ReadNullableClass(ReadFdsRowV1);

            return new FdsUnitsData
            {
                UnitsRows = unitsRows,
                SummaryRow = summaryRow,
            };
        }

        /// <summary>
        /// A row is a string id, two DateTime values and then a long run of strings, all read in
        /// exactly this sequence. Figures such as volumes, mileage and consumption arrive as
        /// strings, and nothing here parses or validates them. Including the unnamed read below, a
        /// version 1 row consumes 36 strings and 2 dates.
        /// </summary>
        private FdsRow ReadFdsRowV1(DeserializationStream stream)
        {
            var interactionUnitId = stream.ReadString();
            var interactionBeginDateTime = stream.ReadDateTime();
            var interactionEndDateTime = stream.ReadDateTime();
            var unitName = stream.ReadString();
            var rowIdForInteraction = stream.ReadString();
            var unitDescription = stream.ReadString();
            var drivers = stream.ReadString();
            var fuelingsCount = stream.ReadString();
            var fuelingsVolume = stream.ReadString();
            var defuelingsCount = stream.ReadString();
            var defuelingsVolume = stream.ReadString();
            var engineOnTime = stream.ReadString();
            var engineOffTime = stream.ReadString();
            var beginFuelBalance = stream.ReadString();
            var endFuelBalance = stream.ReadString();
            var summoryFactMileage = stream.ReadString();
            var summoryFactMotohours = stream.ReadString();
            var summoryFactConsumptionAll = stream.ReadString();
            var summoryFactConsumption100Km = stream.ReadString();
            var summoryFactConsumptionLiterPerHours = stream.ReadString();
            var summoryByNormsConsumptionAll = stream.ReadString();
            // A string between the by-norms total and the by-norms per-hour value is read and
            // discarded. Only version 1 and 2 rows contain it, and it is the sole difference
            // between ReadFdsRowV2 and ReadFdsRowV3.
            stream.ReadString();
            var summoryByNormsConsumptionLiterPerHours = stream.ReadString();
            var inMoveFactMotohours = stream.ReadString();
            var inMoveFactConsumptionAll = stream.ReadString();
            var inMoveFactConsumption100Km = stream.ReadString();
            var inMoveByNormsConsumptionAll = stream.ReadString();
            var inMoveByNormsConsumption100Km = stream.ReadString();
            var idlingFactMotohours = stream.ReadString();
            var idlingFactConsumptionAll = stream.ReadString();
            var idlingFactConsumptionLiterPerHours = stream.ReadString();
            var idlingByNormsConsumptionAll = stream.ReadString();
            var idlingByNormsConsumptionLiterPerHours = stream.ReadString();
            var inBreakFactMileage = stream.ReadString();
            var inBreakFactMotohours = stream.ReadString();
            var inBreakFactConsumptionAll = stream.ReadString();
            var inBreakFactConsumption100Km = stream.ReadString();
            var inBreakFactConsumptionLiterPerHours = stream.ReadString();

            // The initializer only copies the locals. The stream order is fixed by the reads
            // above, not by the order of these assignments.
            return new FdsRow
            {
                InteractionUnitId = interactionUnitId,
                InteractionBeginDateTime = interactionBeginDateTime,
                InteractionEndDateTime = interactionEndDateTime,
                UnitName = unitName,
                RowIdForInteraction = rowIdForInteraction,
                UnitDescription = unitDescription,
                Drivers = drivers,
                FuelingsCount = fuelingsCount,
                FuelingsVolume = fuelingsVolume,
                DefuelingsCount = defuelingsCount,
                DefuelingsVolume = defuelingsVolume,
                EngineOnTime = engineOnTime,
                EngineOffTime = engineOffTime,
                BeginFuelBalance = beginFuelBalance,
                EndFuelBalance = endFuelBalance,
                SummoryFactMileage = summoryFactMileage,
                SummoryFactMotohours = summoryFactMotohours,
                SummoryFactConsumptionAll = summoryFactConsumptionAll,
                SummoryFactConsumption100Km = summoryFactConsumption100Km,
                SummoryFactConsumptionLiterPerHours = summoryFactConsumptionLiterPerHours,
                SummoryByNormsConsumptionAll = summoryByNormsConsumptionAll,
                SummoryByNormsConsumptionLiterPerHours = summoryByNormsConsumptionLiterPerHours,
                InMoveFactMotohours = inMoveFactMotohours,
                InMoveFactConsumptionAll = inMoveFactConsumptionAll,
                InMoveFactConsumption100Km = inMoveFactConsumption100Km,
                InMoveByNormsConsumptionAll = inMoveByNormsConsumptionAll,
                InMoveByNormsConsumption100Km = inMoveByNormsConsumption100Km,
                IdlingFactMotohours = idlingFactMotohours,
                IdlingFactConsumptionAll = idlingFactConsumptionAll,
                IdlingFactConsumptionLiterPerHours = idlingFactConsumptionLiterPerHours,
                IdlingByNormsConsumptionAll = idlingByNormsConsumptionAll,
                IdlingByNormsConsumptionLiterPerHours = idlingByNormsConsumptionLiterPerHours,
                InBreakFactMileage = inBreakFactMileage,
                InBreakFactMotohours = inBreakFactMotohours,
                InBreakFactConsumptionAll = inBreakFactConsumptionAll,
                InBreakFactConsumption100Km = inBreakFactConsumption100Km,
                InBreakFactConsumptionLiterPerHours = inBreakFactConsumptionLiterPerHours,
            };
        }

        /// <summary>
        /// A day block is a header string, a nullable array of rows, and then a summary row.
        /// </summary>
        private FdsDayData ReadFdsDayDataV1(DeserializationStream stream)
        {
            var dayDataHeader = stream.ReadString();
            var dayRows = stream.ReadNullableArray(ReadFdsRowV1);
            // The summary row is read directly, not through ReadNullableClass, so the day layout
            // has no null marker for it and its fields must follow the rows immediately. The units
            // summary in ReadFdsUnitsDataV1, by contrast, is nullable.
            var summaryRow = ReadFdsRowV1(stream);

            return new FdsDayData()
                   {
                       DayDataHeader = dayDataHeader,
                       DayRows = dayRows,
                       SummaryRow = summaryRow,
                   };
        }

        private FdsReportInteractionDataSource ReadFdsReportInteractionDataSourceV1(DeserializationStream stream)
        {
            // Returns a new empty object without reading anything. Interaction data is therefore
            // not restored from the stream in any version.
            return new FdsReportInteractionDataSource();
        }

        #endregion

        #endregion

        #region private Read*V2 - десериализация объекта версии 2

        /// <summary>
        /// Same two-part structure as version 1. The difference lies in the data source reader,
        /// which decodes the header through ScoutReportHeaderReader.
        /// </summary>
        private FdsGroupReport ReadReportV2(DeserializationStream stream)
        {
            var dataSource = stream.ReadNullableClass(ReadFdsReportDataSourceV2);
            var interactionDataSource = stream.ReadNullableClass(ReadFdsReportInteractionDataSourceV2);
            return new FdsGroupReport
            {
                DataSource = dataSource,
                InteractionDataSource = interactionDataSource,
            };
        }

        #region private Read*V2 - <FdsReportDataSource>, <ReportColumnCollection>, <ScoutReportHeader>, <FdsUnitsData>, <FdsDayData>, <FdsReportInteractionDataSource>

        private FdsReportDataSource ReadFdsReportDataSourceV2(DeserializationStream stream)
        {
            var columns = ReadReportColumnsV2(stream);
            // From version 2 the header goes to CustomSerializer with the shared header reader and
            // is not wrapped in ReadNullableClass. Version 1 used a nullable inline header
            // instead.
            var header = ReadFdsReportHeaderV2(stream);
            var unitsData = stream.ReadNullableClass(ReadFdsUnitsDataV2);
            var daysDatas = stream.ReadNullableArray(ReadFdsDayDataV2);

            return new FdsReportDataSource
            {
                ReportColumns = columns,
                Header = header,
                UnitsData = unitsData,
                DaysDatas = daysDatas,
            };
        }

        private ReportColumnCollection ReadReportColumnsV2(DeserializationStream stream)
        {
            // Same call as in version 1, so the column block decodes identically under versions 1
            // and 2.
            return CustomSerializer.Instance.Deserialize<ReportColumnCollection>(_reportColumnsReader, stream);
        }

        private ScoutReportHeader ReadFdsReportHeaderV2(DeserializationStream stream)
        {
            // The header format now belongs to ScoutReportHeaderReader, so the nine-field inline
            // layout of version 1 no longer applies.
            return CustomSerializer.Instance.Deserialize<ScoutReportHeader>(_reportHeaderReader, stream);
        }

        private FdsUnitsData ReadFdsUnitsDataV2(DeserializationStream stream)
        {
            var unitsRows = stream.ReadNullableArray(ReadFdsRowV2);
            var summaryRow = stream.ReadNullableClass(ReadFdsRowV2);

            return new FdsUnitsData
            {
                UnitsRows = unitsRows,
                SummaryRow = summaryRow,
            };
        }

        /// <summary>
        /// Same field order as ReadFdsRowV1, including the discarded string after the by-norms
        /// total. Each row takes 36 strings and 2 dates.
        /// </summary>
        private FdsRow ReadFdsRowV2(DeserializationStream stream)
        {
            var interactionUnitId = stream.ReadString();
            var interactionBeginDateTime = stream.ReadDateTime();
            var interactionEndDateTime = stream.ReadDateTime();
            var unitName = stream.ReadString();
            var rowIdForInteraction = stream.ReadString();
            var unitDescription = stream.ReadString();
            var drivers = stream.ReadString();
            var fuelingsCount = stream.ReadString();
            var fuelingsVolume = stream.ReadString();
            var defuelingsCount = stream.ReadString();
            var defuelingsVolume = stream.ReadString();
            var engineOnTime = stream.ReadString();
            var engineOffTime = stream.ReadString();
            var beginFuelBalance = stream.ReadString();
            var endFuelBalance = stream.ReadString();
            var summoryFactMileage = stream.ReadString();
            var summoryFactMotohours = stream.ReadString();
            var summoryFactConsumptionAll = stream.ReadString();
            var summoryFactConsumption100Km = stream.ReadString();
            var summoryFactConsumptionLiterPerHours = stream.ReadString();
            var summoryByNormsConsumptionAll = stream.ReadString();
            // The discarded string is still present in version 2 rows; version 3 removes it.
            stream.ReadString();
            var summoryByNormsConsumptionLiterPerHours = stream.ReadString();
            var inMoveFactMotohours = stream.ReadString();
            var inMoveFactConsumptionAll = stream.ReadString();
            var inMoveFactConsumption100Km = stream.ReadString();
            var inMoveByNormsConsumptionAll = stream.ReadString();
            var inMoveByNormsConsumption100Km = stream.ReadString();
            var idlingFactMotohours = stream.ReadString();
            var idlingFactConsumptionAll = stream.ReadString();
            var idlingFactConsumptionLiterPerHours = stream.ReadString();
            var idlingByNormsConsumptionAll = stream.ReadString();
            var idlingByNormsConsumptionLiterPerHours = stream.ReadString();
            var inBreakFactMileage = stream.ReadString();
            var inBreakFactMotohours = stream.ReadString();
            var inBreakFactConsumptionAll = stream.ReadString();
            var inBreakFactConsumption100Km = stream.ReadString();
            var inBreakFactConsumptionLiterPerHours = stream.ReadString();

            return new FdsRow
            {
                InteractionUnitId = interactionUnitId,
                InteractionBeginDateTime = interactionBeginDateTime,
                InteractionEndDateTime = interactionEndDateTime,
                UnitName = unitName,
                RowIdForInteraction = rowIdForInteraction,
                UnitDescription = unitDescription,
                Drivers = drivers,
                FuelingsCount = fuelingsCount,
                FuelingsVolume = fuelingsVolume,
                DefuelingsCount = defuelingsCount,
                DefuelingsVolume = defuelingsVolume,
                EngineOnTime = engineOnTime,
                EngineOffTime = engineOffTime,
                BeginFuelBalance = beginFuelBalance,
                EndFuelBalance = endFuelBalance,
                SummoryFactMileage = summoryFactMileage,
                SummoryFactMotohours = summoryFactMotohours,
                SummoryFactConsumptionAll = summoryFactConsumptionAll,
                SummoryFactConsumption100Km = summoryFactConsumption100Km,
                SummoryFactConsumptionLiterPerHours = summoryFactConsumptionLiterPerHours,
                SummoryByNormsConsumptionAll = summoryByNormsConsumptionAll,
                SummoryByNormsConsumptionLiterPerHours = summoryByNormsConsumptionLiterPerHours,
                InMoveFactMotohours = inMoveFactMotohours,
                InMoveFactConsumptionAll = inMoveFactConsumptionAll,
                InMoveFactConsumption100Km = inMoveFactConsumption100Km,
                InMoveByNormsConsumptionAll = inMoveByNormsConsumptionAll,
                InMoveByNormsConsumption100Km = inMoveByNormsConsumption100Km,
                IdlingFactMotohours = idlingFactMotohours,
                IdlingFactConsumptionAll = idlingFactConsumptionAll,
                IdlingFactConsumptionLiterPerHours = idlingFactConsumptionLiterPerHours,
                IdlingByNormsConsumptionAll = idlingByNormsConsumptionAll,
                IdlingByNormsConsumptionLiterPerHours = idlingByNormsConsumptionLiterPerHours,
                InBreakFactMileage = inBreakFactMileage,
                InBreakFactMotohours = inBreakFactMotohours,
                InBreakFactConsumptionAll = inBreakFactConsumptionAll,
                InBreakFactConsumption100Km = inBreakFactConsumption100Km,
                InBreakFactConsumptionLiterPerHours = inBreakFactConsumptionLiterPerHours,
            };
        }

        /// <summary>
        /// Same as ReadFdsDayDataV1, except that the rows and the summary row are decoded with
        /// ReadFdsRowV2.
        /// </summary>
        private FdsDayData ReadFdsDayDataV2(DeserializationStream stream)
        {
            var dayDataHeader = stream.ReadString();
            var dayRows = stream.ReadNullableArray(ReadFdsRowV2);
            // The summary row again has no nullable wrapper, matching version 1.
            var summaryRow = ReadFdsRowV2(stream);

            return new FdsDayData()
            {
                DayDataHeader = dayDataHeader,
                DayRows = dayRows,
                SummaryRow = summaryRow,
            };
        }

        private FdsReportInteractionDataSource ReadFdsReportInteractionDataSourceV2(DeserializationStream stream)
        {
            return new FdsReportInteractionDataSource();
        }

        #endregion

        #endregion

        #region private Read*V3 - десериализация объекта версии 3

        /// <summary>
        /// Version 3 keeps the version 2 structure; only the row layout changes.
        /// </summary>
        private FdsGroupReport ReadReportV3(DeserializationStream stream)
        {
            var dataSource = stream.ReadNullableClass(ReadFdsReportDataSourceV3);
            var interactionDataSource = stream.ReadNullableClass(ReadFdsReportInteractionDataSourceV3);
            return new FdsGroupReport
            {
                DataSource = dataSource,
                InteractionDataSource = interactionDataSource,
            };
        }

        #region private Read*V3 - <FdsReportDataSource>, <ReportColumnCollection>, <ScoutReportHeader>, <FdsUnitsData>, <FdsDayData>, <FdsReportInteractionDataSource>

        private FdsReportDataSource ReadFdsReportDataSourceV3(DeserializationStream stream)
        {
            var columns = ReadReportColumnsV3(stream);
            // Header decoding is the same as in version 2.
            var header = ReadFdsReportHeaderV3(stream);
            var unitsData = stream.ReadNullableClass(ReadFdsUnitsDataV3);
            var daysDatas = stream.ReadNullableArray(ReadFdsDayDataV3);

            return new FdsReportDataSource
            {
                ReportColumns = columns,
                Header = header,
                UnitsData = unitsData,
                DaysDatas = daysDatas,
            };
        }

        private ReportColumnCollection ReadReportColumnsV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize<ReportColumnCollection>(_reportColumnsReader, stream);
        }

        private ScoutReportHeader ReadFdsReportHeaderV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize<ScoutReportHeader>(_reportHeaderReader, stream);
        }

        private FdsUnitsData ReadFdsUnitsDataV3(DeserializationStream stream)
        {
            var unitsRows = stream.ReadNullableArray(ReadFdsRowV3);
            var summaryRow = stream.ReadNullableClass(ReadFdsRowV3);

            return new FdsUnitsData
            {
                UnitsRows = unitsRows,
                SummaryRow = summaryRow,
            };
        }

        /// <summary>
        /// The version 3 row has no discarded string: summoryByNormsConsumptionLiterPerHours
        /// follows summoryByNormsConsumptionAll directly, giving 35 strings and 2 dates per row.
        /// Reading version 2 bytes with this method would shift every later field by one string.
        /// </summary>
        private FdsRow ReadFdsRowV3(DeserializationStream stream)
        {
            var interactionUnitId = stream.ReadString();
            var interactionBeginDateTime = stream.ReadDateTime();
            var interactionEndDateTime = stream.ReadDateTime();
            var unitName = stream.ReadString();
            var rowIdForInteraction = stream.ReadString();
            var unitDescription = stream.ReadString();
            var drivers = stream.ReadString();
            var fuelingsCount = stream.ReadString();
            var fuelingsVolume = stream.ReadString();
            var defuelingsCount = stream.ReadString();
            var defuelingsVolume = stream.ReadString();
            var engineOnTime = stream.ReadString();
            var engineOffTime = stream.ReadString();
            var beginFuelBalance = stream.ReadString();
            var endFuelBalance = stream.ReadString();
            var summoryFactMileage = stream.ReadString();
            var summoryFactMotohours = stream.ReadString();
            var summoryFactConsumptionAll = stream.ReadString();
            var summoryFactConsumption100Km = stream.ReadString();
            var summoryFactConsumptionLiterPerHours = stream.ReadString();
            var summoryByNormsConsumptionAll = stream.ReadString();
            // Read straight after the by-norms total. In versions 1 and 2 an extra string sits
            // between these two values.
            var summoryByNormsConsumptionLiterPerHours = stream.ReadString();
            var inMoveFactMotohours = stream.ReadString();
            var inMoveFactConsumptionAll = stream.ReadString();
            var inMoveFactConsumption100Km = stream.ReadString();
            var inMoveByNormsConsumptionAll = stream.ReadString();
            var inMoveByNormsConsumption100Km = stream.ReadString();
            var idlingFactMotohours = stream.ReadString();
            var idlingFactConsumptionAll = stream.ReadString();
            var idlingFactConsumptionLiterPerHours = stream.ReadString();
            var idlingByNormsConsumptionAll = stream.ReadString();
            var idlingByNormsConsumptionLiterPerHours = stream.ReadString();
            var inBreakFactMileage = stream.ReadString();
            var inBreakFactMotohours = stream.ReadString();
            var inBreakFactConsumptionAll = stream.ReadString();
            var inBreakFactConsumption100Km = stream.ReadString();
            var inBreakFactConsumptionLiterPerHours = stream.ReadString();

            return new FdsRow
            {
                InteractionUnitId = interactionUnitId,
                InteractionBeginDateTime = interactionBeginDateTime,
                InteractionEndDateTime = interactionEndDateTime,
                UnitName = unitName,
                RowIdForInteraction = rowIdForInteraction,
                UnitDescription = unitDescription,
                Drivers = drivers,
                FuelingsCount = fuelingsCount,
                FuelingsVolume = fuelingsVolume,
                DefuelingsCount = defuelingsCount,
                DefuelingsVolume = defuelingsVolume,
                EngineOnTime = engineOnTime,
                EngineOffTime = engineOffTime,
                BeginFuelBalance = beginFuelBalance,
                EndFuelBalance = endFuelBalance,
                SummoryFactMileage = summoryFactMileage,
                SummoryFactMotohours = summoryFactMotohours,
                SummoryFactConsumptionAll = summoryFactConsumptionAll,
                SummoryFactConsumption100Km = summoryFactConsumption100Km,
                SummoryFactConsumptionLiterPerHours = summoryFactConsumptionLiterPerHours,
                SummoryByNormsConsumptionAll = summoryByNormsConsumptionAll,
                SummoryByNormsConsumptionLiterPerHours = summoryByNormsConsumptionLiterPerHours,
                InMoveFactMotohours = inMoveFactMotohours,
                InMoveFactConsumptionAll = inMoveFactConsumptionAll,
                InMoveFactConsumption100Km = inMoveFactConsumption100Km,
                InMoveByNormsConsumptionAll = inMoveByNormsConsumptionAll,
                InMoveByNormsConsumption100Km = inMoveByNormsConsumption100Km,
                IdlingFactMotohours = idlingFactMotohours,
                IdlingFactConsumptionAll = idlingFactConsumptionAll,
                IdlingFactConsumptionLiterPerHours = idlingFactConsumptionLiterPerHours,
                IdlingByNormsConsumptionAll = idlingByNormsConsumptionAll,
                IdlingByNormsConsumptionLiterPerHours = idlingByNormsConsumptionLiterPerHours,
                InBreakFactMileage = inBreakFactMileage,
                InBreakFactMotohours = inBreakFactMotohours,
                InBreakFactConsumptionAll = inBreakFactConsumptionAll,
                InBreakFactConsumption100Km = inBreakFactConsumption100Km,
                InBreakFactConsumptionLiterPerHours = inBreakFactConsumptionLiterPerHours,
            };
        }

        /// <summary>
        /// Version 3 days use the 35-string row layout both for the rows and for the summary row,
        /// which is always present.
        /// </summary>
        private FdsDayData ReadFdsDayDataV3(DeserializationStream stream)
        {
            var dayDataHeader = stream.ReadString();
            var dayRows = stream.ReadNullableArray(ReadFdsRowV3);
            // Read without a nullable wrapper, as in the earlier day readers.
            var summaryRow = ReadFdsRowV3(stream);

            return new FdsDayData()
            {
                DayDataHeader = dayDataHeader,
                DayRows = dayRows,
                SummaryRow = summaryRow,
            };
        }

        private FdsReportInteractionDataSource ReadFdsReportInteractionDataSourceV3(DeserializationStream stream)
        {
            return new FdsReportInteractionDataSource();
        }

        #endregion

        #endregion

        #region private Read*V4 - десериализация объекта версии 4

        /// <summary>
        /// Version 4 adds a trailing titles block inside the data source. The outer two-part
        /// structure is unchanged.
        /// </summary>
        private FdsGroupReport ReadReportV4(DeserializationStream stream)
        {
            var dataSource = stream.ReadNullableClass(ReadFdsReportDataSourceV4);
            var interactionDataSource = stream.ReadNullableClass(ReadFdsReportInteractionDataSourceV4);
            return new FdsGroupReport
            {
                DataSource = dataSource,
                InteractionDataSource = interactionDataSource,
            };
        }

        #region private Read*V4 - <FdsReportDataSource>, <ReportColumnCollection>, <ScoutReportHeader>, <FdsUnitsData>, <FdsDayData>, <FdsReportInteractionDataSource>

        /// <summary>
        /// Reads the same four parts as version 3, then a nullable FdsReportTitles. Version 3 bytes
        /// read here would go on to consume whatever follows their day array as the titles slot.
        /// </summary>
        private FdsReportDataSource ReadFdsReportDataSourceV4(DeserializationStream stream)
        {
            var columns = ReadReportColumnsV4(stream);
            var header = ReadFdsReportHeaderV4(stream);
            var unitsData = stream.ReadNullableClass(ReadFdsUnitsDataV4);
            var daysDatas = stream.ReadNullableArray(ReadFdsDayDataV4);
            // Titles are read after the day array. Moving this read earlier would misalign the
            // days.
            var titles = stream.ReadNullableClass(ReadFdsTitlesV4);

            return new FdsReportDataSource
            {
                ReportColumns = columns,
                Header = header,
                UnitsData = unitsData,
                DaysDatas = daysDatas,
                Titles = titles,
            };
        }

        private ReportColumnCollection ReadReportColumnsV4(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize<ReportColumnCollection>(_reportColumnsReader, stream);
        }

        private ScoutReportHeader ReadFdsReportHeaderV4(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize<ScoutReportHeader>(_reportHeaderReader, stream);
        }

        private FdsUnitsData ReadFdsUnitsDataV4(DeserializationStream stream)
        {
            // Units rows and the units summary row use ReadFdsRowV4, whose layout matches
            // ReadFdsRowV3.
            var unitsRows = stream.ReadNullableArray(ReadFdsRowV4);
            var summaryRow = stream.ReadNullableClass(ReadFdsRowV4);

            return new FdsUnitsData
            {
                UnitsRows = unitsRows,
                SummaryRow = summaryRow,
            };
        }

        /// <summary>
        /// Same layout as ReadFdsRowV3: 35 strings and 2 dates, with no discarded string.
        /// </summary>
        private FdsRow ReadFdsRowV4(DeserializationStream stream)
        {
            var interactionUnitId = stream.ReadString();
            var interactionBeginDateTime = stream.ReadDateTime();
            var interactionEndDateTime = stream.ReadDateTime();
            var unitName = stream.ReadString();
            var rowIdForInteraction = stream.ReadString();
            var unitDescription = stream.ReadString();
            var drivers = stream.ReadString();
            var fuelingsCount = stream.ReadString();
            var fuelingsVolume = stream.ReadString();
            var defuelingsCount = stream.ReadString();
            var defuelingsVolume = stream.ReadString();
            var engineOnTime = stream.ReadString();
            var engineOffTime = stream.ReadString();
            var beginFuelBalance = stream.ReadString();
            var endFuelBalance = stream.ReadString();
            var summoryFactMileage = stream.ReadString();
            var summoryFactMotohours = stream.ReadString();
            var summoryFactConsumptionAll = stream.ReadString();
            var summoryFactConsumption100Km = stream.ReadString();
            var summoryFactConsumptionLiterPerHours = stream.ReadString();
            var summoryByNormsConsumptionAll = stream.ReadString();
            var summoryByNormsConsumptionLiterPerHours = stream.ReadString();
            var inMoveFactMotohours = stream.ReadString();
            var inMoveFactConsumptionAll = stream.ReadString();
            var inMoveFactConsumption100Km = stream.ReadString();
            var inMoveByNormsConsumptionAll = stream.ReadString();
            var inMoveByNormsConsumption100Km = stream.ReadString();
            var idlingFactMotohours = stream.ReadString();
            var idlingFactConsumptionAll = stream.ReadString();
            var idlingFactConsumptionLiterPerHours = stream.ReadString();
            var idlingByNormsConsumptionAll = stream.ReadString();
            var idlingByNormsConsumptionLiterPerHours = stream.ReadString();
            var inBreakFactMileage = stream.ReadString();
            var inBreakFactMotohours = stream.ReadString();
            var inBreakFactConsumptionAll = stream.ReadString();
            var inBreakFactConsumption100Km = stream.ReadString();
            var inBreakFactConsumptionLiterPerHours = stream.ReadString();

            return new FdsRow
            {
                InteractionUnitId = interactionUnitId,
                InteractionBeginDateTime = interactionBeginDateTime,
                InteractionEndDateTime = interactionEndDateTime,
                UnitName = unitName,
                RowIdForInteraction = rowIdForInteraction,
                UnitDescription = unitDescription,
                Drivers = drivers,
                FuelingsCount = fuelingsCount,
                FuelingsVolume = fuelingsVolume,
                DefuelingsCount = defuelingsCount,
                DefuelingsVolume = defuelingsVolume,
                EngineOnTime = engineOnTime,
                EngineOffTime = engineOffTime,
                BeginFuelBalance = beginFuelBalance,
                EndFuelBalance = endFuelBalance,
                SummoryFactMileage = summoryFactMileage,
                SummoryFactMotohours = summoryFactMotohours,
                SummoryFactConsumptionAll = summoryFactConsumptionAll,
                SummoryFactConsumption100Km = summoryFactConsumption100Km,
                SummoryFactConsumptionLiterPerHours = summoryFactConsumptionLiterPerHours,
                SummoryByNormsConsumptionAll = summoryByNormsConsumptionAll,
                SummoryByNormsConsumptionLiterPerHours = summoryByNormsConsumptionLiterPerHours,
                InMoveFactMotohours = inMoveFactMotohours,
                InMoveFactConsumptionAll = inMoveFactConsumptionAll,
                InMoveFactConsumption100Km = inMoveFactConsumption100Km,
                InMoveByNormsConsumptionAll = inMoveByNormsConsumptionAll,
                InMoveByNormsConsumption100Km = inMoveByNormsConsumption100Km,
                IdlingFactMotohours = idlingFactMotohours,
                IdlingFactConsumptionAll = idlingFactConsumptionAll,
                IdlingFactConsumptionLiterPerHours = idlingFactConsumptionLiterPerHours,
                IdlingByNormsConsumptionAll = idlingByNormsConsumptionAll,
                IdlingByNormsConsumptionLiterPerHours = idlingByNormsConsumptionLiterPerHours,
                InBreakFactMileage = inBreakFactMileage,
                InBreakFactMotohours = inBreakFactMotohours,
                InBreakFactConsumptionAll = inBreakFactConsumptionAll,
                InBreakFactConsumption100Km = inBreakFactConsumption100Km,
                InBreakFactConsumptionLiterPerHours = inBreakFactConsumptionLiterPerHours,
            };
        }

        /// <summary>
        /// Reads 53 strings in the order the initializer lists them, because C# evaluates object
        /// initializer assignments top to bottom. The first 4 are report-data labels, the next 24
        /// are unit-summary labels and the last 25 are day-period labels. The day-period group has
        /// one extra entry, UnitDayPeriod_EngineInWork, placed after EndVolume. Reordering, adding
        /// or removing a property here changes the stream format.
        /// </summary>
        private FdsReportTitles ReadFdsTitlesV4(DeserializationStream stream)
        {
            return new FdsReportTitles()
                   {
                       UnitReportData_Period_From = stream.ReadString(),
                       UnitReportData_Period_To = stream.ReadString(),
                       UnitReportData_ReportPeriod = stream.ReadString(),
                       UnitReportData_User = stream.ReadString(),
                       UnitReportSummary_Count = stream.ReadString(),
                       UnitReportSummary_BeginVolume = stream.ReadString(),
                       UnitReportSummary_Defuelings = stream.ReadString(),
                       UnitReportSummary_Description = stream.ReadString(),
                       UnitReportSummary_Difference = stream.ReadString(),
                       UnitReportSummary_Drivers = stream.ReadString(),
                       UnitReportSummary_EndVolume = stream.ReadString(),
                       UnitReportSummary_FuelVolume = stream.ReadString(),
                       UnitReportSummary_Fuelings = stream.ReadString(),
                       UnitReportSummary_Hours = stream.ReadString(),
                       UnitReportSummary_Idling = stream.ReadString(),
                       UnitReportSummary_InBreak = stream.ReadString(),
                       UnitReportSummary_InFact = stream.ReadString(),
                       UnitReportSummary_InMove = stream.ReadString(),
                       UnitReportSummary_InTotal = stream.ReadString(),
                       UnitReportSummary_Km = stream.ReadString(),
                       UnitReportSummary_Liters = stream.ReadString(),
                       UnitReportSummary_LitersPer100Km = stream.ReadString(),
                       UnitReportSummary_LitersPerHour = stream.ReadString(),
                       UnitReportSummary_MileageMotorhoursConsumption = stream.ReadString(),
                       UnitReportSummary_Norm = stream.ReadString(),
                       UnitReportSummary_Title = stream.ReadString(),
                       UnitReportSummary_Unit = stream.ReadString(),
                       UnitReportSummary_VolumeLiters = stream.ReadString(),
                       UnitDayPeriod_Count = stream.ReadString(),
                       UnitDayPeriod_BeginVolume = stream.ReadString(),
                       UnitDayPeriod_Defuelings = stream.ReadString(),
                       UnitDayPeriod_Description = stream.ReadString(),
                       UnitDayPeriod_Difference = stream.ReadString(),
                       UnitDayPeriod_Drivers = stream.ReadString(),
                       UnitDayPeriod_EndVolume = stream.ReadString(),
                       UnitDayPeriod_EngineInWork = stream.ReadString(),
                       UnitDayPeriod_FuelVolume = stream.ReadString(),
                       UnitDayPeriod_Fuelings = stream.ReadString(),
                       UnitDayPeriod_Hours = stream.ReadString(),
                       UnitDayPeriod_Idling = stream.ReadString(),
                       UnitDayPeriod_InBreak = stream.ReadString(),
                       UnitDayPeriod_InFact = stream.ReadString(),
                       UnitDayPeriod_InMove = stream.ReadString(),
                       UnitDayPeriod_InTotal = stream.ReadString(),
                       UnitDayPeriod_Km = stream.ReadString(),
                       UnitDayPeriod_Liters = stream.ReadString(),
                       UnitDayPeriod_LitersPer100Km = stream.ReadString(),
                       UnitDayPeriod_LitersPerHour = stream.ReadString(),
                       UnitDayPeriod_MileageMotorhoursConsumption = stream.ReadString(),
                       UnitDayPeriod_Norm = stream.ReadString(),
                       UnitDayPeriod_Title = stream.ReadString(),
                       UnitDayPeriod_Unit = stream.ReadString(),
                       UnitDayPeriod_VolumeLiters = stream.ReadString(),
                   };
        }

        /// <summary>
        /// Rows and the summary row are decoded with ReadFdsRowV3. It reads the same 35 strings and
        /// 2 dates as ReadFdsRowV4, so version 4 days and version 4 units data share one row
        /// layout.
        /// </summary>
        private FdsDayData ReadFdsDayDataV4(DeserializationStream stream)
        {
            var dayDataHeader = stream.ReadString();
            var dayRows = stream.ReadNullableArray(ReadFdsRowV3);
            var summaryRow = ReadFdsRowV3(stream);

            return new FdsDayData()
            {
                DayDataHeader = dayDataHeader,
                DayRows = dayRows,
                SummaryRow = summaryRow,
            };
        }

        /// <summary>
        /// As in the earlier versions, returns an empty object and reads nothing.
        /// </summary>
        private FdsReportInteractionDataSource ReadFdsReportInteractionDataSourceV4(DeserializationStream stream)
        {
            return new FdsReportInteractionDataSource();
        }

        #endregion

        #endregion


        /// <summary>
        /// Version 1 settings contain only the column collection. BuildSummaryDataOnly has no
        /// stored value, so it is explicitly set to false.
        /// </summary>
        private FdsReportSettings ReadReporSettingstV1(DeserializationStream stream)
        {
            var reportColumns = ReadReportSettingsColumnsV1(stream);

            return new FdsReportSettings
                   {
                       ReportColumns = reportColumns,
                       BuildSummaryDataOnly = false,
                   };
        }

        private ReportColumnCollection ReadReportSettingsColumnsV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize<ReportColumnCollection>(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Version 2 appends one boolean after the columns. A stream holding the column block
        /// followed by true produces settings with BuildSummaryDataOnly set to true. Version 1
        /// bytes read here would treat whatever follows the columns as that flag.
        /// </summary>
        private FdsReportSettings ReadReporSettingstV2(DeserializationStream stream)
        {
            var reportColumns = ReadReportSettingsColumnsV2(stream);
            var buildSummaryDataOnly = stream.ReadBoolean();

            return new FdsReportSettings
                   {
                       ReportColumns = reportColumns,
                       BuildSummaryDataOnly = buildSummaryDataOnly,
                   };
        }

        /// <summary>
        /// Same column decoding as for version 1 settings and for the report column readers,
        /// through the shared _reportColumnsReader.
        /// </summary>
        private ReportColumnCollection ReadReportSettingsColumnsV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize<ReportColumnCollection>(_reportColumnsReader, stream);
        }
    }
}
