/*
 * Rebuilds sensor report objects and their settings from a binary DeserializationStream, picking a
 * field layout from a stored version byte. Each of the four interface entry points hands the
 * stream to ReadNullableClassWithVersion, which passes the version to one of two dispatchers. The
 * dispatchers send versions 1 to 4 to per-version readers and return null for any other value.
 * Every per-version reader pulls fields strictly in the order they were written and builds nested
 * objects bottom-up through smaller element readers, so the sequence of Read calls is the wire
 * format itself. Later versions append fields or swap in newer element readers, reusing older ones
 * where the layout did not change.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual.Serialization
{
    /// <summary>
    /// Implements four ICustomReader interfaces explicitly, so each Read is reachable only through
    /// an interface reference. Asking for the concrete report type or for the IReport abstraction
    /// runs the same code and yields the same object, and the same holds for the two settings
    /// interfaces. The only instance state is the pair of readonly helper readers declared at the
    /// bottom, which serve header and column data for every report version.
    /// </summary>
    public class RsIndividualReportReader :
       ICustomReader<RsIndividualReport>, ICustomReader<IReport>,
       ICustomReader<RsIndividualReportSettings>, ICustomReader<IReportSettings>
    {
        /// <summary>
        /// The version framing is handled by ReadNullableClassWithVersion, which calls
        /// ReadReportWithVersion with the same stream and the version byte it found, so the report
        /// body is read starting right after that framing.
        /// </summary>
        RsIndividualReport ICustomReader<RsIndividualReport>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportWithVersion);
        }
        /// <summary>
        /// Shares the delegate with the concrete-type entry above, so identical bytes give an
        /// identical RsIndividualReport whether the caller asked for IReport or RsIndividualReport;
        /// the result is simply typed as the interface.
        /// </summary>
        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportWithVersion);
        }
        /// <summary>
        /// Settings entry point; it works like the report entry points but routes the version byte
        /// to ReadReportSettingsWithVersion, so settings and reports each keep their own version
        /// numbering.
        /// </summary>
        RsIndividualReportSettings ICustomReader<RsIndividualReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportSettingsWithVersion);
        }
        /// <summary>
        /// Same delegate as the concrete settings entry, so both settings interfaces decode a given
        /// byte sequence identically.
        /// </summary>
        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportSettingsWithVersion);
        }

        /// <summary>
        /// Maps the stored version to its top-level reader. Example: a byte of 3 runs
        /// ReadRsIndividualReportV3, which reads titles with the V3 title reader and units with the
        /// V3 unit reader; a byte of 4 reuses those V3 titles but reads each unit with the V4 unit
        /// reader. A new layout needs a new case here, otherwise its byte falls to the default
        /// branch.
        /// </summary>
        private RsIndividualReport ReadReportWithVersion(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return ReadRsIndividualReportV1(stream);
                case 2:
                    return ReadRsIndividualReportV2(stream);
                case 3:
                    return ReadRsIndividualReportV3(stream);
                case 4:
                    return ReadRsIndividualReportV4(stream);
                default:
                    // Version 0 and versions 5 to 255 produce null instead of an exception, so any
                    // caller of the report interfaces has to cope with a null result, and no bytes
                    // of the unrecognised body are read in this method.
                    return null;
            }
        }

        /// <summary>
        /// Each settings version extends the previous one at its end: V1 has 8 fields, V2 appends 3
        /// (11 in all), V3 appends 3 more (14) and V4 appends 2 more (16). Because the leading
        /// fields keep their types and order, the readers differ only in their tails.
        /// </summary>
        private RsIndividualReportSettings ReadReportSettingsWithVersion(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return ReadReportSettingsV1(stream);
                case 2:
                    return ReadReportSettingsV2(stream);
                case 3:
                    return ReadReportSettingsV3(stream);
                case 4:
                    return ReadReportSettingsV4(stream);
                default:
                    // An unrecognised settings version returns null, exactly as for reports, so
                    // the settings interfaces can also hand back null.
                    return null;
            }
        }

        /// <summary>
        /// Reads the 8-field V1 settings layout. Properties that arrive only in later versions
        /// (grouped states, interval, analog charts, single-unit selection, sensor type, name
        /// filter and the two geozone flags) are never assigned here, so they keep whatever values
        /// RsIndividualReportSettings has after construction.
        /// </summary>
        private RsIndividualReportSettings ReadReportSettingsV1(DeserializationStream stream)
        {
            // Selected sensors are read as 16-bit unsigned elements and geozone ids further down
            // as 32-bit signed ones; using the wrong element reader for either would shift every
            // read after it.
            var sensors = stream.ReadArray(stream.ReadUInt16);
            // The engine-hours format is stored as one byte and cast to RsEngineHoursFormat in the
            // initializer; a C# enum cast keeps any byte value, including values with no named
            // member.
            var engineHoursFormat = stream.ReadByte();
            // Visual settings are always read with the V1 reader, in every settings version and
            // every report data source version, so the two-boolean layout is shared by all of
            // them.
            var visualSettings = stream.ReadNullableClass(ReadRsInvidualVisualSettingsV1);
            var individualTitle = stream.ReadString();
            var geozoneIds = stream.ReadArray(stream.ReadInt32);
            var isDefault = stream.ReadBoolean();
            var isOnStatesVisible = stream.ReadBoolean();
            var isOffStatesBisible = stream.ReadBoolean();

            return new RsIndividualReportSettings
            {
                SelectedSensors = sensors,
                EngineHoursFormat = (RsEngineHoursFormat)engineHoursFormat,
                VisualSettings = visualSettings,
                IndividualTitle = individualTitle,
                SelectedGeozoneIds = geozoneIds,
                IsDefault = isDefault,
                IsOnStatesVisible = isOnStatesVisible,
                IsOffStatesVisible = isOffStatesBisible
            };
        }

        /// <summary>
        /// V2 layout: the same first 8 fields as V1, followed by the grouped-states flag, the
        /// grouping interval as a TimeSpan and the analog-charts flag.
        /// </summary>
        private RsIndividualReportSettings ReadReportSettingsV2(DeserializationStream stream)
        {
            var sensors = stream.ReadArray(stream.ReadUInt16);
            var engineHoursFormat = stream.ReadByte();
            var visualSettings = stream.ReadNullableClass(ReadRsInvidualVisualSettingsV1);
            var individualTitle = stream.ReadString();
            var geozoneIds = stream.ReadArray(stream.ReadInt32);
            var isDefault = stream.ReadBoolean();
            var isOnStatesVisible = stream.ReadBoolean();
            var isOffStatesBisible = stream.ReadBoolean();
            var isGroupedStatesVisible = stream.ReadBoolean();
            // The interval is stored as returned by ReadTimeSpan into GroupedStatesInterval, with
            // no range check, so a zero or negative span is kept as is.
            var statesInterval = stream.ReadTimeSpan();
            var isAnalogChartsVisible = stream.ReadBoolean();

            return new RsIndividualReportSettings
            {
                SelectedSensors = sensors,
                EngineHoursFormat = (RsEngineHoursFormat)engineHoursFormat,
                VisualSettings = visualSettings,
                IndividualTitle = individualTitle,
                SelectedGeozoneIds = geozoneIds,
                IsDefault = isDefault,
                IsOnStatesVisible = isOnStatesVisible,
                IsOffStatesVisible = isOffStatesBisible,
                IsGroupedStatesVisible = isGroupedStatesVisible,
                GroupedStatesInterval = statesInterval,
                IsAnalogChartsVisible = isAnalogChartsVisible
            };
        }

        /// <summary>
        /// V3 layout: the 11 V2 fields, then the single-unit flag, an optional sensor type and a
        /// name filter string, giving 14 reads in this order.
        /// </summary>
        private RsIndividualReportSettings ReadReportSettingsV3(DeserializationStream stream)
        {
            var sensors = stream.ReadArray(stream.ReadUInt16);
            var engineHoursFormat = stream.ReadByte();
            var visualSettings = stream.ReadNullableClass(ReadRsInvidualVisualSettingsV1);
            var individualTitle = stream.ReadString();
            var geozoneIds = stream.ReadArray(stream.ReadInt32);
            var isDefault = stream.ReadBoolean();
            var isOnStatesVisible = stream.ReadBoolean();
            var isOffStatesBisible = stream.ReadBoolean();
            var isGroupedStatesVisible = stream.ReadBoolean();
            var statesInterval = stream.ReadTimeSpan();
            var isAnalogChartsVisible = stream.ReadBoolean();
            var isSingleUnitSelected = stream.ReadBoolean();
            // The sensor type is read as an optional 16-bit value and cast to SensorType?; an
            // absent value stays null through the nullable cast, and a present value keeps its raw
            // number even if SensorType has no member for it.
            var sensorType = stream.ReadNullable(stream.ReadUInt16);
            var nameFilter = stream.ReadString();

            return new RsIndividualReportSettings
            {
                SelectedSensors = sensors,
                EngineHoursFormat = (RsEngineHoursFormat)engineHoursFormat,
                VisualSettings = visualSettings,
                IndividualTitle = individualTitle,
                SelectedGeozoneIds = geozoneIds,
                IsDefault = isDefault,
                IsOnStatesVisible = isOnStatesVisible,
                IsOffStatesVisible = isOffStatesBisible,
                IsGroupedStatesVisible = isGroupedStatesVisible,
                GroupedStatesInterval = statesInterval,
                IsAnalogChartsVisible = isAnalogChartsVisible,
                IsSingleUnitSelected = isSingleUnitSelected,
                SelectedSensorType = (SensorType?)sensorType,
                NameFilter = nameFilter
            };
        }

        /// <summary>
        /// V4 layout: the 14 V3 fields followed by the two geozone booleans; the first of them goes
        /// to IsInsideOfGeozones and the second to IsInOutsideOfGeozones, so these two reads must
        /// not trade places.
        /// </summary>
        private RsIndividualReportSettings ReadReportSettingsV4(DeserializationStream stream)
        {
            var sensors = stream.ReadArray(stream.ReadUInt16);
            var engineHoursFormat = stream.ReadByte();
            var visualSettings = stream.ReadNullableClass(ReadRsInvidualVisualSettingsV1);
            var individualTitle = stream.ReadString();
            var geozoneIds = stream.ReadArray(stream.ReadInt32);
            var isDefault = stream.ReadBoolean();
            var isOnStatesVisible = stream.ReadBoolean();
            var isOffStatesBisible = stream.ReadBoolean();
            var isGroupedStatesVisible = stream.ReadBoolean();
            var statesInterval = stream.ReadTimeSpan();
            var isAnalogChartsVisible = stream.ReadBoolean();
            var isSingleUnitSelected = stream.ReadBoolean();
            var sensorType = stream.ReadNullable(stream.ReadUInt16);
            var nameFilter = stream.ReadString();
            var isInsideOfGeozones = stream.ReadBoolean();
            var isInOutsideOfGeozones = stream.ReadBoolean();

            return new RsIndividualReportSettings
            {
                SelectedSensors = sensors,
                EngineHoursFormat = (RsEngineHoursFormat)engineHoursFormat,
                VisualSettings = visualSettings,
                IndividualTitle = individualTitle,
                SelectedGeozoneIds = geozoneIds,
                IsDefault = isDefault,
                IsOnStatesVisible = isOnStatesVisible,
                IsOffStatesVisible = isOffStatesBisible,
                IsGroupedStatesVisible = isGroupedStatesVisible,
                GroupedStatesInterval = statesInterval,
                IsAnalogChartsVisible = isAnalogChartsVisible,
                IsSingleUnitSelected = isSingleUnitSelected,
                SelectedSensorType = (SensorType?)sensorType,
                NameFilter = nameFilter,
                IsInsideOfGeozones = isInsideOfGeozones,
                IsInOutsideOfGeozones = isInOutsideOfGeozones,
            };
        }

        /// <summary>
        /// A V1 report is only a wrapper around one data source read through ReadNullableClass; the
        /// V2, V3 and V4 wrappers differ solely in which data source reader they pass in.
        /// </summary>
        private RsIndividualReport ReadRsIndividualReportV1(DeserializationStream stream)
        {
            var dataSource = stream.ReadNullableClass(ReadRsIndividualReportDataSourceV1);
            return new RsIndividualReport { DataSource = dataSource };
        }

        /// <summary>
        /// Reads the data source in a fixed order: columns, header, titles, unit reports, visual
        /// settings. The initializer lists Titles before Header, but only the order of the Read
        /// calls must match the stored bytes; the initializer merely assigns values already read.
        /// </summary>
        private RsIndividualReportDataSource ReadRsIndividualReportDataSourceV1(DeserializationStream stream)
        {
            // Columns and header come through the helpers at the end of the class, which delegate
            // to CustomSerializer with dedicated readers; every data source version calls these
            // same V1 helpers.
            var reportColumns = stream.ReadNullableClass(ReadReportColumnCollectionV1);
            var header = stream.ReadNullableClass(ReadScoutReportHeaderV1);
            var titles = stream.ReadNullableClass(ReadRsIndividualReportTitlesV1);
            var reports = stream.ReadNullableArray(ReadRsIndividualReportUnitV1);
            var visualSettings = stream.ReadNullableClass(ReadRsInvidualVisualSettingsV1);

            return new RsIndividualReportDataSource
            {
                ReportColumns = reportColumns,
                Titles = titles,
                Header = header,
                UnitReports = reports,
                VisualSettings = visualSettings,
            };
        }

        /// <summary>
        /// Reads 33 consecutive label strings. Since every field is a string, swapping two reads
        /// would not fail but would silently put labels on the wrong properties, so the sequence
        /// must match the writer exactly. Some locals map to properties with other names, for
        /// example summaryUnitNameTitle to SummaryUnit and startAddressLabel to StartAddress.
        /// </summary>
        private RsIndividualReportTitles ReadRsIndividualReportTitlesV1(DeserializationStream stream)
        {
            var reportIndividualTitle = stream.ReadString();
            var reportTitle = stream.ReadString();
            var supportTitle = stream.ReadString();
            var fromLabel = stream.ReadString();
            var toLabel = stream.ReadString();
            var headerUnitTitle = stream.ReadString();
            var headerPeriodTitle = stream.ReadString();
            var headerUserTitle = stream.ReadString();
            var headerSensorsTitle = stream.ReadString();
            var summaryTitle = stream.ReadString();
            var summaryUnitNameTitle = stream.ReadString();
            var summaryStateNumberTitle = stream.ReadString();
            var summarySensorTitle = stream.ReadString();
            var summaryActivationsCountTitle = stream.ReadString();
            var summaryOnDurationTitle = stream.ReadString();
            var summaryOffDurationTitle = stream.ReadString();
            var geofenceSummaryTitle = stream.ReadString();
            var geofenceNameTitle = stream.ReadString();
            var startTitle = stream.ReadString();
            var startDateTitle = stream.ReadString();
            var startSensorTitle = stream.ReadString();
            var startStateTitle = stream.ReadString();
            var startAddressLabel = stream.ReadString();
            var endTitle = stream.ReadString();
            var endDateTitle = stream.ReadString();
            var endSensorTitle = stream.ReadString();
            var endStateTitle = stream.ReadString();
            var endAddressLabel = stream.ReadString();
            var dayTitle = stream.ReadString();
            var dayDateTitle = stream.ReadString();
            var daySensorTitle = stream.ReadString();
            var dayStateTitle = stream.ReadString();
            var dayAddressTitle = stream.ReadString();

            return new RsIndividualReportTitles
            {
                ReportIndividualTitle = reportIndividualTitle,
                ReportTitle = reportTitle,
                SupportTitle = supportTitle,
                FromLabel = fromLabel,
                ToLabel = toLabel,
                HeaderUnit = headerUnitTitle,
                HeaderPeriod = headerPeriodTitle,
                HeaderUser = headerUserTitle,
                HeaderSensors = headerSensorsTitle,
                SummaryTitle = summaryTitle,
                SummaryUnit = summaryUnitNameTitle,
                SummaryStateNumber = summaryStateNumberTitle,
                SummarySensor = summarySensorTitle,
                SummaryActivationsCount = summaryActivationsCountTitle,
                SummaryOnDuration = summaryOnDurationTitle,
                SummaryOffDuration = summaryOffDurationTitle,
                GeofenceSummaryTitle = geofenceSummaryTitle,
                GeofenceName = geofenceNameTitle,
                StartTitle = startTitle,
                StartDate = startDateTitle,
                StartSensor = startSensorTitle,
                StartState = startStateTitle,
                StartAddress = startAddressLabel,
                EndTitle = endTitle,
                EndDate = endDateTitle,
                EndSensor = endSensorTitle,
                EndState = endStateTitle,
                EndAddress = endAddressLabel,
                DayTitle = dayTitle,
                DayDate = dayDateTitle,
                DaySensor = daySensorTitle,
                DayState = dayStateTitle,
                DayAddress = dayAddressTitle
            };
        }

        /// <summary>
        /// Per-unit section: title string, 32-bit id, one sensors string, then five arrays in
        /// order: sensor summaries, start states, end states, day reports and geofence summaries.
        /// Start and end states use the same element reader and so share a layout.
        /// GroupedDayReports and ChartDatas are not assigned for V1 units.
        /// </summary>
        private RsIndividualReportUnit ReadRsIndividualReportUnitV1(DeserializationStream stream)
        {
            var unitTitle = stream.ReadString();
            var unitId = stream.ReadInt32();
            var sensors = stream.ReadString();
            var sensorSummaries = stream.ReadNullableArray(ReadRsIndividualReportUnitSummaryV1);
            var startStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV1);
            var endStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV1);
            var dayReports = stream.ReadNullableArray(ReadRsIndividualReportUnitDayV1);
            var geofenceSummaries = stream.ReadNullableArray(ReadRsIndividualReportGeofenceSummaryV1);

            return new RsIndividualReportUnit
            {
                UnitTitle = unitTitle,
                UnitId = unitId,
                Sensors = sensors,
                SensorSummaries = sensorSummaries,
                StartSensorStates = startStates,
                EndSensorStates = endStates,
                DayReports = dayReports,
                GeofenceSensorSummaries = geofenceSummaries,
            };
        }

        /// <summary>
        /// Six strings in a fixed order; the activation count and both durations arrive as text and
        /// are stored without parsing, so this reader never checks their contents.
        /// </summary>
        private RsIndividualReportUnitSummary ReadRsIndividualReportUnitSummaryV1(DeserializationStream stream)
        {
            var unitName = stream.ReadString();
            var unitState = stream.ReadString();
            var sensorName = stream.ReadString();
            var count = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();

            return new RsIndividualReportUnitSummary
            {
                UnitName = unitName,
                UnitStateNumber = unitState,
                SensorName = sensorName,
                ActivationsCount = count,
                OnDuration = onDuration,
                OffDuration = offDuration,
            };
        }

        /// <summary>
        /// The weekend flag precedes the day label, and the day's state array comes last, each
        /// state read with the V1 sensor-state reader.
        /// </summary>
        private RsIndividualReportUnitDay ReadRsIndividualReportUnitDayV1(DeserializationStream stream)
        {
            var isWeekEnd = stream.ReadBoolean();
            var day = stream.ReadString();
            var sensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV1);

            return new RsIndividualReportUnitDay
            {
                IsWeekEnd = isWeekEnd,
                Day = day,
                DaySensorStates = sensorStates,
            };
        }

        /// <summary>
        /// Reads date, sensor name, state and address as strings, then a location, then a 32-bit
        /// color value.
        /// </summary>
        private RsIndividualReportSensorState ReadRsIndividualReportSensorStateV1(DeserializationStream stream)
        {
            var stateDateTime = stream.ReadString();
            var sensorName = stream.ReadString();
            var sensorState = stream.ReadString();
            var address = stream.ReadString();
            // A nullable location is read and thrown away: nothing keeps it, but the call advances
            // the stream past it so the following Int32 lines up. Without this read the color
            // value would be taken from the location bytes.
            stream.ReadNullable(stream.ReadLocation);
            var sensorColorState = stream.ReadInt32();

            return new RsIndividualReportSensorState
            {
                StateDateTime = stateDateTime,
                SensorName = sensorName,
                SensorState = sensorState,
                Address = address,
                SensorColorState = sensorColorState
            };
        }

        /// <summary>
        /// The geofence id is the only numeric field and comes first as a 32-bit integer; the name,
        /// sensor name, count and durations follow as strings. V2 and V3 use the same layout.
        /// </summary>
        private RsIndividualReportGeofenceSummary ReadRsIndividualReportGeofenceSummaryV1(DeserializationStream stream)
        {
            var geofenceId = stream.ReadInt32();
            var geofenceName = stream.ReadString();
            var sensorName = stream.ReadString();
            var count = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();

            return new RsIndividualReportGeofenceSummary
            {
                GeofenceId = geofenceId,
                GeofenceName = geofenceName,
                SensorName = sensorName,
                ActivationsCount = count,
                OnDuration = onDuration,
                OffDuration = offDuration,
            };
        }

        /// <summary>
        /// V2 wrapper; identical to V1 except that it reads the data source with the V2 reader.
        /// </summary>
        private RsIndividualReport ReadRsIndividualReportV2(DeserializationStream stream)
        {
            var dataSource = stream.ReadNullableClass(ReadRsIndividualReportDataSourceV2);
            return new RsIndividualReport { DataSource = dataSource };
        }

        /// <summary>
        /// Same order as the V1 data source; only the title reader (V2) and the unit reader (V2)
        /// change, while columns, header and visual settings keep their V1 readers.
        /// </summary>
        private RsIndividualReportDataSource ReadRsIndividualReportDataSourceV2(DeserializationStream stream)
        {
            var reportColumns = stream.ReadNullableClass(ReadReportColumnCollectionV1);
            var header = stream.ReadNullableClass(ReadScoutReportHeaderV1);
            var titles = stream.ReadNullableClass(ReadRsIndividualReportTitlesV2);
            var reports = stream.ReadNullableArray(ReadRsIndividualReportUnitV2);
            var visualSettings = stream.ReadNullableClass(ReadRsInvidualVisualSettingsV1);

            return new RsIndividualReportDataSource
            {
                ReportColumns = reportColumns,
                Titles = titles,
                Header = header,
                UnitReports = reports,
                VisualSettings = visualSettings,
            };
        }

        /// <summary>
        /// Reads the 33 V1 label strings in the same order, then 9 more, for 42 in all.
        /// </summary>
        private RsIndividualReportTitles ReadRsIndividualReportTitlesV2(DeserializationStream stream)
        {
            var reportIndividualTitle = stream.ReadString();
            var reportTitle = stream.ReadString();
            var supportTitle = stream.ReadString();
            var fromLabel = stream.ReadString();
            var toLabel = stream.ReadString();
            var headerUnitTitle = stream.ReadString();
            var headerPeriodTitle = stream.ReadString();
            var headerUserTitle = stream.ReadString();
            var headerSensorsTitle = stream.ReadString();
            var summaryTitle = stream.ReadString();
            var summaryUnitNameTitle = stream.ReadString();
            var summaryStateNumberTitle = stream.ReadString();
            var summarySensorTitle = stream.ReadString();
            var summaryActivationsCountTitle = stream.ReadString();
            var summaryOnDurationTitle = stream.ReadString();
            var summaryOffDurationTitle = stream.ReadString();
            var geofenceSummaryTitle = stream.ReadString();
            var geofenceNameTitle = stream.ReadString();
            var startTitle = stream.ReadString();
            var startDateTitle = stream.ReadString();
            var startSensorTitle = stream.ReadString();
            var startStateTitle = stream.ReadString();
            var startAddressLabel = stream.ReadString();
            var endTitle = stream.ReadString();
            var endDateTitle = stream.ReadString();
            var endSensorTitle = stream.ReadString();
            var endStateTitle = stream.ReadString();
            var endAddressLabel = stream.ReadString();
            var dayTitle = stream.ReadString();
            var dayDateTitle = stream.ReadString();
            var daySensorTitle = stream.ReadString();
            var dayStateTitle = stream.ReadString();
            var dayAddressTitle = stream.ReadString();
            // The 9 strings appended in V2 start here: seven grouped-table labels, the grouped
            // address label and the analog-charts title; groupedSensorStateTitle is stored into
            // GroupedSensor.
            var groupedTitle = stream.ReadString();
            var groupedBeginDateTitle = stream.ReadString();
            var groupedEndDateTitle = stream.ReadString();
            var groupedOnDurationTitle = stream.ReadString();
            var groupedOffDurationTitle = stream.ReadString();
            var groupedSensorStateTitle = stream.ReadString();
            var groupedActivationsCountTitle = stream.ReadString();
            var groupedAddressTitle = stream.ReadString();
            var analogChartsTitle = stream.ReadString();

            return new RsIndividualReportTitles
            {
                ReportIndividualTitle = reportIndividualTitle,
                ReportTitle = reportTitle,
                SupportTitle = supportTitle,
                FromLabel = fromLabel,
                ToLabel = toLabel,
                HeaderUnit = headerUnitTitle,
                HeaderPeriod = headerPeriodTitle,
                HeaderUser = headerUserTitle,
                HeaderSensors = headerSensorsTitle,
                SummaryTitle = summaryTitle,
                SummaryUnit = summaryUnitNameTitle,
                SummaryStateNumber = summaryStateNumberTitle,
                SummarySensor = summarySensorTitle,
                SummaryActivationsCount = summaryActivationsCountTitle,
                SummaryOnDuration = summaryOnDurationTitle,
                SummaryOffDuration = summaryOffDurationTitle,
                GeofenceSummaryTitle = geofenceSummaryTitle,
                GeofenceName = geofenceNameTitle,
                StartTitle = startTitle,
                StartDate = startDateTitle,
                StartSensor = startSensorTitle,
                StartState = startStateTitle,
                StartAddress = startAddressLabel,
                EndTitle = endTitle,
                EndDate = endDateTitle,
                EndSensor = endSensorTitle,
                EndState = endStateTitle,
                EndAddress = endAddressLabel,
                DayTitle = dayTitle,
                DayDate = dayDateTitle,
                DaySensor = daySensorTitle,
                DayState = dayStateTitle,
                DayAddress = dayAddressTitle,
                GroupedTitle = groupedTitle,
                GroupedBeginDate = groupedBeginDateTitle,
                GroupedEndDate = groupedEndDateTitle,
                GroupedOnDuration = groupedOnDurationTitle,
                GroupedOffDuration = groupedOffDurationTitle,
                GroupedSensor = groupedSensorStateTitle,
                GroupedActivationsCount = groupedActivationsCountTitle,
                GroupedAddress = groupedAddressTitle,
                AnalogChartsTitle = analogChartsTitle
            };
        }

        /// <summary>
        /// Extends the V1 unit layout with two more arrays read after the geofence summaries:
        /// grouped day reports, then chart data.
        /// </summary>
        private RsIndividualReportUnit ReadRsIndividualReportUnitV2(DeserializationStream stream)
        {
            var unitTitle = stream.ReadString();
            var unitId = stream.ReadInt32();
            var sensors = stream.ReadString();
            // The V2 summary reader has the same six-string layout as V1, so the bytes for this
            // array are unchanged between the two versions.
            var sensorSummaries = stream.ReadNullableArray(ReadRsIndividualReportUnitSummaryV2);
            var startSensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV2);
            var endSensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV2);
            var dayReports = stream.ReadNullableArray(ReadRsIndividualReportUnitDayV2);
            var geofenceSummaries = stream.ReadNullableArray(ReadRsIndividualReportGeofenceSummaryV2);
            // Grouped days must be read before the chart array; both come after every V1-era
            // array, so the first nine reads match the V1 unit reader's order.
            var groupedDayReports = stream.ReadNullableArray(ReadRsIndividualReportUnitGroupedDayV2);
            var datas = stream.ReadNullableArray(ReadRsReportChartDataV2);

            return new RsIndividualReportUnit
            {
                UnitTitle = unitTitle,
                UnitId = unitId,
                Sensors = sensors,
                SensorSummaries = sensorSummaries,
                StartSensorStates = startSensorStates,
                EndSensorStates = endSensorStates,
                DayReports = dayReports,
                GeofenceSensorSummaries = geofenceSummaries,
                GroupedDayReports = groupedDayReports,
                ChartDatas = datas
            };
        }

        /// <summary>
        /// Same six strings in the same order as the V1 summary reader.
        /// </summary>
        private RsIndividualReportUnitSummary ReadRsIndividualReportUnitSummaryV2(DeserializationStream stream)
        {
            var unitName = stream.ReadString();
            var unitState = stream.ReadString();
            var sensorName = stream.ReadString();
            var count = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();

            return new RsIndividualReportUnitSummary
            {
                UnitName = unitName,
                UnitStateNumber = unitState,
                SensorName = sensorName,
                ActivationsCount = count,
                OnDuration = onDuration,
                OffDuration = offDuration,
            };
        }

        /// <summary>
        /// Same layout as the V1 day reader except that each state goes through the V2 sensor-state
        /// reader, which itself matches V1.
        /// </summary>
        private RsIndividualReportUnitDay ReadRsIndividualReportUnitDayV2(DeserializationStream stream)
        {
            var isWeekEnd = stream.ReadBoolean();
            var day = stream.ReadString();
            var sensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV2);

            return new RsIndividualReportUnitDay
            {
                IsWeekEnd = isWeekEnd,
                Day = day,
                DaySensorStates = sensorStates,
            };
        }

        /// <summary>
        /// Same field order as the V1 sensor state, including the location that is read and
        /// discarded between address and color.
        /// </summary>
        private RsIndividualReportSensorState ReadRsIndividualReportSensorStateV2(DeserializationStream stream)
        {
            var stateDateTime = stream.ReadString();
            var sensorName = stream.ReadString();
            var sensorState = stream.ReadString();
            var address = stream.ReadString();
            // The location is consumed only to keep the stream aligned; its value is never stored.
            stream.ReadNullable(stream.ReadLocation);
            var sensorColorState = stream.ReadInt32();

            return new RsIndividualReportSensorState
            {
                StateDateTime = stateDateTime,
                SensorName = sensorName,
                SensorState = sensorState,
                Address = address,
                SensorColorState = sensorColorState
            };
        }

        /// <summary>
        /// Same layout as the V1 geofence summary: a 32-bit id followed by five strings.
        /// </summary>
        private RsIndividualReportGeofenceSummary ReadRsIndividualReportGeofenceSummaryV2(DeserializationStream stream)
        {
            var geofenceId = stream.ReadInt32();
            var geofenceName = stream.ReadString();
            var sensorName = stream.ReadString();
            var count = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();

            return new RsIndividualReportGeofenceSummary
            {
                GeofenceId = geofenceId,
                GeofenceName = geofenceName,
                SensorName = sensorName,
                ActivationsCount = count,
                OnDuration = onDuration,
                OffDuration = offDuration,
            };
        }

        /// <summary>
        /// Weekend flag, day label and an array of grouped states; there is no trailing interaction
        /// date yet, which only appears in the V3 grouped day reader.
        /// </summary>
        private RsIndividualReportUnitGroupedDay ReadRsIndividualReportUnitGroupedDayV2(DeserializationStream stream)
        {
            var isWeekEnd = stream.ReadBoolean();
            var day = stream.ReadString();
            var sensorStates = stream.ReadNullableArray(ReadRsIndividualReportGroupedSensorStateV2);

            return new RsIndividualReportUnitGroupedDay()
            {
                IsWeekEnd = isWeekEnd,
                Day = day,
                DayGroupedSensorStates = sensorStates
            };
        }

        /// <summary>
        /// Seven strings (begin, end, on duration, off duration, sensor name, activation count,
        /// address), then a discarded location; unlike the plain sensor state there is no color
        /// value.
        /// </summary>
        private RsIndividualReportGroupedSensorState ReadRsIndividualReportGroupedSensorStateV2(DeserializationStream stream)
        {
            var beginTime = stream.ReadString();
            var endTime = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadString();
            var address = stream.ReadString();
            // Read only to advance past the stored location; dropping this call would make the
            // next grouped state, or whatever follows the array, begin inside the location bytes.
            stream.ReadNullable(stream.ReadLocation);

            return new RsIndividualReportGroupedSensorState()
            {
                BeginTime = beginTime,
                EndTime = endTime,
                OnDuration = onDuration,
                OffDuration = offDuration,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                Address = address
            };
        }

        /// <summary>
        /// A chart entry is a single byte array stored as ImageBytes; no size, format or other
        /// metadata is read alongside it.
        /// </summary>
        private RsReportChartData ReadRsReportChartDataV2(DeserializationStream stream)
        {
            var imageBytes = stream.ReadByteArray();

            return new RsReportChartData
            {
                ImageBytes = imageBytes
            };
        }

        /// <summary>
        /// V3 wrapper; identical to the earlier wrappers except for the data source reader it
        /// passes.
        /// </summary>
        private RsIndividualReport ReadRsIndividualReportV3(DeserializationStream stream)
        {
            var dataSource = stream.ReadNullableClass(ReadRsIndividualReportDataSourceV3);
            return new RsIndividualReport { DataSource = dataSource };
        }

        /// <summary>
        /// Same order as earlier data sources; titles and units switch to their V3 readers.
        /// </summary>
        private RsIndividualReportDataSource ReadRsIndividualReportDataSourceV3(DeserializationStream stream)
        {
            var reportColumns = stream.ReadNullableClass(ReadReportColumnCollectionV1);
            var header = stream.ReadNullableClass(ReadScoutReportHeaderV1);
            var titles = stream.ReadNullableClass(ReadRsIndividualReportTitlesV3);
            var reports = stream.ReadNullableArray(ReadRsIndividualReportUnitV3);
            var visualSettings = stream.ReadNullableClass(ReadRsInvidualVisualSettingsV1);

            return new RsIndividualReportDataSource
            {
                ReportColumns = reportColumns,
                Titles = titles,
                Header = header,
                UnitReports = reports,
                VisualSettings = visualSettings,
            };
        }

        /// <summary>
        /// Reads the same 42 strings in the same order as the V2 title reader. The V4 data source
        /// also calls this reader, so V4 reports carry this title layout too.
        /// </summary>
        private RsIndividualReportTitles ReadRsIndividualReportTitlesV3(DeserializationStream stream)
        {
            var reportIndividualTitle = stream.ReadString();
            var reportTitle = stream.ReadString();
            var supportTitle = stream.ReadString();
            var fromLabel = stream.ReadString();
            var toLabel = stream.ReadString();
            var headerUnitTitle = stream.ReadString();
            var headerPeriodTitle = stream.ReadString();
            var headerUserTitle = stream.ReadString();
            var headerSensorsTitle = stream.ReadString();
            var summaryTitle = stream.ReadString();
            var summaryUnitNameTitle = stream.ReadString();
            var summaryStateNumberTitle = stream.ReadString();
            var summarySensorTitle = stream.ReadString();
            var summaryActivationsCountTitle = stream.ReadString();
            var summaryOnDurationTitle = stream.ReadString();
            var summaryOffDurationTitle = stream.ReadString();
            var geofenceSummaryTitle = stream.ReadString();
            var geofenceNameTitle = stream.ReadString();
            var startTitle = stream.ReadString();
            var startDateTitle = stream.ReadString();
            var startSensorTitle = stream.ReadString();
            var startStateTitle = stream.ReadString();
            var startAddressLabel = stream.ReadString();
            var endTitle = stream.ReadString();
            var endDateTitle = stream.ReadString();
            var endSensorTitle = stream.ReadString();
            var endStateTitle = stream.ReadString();
            var endAddressLabel = stream.ReadString();
            var dayTitle = stream.ReadString();
            var dayDateTitle = stream.ReadString();
            var daySensorTitle = stream.ReadString();
            var dayStateTitle = stream.ReadString();
            var dayAddressTitle = stream.ReadString();
            var groupedTitle = stream.ReadString();
            var groupedBeginDateTitle = stream.ReadString();
            var groupedEndDateTitle = stream.ReadString();
            var groupedOnDurationTitle = stream.ReadString();
            var groupedOffDurationTitle = stream.ReadString();
            var groupedSensorStateTitle = stream.ReadString();
            var groupedActivationsCountTitle = stream.ReadString();
            var groupedAddressTitle = stream.ReadString();
            var analogChartsTitle = stream.ReadString();

            return new RsIndividualReportTitles
            {
                ReportIndividualTitle = reportIndividualTitle,
                ReportTitle = reportTitle,
                SupportTitle = supportTitle,
                FromLabel = fromLabel,
                ToLabel = toLabel,
                HeaderUnit = headerUnitTitle,
                HeaderPeriod = headerPeriodTitle,
                HeaderUser = headerUserTitle,
                HeaderSensors = headerSensorsTitle,
                SummaryTitle = summaryTitle,
                SummaryUnit = summaryUnitNameTitle,
                SummaryStateNumber = summaryStateNumberTitle,
                SummarySensor = summarySensorTitle,
                SummaryActivationsCount = summaryActivationsCountTitle,
                SummaryOnDuration = summaryOnDurationTitle,
                SummaryOffDuration = summaryOffDurationTitle,
                GeofenceSummaryTitle = geofenceSummaryTitle,
                GeofenceName = geofenceNameTitle,
                StartTitle = startTitle,
                StartDate = startDateTitle,
                StartSensor = startSensorTitle,
                StartState = startStateTitle,
                StartAddress = startAddressLabel,
                EndTitle = endTitle,
                EndDate = endDateTitle,
                EndSensor = endSensorTitle,
                EndState = endStateTitle,
                EndAddress = endAddressLabel,
                DayTitle = dayTitle,
                DayDate = dayDateTitle,
                DaySensor = daySensorTitle,
                DayState = dayStateTitle,
                DayAddress = dayAddressTitle,
                GroupedTitle = groupedTitle,
                GroupedBeginDate = groupedBeginDateTitle,
                GroupedEndDate = groupedEndDateTitle,
                GroupedOnDuration = groupedOnDurationTitle,
                GroupedOffDuration = groupedOffDurationTitle,
                GroupedSensor = groupedSensorStateTitle,
                GroupedActivationsCount = groupedActivationsCountTitle,
                GroupedAddress = groupedAddressTitle,
                AnalogChartsTitle = analogChartsTitle
            };
        }

        /// <summary>
        /// Same array sequence as the V2 unit; the layout changes live inside the day,
        /// sensor-state, grouped-day and grouped-state readers it calls.
        /// </summary>
        private RsIndividualReportUnit ReadRsIndividualReportUnitV3(DeserializationStream stream)
        {
            var unitTitle = stream.ReadString();
            var unitId = stream.ReadInt32();
            var sensors = stream.ReadString();
            var sensorSummaries = stream.ReadNullableArray(ReadRsIndividualReportUnitSummaryV3);
            var startSensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV3);
            var endSensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV3);
            var dayReports = stream.ReadNullableArray(ReadRsIndividualReportUnitDayV3);
            var geofenceSummaries = stream.ReadNullableArray(ReadRsIndividualReportGeofenceSummaryV3);
            var groupedDayReports = stream.ReadNullableArray(ReadRsIndividualReportUnitGroupedDayV3);
            var datas = stream.ReadNullableArray(ReadRsReportChartDataV3);

            return new RsIndividualReportUnit
            {
                UnitTitle = unitTitle,
                UnitId = unitId,
                Sensors = sensors,
                SensorSummaries = sensorSummaries,
                StartSensorStates = startSensorStates,
                EndSensorStates = endSensorStates,
                DayReports = dayReports,
                GeofenceSensorSummaries = geofenceSummaries,
                GroupedDayReports = groupedDayReports,
                ChartDatas = datas
            };
        }

        /// <summary>
        /// Same six strings as the V1 and V2 summary readers.
        /// </summary>
        private RsIndividualReportUnitSummary ReadRsIndividualReportUnitSummaryV3(DeserializationStream stream)
        {
            var unitName = stream.ReadString();
            var unitState = stream.ReadString();
            var sensorName = stream.ReadString();
            var count = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();

            return new RsIndividualReportUnitSummary
            {
                UnitName = unitName,
                UnitStateNumber = unitState,
                SensorName = sensorName,
                ActivationsCount = count,
                OnDuration = onDuration,
                OffDuration = offDuration,
            };
        }

        /// <summary>
        /// Extends the day layout with an interaction date string read after the state array, so
        /// every state in that array must be consumed in full before this string is read.
        /// </summary>
        private RsIndividualReportUnitDay ReadRsIndividualReportUnitDayV3(DeserializationStream stream)
        {
            var isWeekEnd = stream.ReadBoolean();
            var day = stream.ReadString();
            var sensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV3);
            // The date is kept as text in InteractionDate, with no parsing here.
            var interactionDayString = stream.ReadString();

            return new RsIndividualReportUnitDay
            {
                IsWeekEnd = isWeekEnd,
                Day = day,
                DaySensorStates = sensorStates,
                InteractionDate = interactionDayString
            };
        }

        /// <summary>
        /// The V3 state no longer carries a location: the 32-bit color is read right after the
        /// address, followed by three strings for latitude, longitude and speed.
        /// </summary>
        private RsIndividualReportSensorState ReadRsIndividualReportSensorStateV3(DeserializationStream stream)
        {
            var stateDateTime = stream.ReadString();
            var sensorName = stream.ReadString();
            var sensorState = stream.ReadString();
            var address = stream.ReadString();
            // In V1 and V2 the discarded location sat between address and color; here the color
            // follows the address directly, so the older readers cannot be used for V3 data.
            var sensorColorState = stream.ReadInt32();
            // Coordinates and speed are stored as strings in the Interaction properties, without
            // numeric conversion.
            var latitude = stream.ReadString();
            var longitude = stream.ReadString();
            var interactionSpeed = stream.ReadString();

            return new RsIndividualReportSensorState
            {
                StateDateTime = stateDateTime,
                SensorName = sensorName,
                SensorState = sensorState,
                Address = address,
                SensorColorState = sensorColorState,
                InteractionLocationLatitude = latitude,
                InteractionLocationLongitude = longitude,
                InteractionSpeed = interactionSpeed
            };
        }

        /// <summary>
        /// Same layout as the earlier geofence summaries.
        /// </summary>
        private RsIndividualReportGeofenceSummary ReadRsIndividualReportGeofenceSummaryV3(DeserializationStream stream)
        {
            var geofenceId = stream.ReadInt32();
            var geofenceName = stream.ReadString();
            var sensorName = stream.ReadString();
            var count = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();

            return new RsIndividualReportGeofenceSummary
            {
                GeofenceId = geofenceId,
                GeofenceName = geofenceName,
                SensorName = sensorName,
                ActivationsCount = count,
                OnDuration = onDuration,
                OffDuration = offDuration,
            };
        }

        /// <summary>
        /// Like the V2 grouped day, with an interaction date string added after the grouped-state
        /// array.
        /// </summary>
        private RsIndividualReportUnitGroupedDay ReadRsIndividualReportUnitGroupedDayV3(DeserializationStream stream)
        {
            var isWeekEnd = stream.ReadBoolean();
            var day = stream.ReadString();
            var sensorStates = stream.ReadNullableArray(ReadRsIndividualReportGroupedSensorStateV3);
            var interactionDateString = stream.ReadString();

            return new RsIndividualReportUnitGroupedDay()
            {
                IsWeekEnd = isWeekEnd,
                Day = day,
                DayGroupedSensorStates = sensorStates,
                InteractionDate = interactionDateString
            };
        }

        /// <summary>
        /// Replaces the discarded location of V2 with three strings: latitude, longitude and a
        /// sensor state, the last stored into InteractionSensorState.
        /// </summary>
        private RsIndividualReportGroupedSensorState ReadRsIndividualReportGroupedSensorStateV3(DeserializationStream stream)
        {
            var beginTime = stream.ReadString();
            var endTime = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();
            var sensorName = stream.ReadString();
            var activationsCount = stream.ReadString();
            var address = stream.ReadString();
            var latitude = stream.ReadString();
            var longitude = stream.ReadString();
            var sensorState = stream.ReadString();

            return new RsIndividualReportGroupedSensorState()
            {
                BeginTime = beginTime,
                EndTime = endTime,
                OnDuration = onDuration,
                OffDuration = offDuration,
                SensorName = sensorName,
                ActivationsCount = activationsCount,
                Address = address,
                InteractionLocationLatitude = latitude,
                InteractionLocationLongitude = longitude,
                InteractionSensorState = sensorState
            };
        }

        /// <summary>
        /// Same single byte array as the V2 chart reader.
        /// </summary>
        private RsReportChartData ReadRsReportChartDataV3(DeserializationStream stream)
        {
            var imageBytes = stream.ReadByteArray();

            return new RsReportChartData
            {
                ImageBytes = imageBytes
            };
        }


        /// <summary>
        /// V4 wrapper; it differs from V3 only in its data source reader.
        /// </summary>
        private RsIndividualReport ReadRsIndividualReportV4(DeserializationStream stream)
        {
            var dataSource = stream.ReadNullableClass(ReadRsIndividualReportDataSourceV4);
            return new RsIndividualReport { DataSource = dataSource };
        }

        /// <summary>
        /// Only the unit reader changes in V4; columns, header, titles (V3) and visual settings are
        /// read exactly as in a V3 data source.
        /// </summary>
        private RsIndividualReportDataSource ReadRsIndividualReportDataSourceV4(DeserializationStream stream)
        {
            var reportColumns = stream.ReadNullableClass(ReadReportColumnCollectionV1);
            var header = stream.ReadNullableClass(ReadScoutReportHeaderV1);
            // The V3 title reader is reused because V4 adds no labels; a V4 stream carries the
            // 42-string title layout.
            var titles = stream.ReadNullableClass(ReadRsIndividualReportTitlesV3);
            var reports = stream.ReadNullableArray(ReadRsIndividualReportUnitV4);
            var visualSettings = stream.ReadNullableClass(ReadRsInvidualVisualSettingsV1);

            return new RsIndividualReportDataSource
            {
                ReportColumns = reportColumns,
                Titles = titles,
                Header = header,
                UnitReports = reports,
                VisualSettings = visualSettings,
            };
        }

        /// <summary>
        /// Only the summary reader moves to V4; start and end states, days, geofence summaries,
        /// grouped days and charts all use their V3 readers.
        /// </summary>
        private RsIndividualReportUnit ReadRsIndividualReportUnitV4(DeserializationStream stream)
        {
            var unitTitle = stream.ReadString();
            var unitId = stream.ReadInt32();
            var sensors = stream.ReadString();
            var sensorSummaries = stream.ReadNullableArray(ReadRsIndividualReportUnitSummaryV4);
            var startSensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV3);
            var endSensorStates = stream.ReadNullableArray(ReadRsIndividualReportSensorStateV3);
            var dayReports = stream.ReadNullableArray(ReadRsIndividualReportUnitDayV3);
            var geofenceSummaries = stream.ReadNullableArray(ReadRsIndividualReportGeofenceSummaryV3);
            var groupedDayReports = stream.ReadNullableArray(ReadRsIndividualReportUnitGroupedDayV3);
            var datas = stream.ReadNullableArray(ReadRsReportChartDataV3);

            return new RsIndividualReportUnit
            {
                UnitTitle = unitTitle,
                UnitId = unitId,
                Sensors = sensors,
                SensorSummaries = sensorSummaries,
                StartSensorStates = startSensorStates,
                EndSensorStates = endSensorStates,
                DayReports = dayReports,
                GeofenceSensorSummaries = geofenceSummaries,
                GroupedDayReports = groupedDayReports,
                ChartDatas = datas
            };
        }

        /// <summary>
        /// Six strings as in earlier summaries, then a 16-bit unsigned sensor id at the end, stored
        /// in SensorId.
        /// </summary>
        private RsIndividualReportUnitSummary ReadRsIndividualReportUnitSummaryV4(DeserializationStream stream)
        {
            var unitName = stream.ReadString();
            var unitState = stream.ReadString();
            var sensorName = stream.ReadString();
            var count = stream.ReadString();
            var onDuration = stream.ReadString();
            var offDuration = stream.ReadString();
            // The id has the same 16-bit unsigned type as the entries in the settings'
            // SelectedSensors array.
            var sensorId = stream.ReadUInt16();

            return new RsIndividualReportUnitSummary
            {
                UnitName = unitName,
                UnitStateNumber = unitState,
                SensorName = sensorName,
                ActivationsCount = count,
                OnDuration = onDuration,
                OffDuration = offDuration,
                SensorId = sensorId
            };
        }

        /// <summary>
        /// Two booleans, start-table visibility first and end-table visibility second; every
        /// settings version and every report data source version reads visual settings through this
        /// single reader.
        /// </summary>
        private RsInvidualVisualSettings ReadRsInvidualVisualSettingsV1(DeserializationStream stream)
        {
            var isStartStateTableVisible = stream.ReadBoolean();
            var isEndStateTableVisible = stream.ReadBoolean();

            return new RsInvidualVisualSettings
            {
                IsStartStateTableVisible = isStartStateTableVisible,
                IsEndStateTableVisible = isEndStateTableVisible,
            };
        }

        /// <summary>
        /// Delegates to CustomSerializer.Instance with the shared header reader, so how many bytes
        /// the header takes is decided by that reader, not here.
        /// </summary>
        private ScoutReportHeader ReadScoutReportHeaderV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Works like the header helper, using the shared column reader for the column collection.
        /// </summary>
        private ReportColumnCollection ReadReportColumnCollectionV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Both helpers are created by field initializers when the reader instance is constructed,
        /// so they exist before any Read call, and being readonly they are never replaced during
        /// the instance's life.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();
    }
}
