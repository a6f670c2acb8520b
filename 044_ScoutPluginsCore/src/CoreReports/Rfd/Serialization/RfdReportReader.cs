/*
 * Rebuilds RFD fuel reports and their settings from a DeserializationStream, in five layout
 * versions. Each public or interface entry point goes through ReadNullableClass. ReadSettings or
 * ReadReport then reads an Int32 version and passes the rest of the stream to the matching V1 to
 * V5 method, which reads fields in wire order into locals before building the object. A report is
 * read from the outside in: the data source with its header, columns and per-unit reports with
 * formatted fuel events, then a separate array of raw units with raw events. Header and column
 * blocks are decoded by two reader instances kept as fields, so the methods that reach them are
 * instance members while the rest are static.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.CoreReports.Rfd.Serialization
{
    /// <summary>
    /// Implements four ICustomReader interfaces so one instance can serve requests for the concrete
    /// RfdReport and RfdReportSettings types and for their IReport and IReportSettings
    /// abstractions. The abstract entries return the same objects the concrete ones build, so both
    /// kinds of request decode one format. The only fields are the two readonly sub-readers
    /// declared at the bottom, created with the instance and used for header and column blocks.
    /// </summary>
    public class RfdReportReader
        : ICustomReader<RfdReport>,
          ICustomReader<IReport>,
          ICustomReader<RfdReportSettings>,
          ICustomReader<IReportSettings>
    {
        /// <summary>
        /// Explicit implementation for callers that ask for an IReport. It forwards to the public
        /// Read, so null handling and version dispatch are identical, and the object returned is an
        /// RfdReport typed as IReport.
        /// </summary>
        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }

        /// <summary>
        /// The nullable wrapper is applied here rather than inside ReadSettings. ReadSettings
        /// therefore always starts at the version Int32, and any null handling belongs to
        /// ReadNullableClass.
        /// </summary>
        RfdReportSettings ICustomReader<RfdReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }

        /// <summary>
        /// Same body as the RfdReportSettings entry point. The RfdReportSettings result converts to
        /// IReportSettings, so both interface requests read the same bytes in the same way.
        /// </summary>
        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }

        /// <summary>
        /// Reads an Int32 version and dispatches to the layout for that version. For example, a
        /// stream starting with 3 goes to ReadSettingsV3, which reads three booleans. A stream
        /// starting with 0, 6 or a negative value falls to the final else and throws a
        /// SerializationException with no message. Adding a version means adding a branch here and
        /// a new ReadSettingsVn, and the older branches stay so data written in older layouts can
        /// still be read.
        /// </summary>
        private static RfdReportSettings ReadSettings(DeserializationStream stream)
        {
            // The version is a full Int32 here, unlike the single byte used for the selected
            // consumption sensor further down.
            int version = stream.ReadInt32();

            if (version == 1)
            {
                return ReadSettingsV1(stream);
            }
            else if (version == 2)
            {
                return ReadSettingsV2(stream);
            }
            else if (version == 3)
            {
                return ReadSettingsV3(stream);
            }
            else if (version == 4)
            {
                return ReadSettingsV4(stream);
            }
            else if (version == 5)
            {
                return ReadSettingsV5(stream);
            }
            else
                throw new SerializationException();
        }

        /// <summary>
        /// Public entry for a whole report. ReadNullableClass wraps the versioned body, so null
        /// handling stays outside ReadReport and its per-version methods.
        /// </summary>
        public RfdReport Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReport);
        }

        /// <summary>
        /// An instance method because the data-source readers it reaches use the header and column
        /// reader fields. It follows the same dispatch scheme as ReadSettings but reads its own
        /// version Int32, so a report and its settings are versioned independently in the data,
        /// although both currently run from 1 to 5. An unknown version throws a
        /// SerializationException without a message.
        /// </summary>
        private RfdReport ReadReport(DeserializationStream stream)
        {
            int version = stream.ReadInt32();

            if (version == 1)
            {
                return ReadReportV1(stream);
            }
            else if (version == 2)
            {
                return ReadReportV2(stream);
            }
            else if (version == 3)
            {
                return ReadReportV3(stream);
            }
            else if (version == 4)
            {
                return ReadReportV4(stream);
            }
            else if (version == 5)
            {
                return ReadReportV5(stream);
            }
            else 
                throw new SerializationException();
        }

        /// <summary>
        /// The version arrives as a byte argument supplied through ReadNullableClassWithVersion, so
        /// this method reads no version field itself. Only version 1 is recognised. Any other value
        /// throws, with a message formatted from the type name and the version number; for example,
        /// version 2 puts RfdSelectedConsumptionSensor and 2 into the text.
        /// </summary>
        private static RfdSelectedConsumptionSensor ReadSelectedConsumptionSensor(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadSelectedConsumptionSensorV1(stream);
            }
            else
                throw new SerializationException(string.Format("Неизвестная версия {0} ({1})", typeof (RfdSelectedConsumptionSensor), version));
        }

        /// <summary>
        /// The oldest settings layout holds a single boolean. The fields this layout cannot supply
        /// are filled with constants: ShowDetailedConsumption is true and ShowCorrectionVolume is
        /// false. ShowMotorPeriods, CombiningFuelLevelsAndConsumptionGraphs and
        /// SelectedConsumptionSensor are not assigned, so they keep whatever defaults
        /// RfdReportSettings gives them.
        /// </summary>
        private static RfdReportSettings ReadSettingsV1(DeserializationStream stream)
        {
            bool needShowCharts = stream.ReadBoolean();

            return new RfdReportSettings
            {
                NeedShowCharts = needShowCharts,
                ShowDetailedConsumption = true,
                ShowCorrectionVolume = false
            };
        }

        /// <summary>
        /// Report layout 1 is a nullable data source followed by a nullable array of raw units. The
        /// units are read whether or not the data source turned out null, because they always
        /// follow it in the stream.
        /// </summary>
        private RfdReport ReadReportV1(DeserializationStream stream)
        {
            // The data source comes first because it holds the header, columns and formatted
            // per-unit reports.
            RfdReportDataSource dataSource = stream.ReadNullableClass(ReadReportDataSourceV1);
            // Units is read with ReadNullableArray, so Units can come back null as well as empty.
            RfdUnit[] units = stream.ReadNullableArray(ReadUnitV1);

            return new RfdReport
            {
                DataSource = dataSource,
                Units = units
            };
        }

        /// <summary>
        /// Object initializer members are evaluated in textual order, so UnitId is read before
        /// FuelEvents. Swapping these two initializer lines would change the wire order without any
        /// compile error.
        /// </summary>
        private static RfdUnit ReadUnitV1(DeserializationStream stream)
        {
            return new RfdUnit
            {
                UnitId = stream.ReadInt32(),
                FuelEvents = stream.ReadNullableArray(ReadEventV1),
            };
        }

        /// <summary>
        /// Reads one raw fuel event in this order: name, type byte, optional location, timestamp,
        /// litres, address. Locals are filled first, so the wire order is spelled out apart from
        /// the initializer.
        /// </summary>
        private static RfdFuelEvent ReadEventV1(DeserializationStream stream)
        {
            string eventName = stream.ReadString();
            // The byte is cast straight to RfdStatisticsFuelEventType with no range check, so any
            // byte value becomes the enum value, whether or not it names a defined member.
            RfdStatisticsFuelEventType eventType = (RfdStatisticsFuelEventType) stream.ReadByte();
            // ReadNullable around stream.ReadLocation yields a Location?, which is null when no
            // location was stored.
            Location? location = stream.ReadNullable(stream.ReadLocation);
            DateTime timestamp = stream.ReadDateTime();
            double volumeL = stream.ReadDouble();
            string address = stream.ReadString();

            return new RfdFuelEvent
            {
                EventName = eventName,
                EventType = eventType,
                Location = location,
                Timestamp = timestamp,
                VolumeL = volumeL,
                Address = address
            };
        }

        /// <summary>
        /// Header decoding is handed to ScoutReportHeaderReader through CustomSerializer, using the
        /// shared field instance. The header's layout is whatever that reader defines; this
        /// report's version number does not choose it.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Column decoding is handed to ReportColumnsReader in the same way. This field access is
        /// why ReadReportDataSourceV1 and its callers cannot be static.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Wire order for data source layout 1: header, columns, per-unit report array, then one
        /// NeedShowCharts flag. ShowCorrectionVolume is set to false because layout 1 stores no
        /// such flag. ShowDetailedConsumption and Titles are not assigned at all here.
        /// </summary>
        private RfdReportDataSource ReadReportDataSourceV1(DeserializationStream stream)
        {
            ScoutReportHeader header = ReadReportHeaderV1(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV1(stream);
            // Uses ReadArray, not the ReadNullableArray used for the raw Units list. The form must
            // match what the writer emitted, or every later field shifts.
            RfdReportUnit[] unitsReports = stream.ReadArray(ReadUnitReportV1);
            // The charts flag comes after the unit reports, so it can only be read once every unit
            // report has been consumed.
            bool needShowCharts = stream.ReadBoolean();

            return new RfdReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitsReports = unitsReports,
                NeedShowCharts = needShowCharts,
                ShowCorrectionVolume = false
            };
        }

        /// <summary>
        /// Reads the per-unit report for layout 1 field by field into locals, so the wire order is
        /// fixed by these lines and not by the initializer below. Almost every value is a
        /// pre-formatted string. The chart data sits as a byte array between the trailing
        /// consumption totals and the fuel-spent value. The unit id and title come near the end,
        /// and the event array is last.
        /// </summary>
        private static RfdReportUnit ReadUnitReportV1(DeserializationStream stream)
        {
            string averageSpeedKmh = stream.ReadString();
            string averageFuelConsumptionLPer100Km = stream.ReadString();
            string beginVolume = stream.ReadString();
            string endVolume = stream.ReadString();
            string fillingsDownVolume = stream.ReadString();
            string fillingsUpVolume = stream.ReadString();
            string fuelConsumptionEstimateL = stream.ReadString();
            string totalActiveWorkMovementFuelConsumptionL = stream.ReadString();
            string totalActiveWorkParkingFuelConsumptionL = stream.ReadString();
            string totalMovementFuelConsumptionL = stream.ReadString();
            string totalBreakFuelConsumptionL = stream.ReadString();
            string totalIdleParkingFuelConsumptionL = stream.ReadString();
            string correctionsTotalVolumeL = stream.ReadString();
            string totalParkingFuelConsumptionL = stream.ReadString();
            string totalTralMovementFuelConsumptionL = stream.ReadString();
            // The chart bytes are read as one byte array. Their content is not interpreted here.
            byte[] fuelLevelCharts = stream.ReadByteArray();
            string fuelSpent = stream.ReadString();
            string maxVolume = stream.ReadString();
            string minVolume = stream.ReadString();

            // Layout 1 stores fuelings and defuelings as one combined string, which is split on
            // '/'. For example, "3 / 1" splits into "3 " and " 1", which are trimmed to "3" and
            // "1". Empty parts are dropped, so "5/" gives one part and "1/2/3" gives three. In
            // those cases, and for an empty string, the part count is not two, and both counts
            // keep the "?" placeholder.
            string operationsTitle = stream.ReadString();
            string[] operations = operationsTitle.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
            string fuelingsCount = "?";
            string defuelingsCount = "?";
            if (operations.Length == 2)
            {
                fuelingsCount = operations[0].Trim();
                defuelingsCount = operations[1].Trim();
            }

            // After the operations title the stream continues with mileage, then the Int32 unit id
            // and the title. In this layout the id sits in the middle of the unit record rather
            // than at its start.
            string totalMileageKm = stream.ReadString();
            int unitId = stream.ReadInt32();
            string unitTitle = stream.ReadString();
            // The formatted events are read last in this layout, with ReadFuelEventV1 called once
            // per element.
            RfdReportFuelEvent[] fuelEvents = stream.ReadArray(ReadFuelEventV1);

            return new RfdReportUnit
            {
                AverageSpeedKmh = averageSpeedKmh,
                AverageFuelConsumptionLPer100Km = averageFuelConsumptionLPer100Km,
                BeginVolume = beginVolume,
                EndVolume = endVolume,
                FillingsDownVolume = fillingsDownVolume,
                FillingsUpVolume = fillingsUpVolume,
                FuelConsumptionEstimateL = fuelConsumptionEstimateL,
                TotalActiveWorkMovementFuelConsumptionL = totalActiveWorkMovementFuelConsumptionL,
                TotalActiveWorkParkingFuelConsumptionL = totalActiveWorkParkingFuelConsumptionL,
                TotalMovementFuelConsumptionL = totalMovementFuelConsumptionL,
                TotalBreakFuelConsumptionL = totalBreakFuelConsumptionL,
                TotalIdleParkingFuelConsumptionL = totalIdleParkingFuelConsumptionL,
                CorrectionsTotalVolumeL = correctionsTotalVolumeL,
                TotalParkingFuelConsumptionL = totalParkingFuelConsumptionL,
                TotalTralMovementFuelConsumptionL = totalTralMovementFuelConsumptionL,
                FuelLevelCharts = fuelLevelCharts,
                FuelSpent = fuelSpent,
                MaxVolume = maxVolume,
                MinVolume = minVolume,
                FuelingsCount = fuelingsCount,
                DefuelingsCount = defuelingsCount,
                TotalMileageKm = totalMileageKm,
                UnitId = unitId,
                UnitTitle = unitTitle,
                FuelEvents = fuelEvents
            };
        }

        /// <summary>
        /// Reads a formatted fuel event for display. Most members are strings, and the timestamp
        /// and volume are also carried as typed DateTime and double values next to their string
        /// forms. Latitude and longitude are optional strings, read through ReadNullableClass
        /// around ReadString, so either can come back null.
        /// </summary>
        private static RfdReportFuelEvent ReadFuelEventV1(DeserializationStream stream)
        {
            string address = stream.ReadString();
            string after = stream.ReadString();
            string before = stream.ReadString();
            string dateTime = stream.ReadString();
            // The typed timestamp directly follows its display string, so the two are consecutive
            // in the stream.
            DateTime dateTimeValue = stream.ReadDateTime();
            string eventName = stream.ReadString();
            string eventType = stream.ReadString();
            string latitudeValue = stream.ReadNullableClass(stream.ReadString);
            string longitudeValue = stream.ReadNullableClass(stream.ReadString);
            string volume = stream.ReadString();
            // The typed volume is the last field of the event, after its display string.
            double volumeValue = stream.ReadDouble();

            return new RfdReportFuelEvent
            {
                Address = address,
                After = after,
                Before = before,
                DateTime = dateTime,
                DateTimeValue = dateTimeValue,
                EventName = eventName,
                EventType = eventType,
                LatitudeValue = latitudeValue,
                LongitudeValue = longitudeValue,
                Volume = volume,
                VolumeValue = volumeValue
            };
        }

        /// <summary>
        /// Version 1 body of a sensor selection: an Int32 cast to SensorType without a range check,
        /// then an Int32 sensor number. It is reached only through ReadSelectedConsumptionSensor,
        /// after its version check.
        /// </summary>
        private static RfdSelectedConsumptionSensor ReadSelectedConsumptionSensorV1(DeserializationStream stream)
        {
            SensorType type = (SensorType) stream.ReadInt32();
            int sensorNumber = stream.ReadInt32();

            return new RfdSelectedConsumptionSensor{SensorNumber = sensorNumber, Type = type};
        }

        /// <summary>
        /// Settings layout 2 adds a stored ShowCorrectionVolume flag after NeedShowCharts.
        /// ShowDetailedConsumption is still not stored and is forced to true, as in layout 1.
        /// </summary>
        private static RfdReportSettings ReadSettingsV2(DeserializationStream stream)
        {
            bool needShowCharts = stream.ReadBoolean();
            bool showCorrectionVolume = stream.ReadBoolean();

            return new RfdReportSettings
            {
                NeedShowCharts = needShowCharts,
                ShowDetailedConsumption = true,
                ShowCorrectionVolume = showCorrectionVolume
            };
        }

        /// <summary>
        /// Report layout 2 keeps layout 1's outer shape. The change lies in the data source, which
        /// gains a stored correction-volume flag.
        /// </summary>
        private RfdReport ReadReportV2(DeserializationStream stream)
        {
            // The data source again precedes the raw units, and both are nullable.
            RfdReportDataSource dataSource = stream.ReadNullableClass(ReadReportDataSourceV2);
            RfdUnit[] units = stream.ReadNullableArray(ReadUnitV2);

            return new RfdReport
            {
                DataSource = dataSource,
                Units = units
            };
        }

        /// <summary>
        /// Raw unit layout 2 is the same as layout 1: an Int32 id, then the nullable event array,
        /// read in initializer order.
        /// </summary>
        private static RfdUnit ReadUnitV2(DeserializationStream stream)
        {
            return new RfdUnit
            {
                UnitId = stream.ReadInt32(),
                FuelEvents = stream.ReadNullableArray(ReadEventV2),
            };
        }

        /// <summary>
        /// Raw event layout 2 repeats layout 1 exactly. The type is read as a byte and cast, so the
        /// numbering of RfdStatisticsFuelEventType has to stay the same, or stored events would
        /// come back as a different type.
        /// </summary>
        private static RfdFuelEvent ReadEventV2(DeserializationStream stream)
        {
            string eventName = stream.ReadString();
            RfdStatisticsFuelEventType eventType = (RfdStatisticsFuelEventType) stream.ReadByte();
            Location? location = stream.ReadNullable(stream.ReadLocation);
            DateTime timestamp = stream.ReadDateTime();
            double volumeL = stream.ReadDouble();
            string address = stream.ReadString();

            return new RfdFuelEvent
            {
                EventName = eventName,
                EventType = eventType,
                Location = location,
                Timestamp = timestamp,
                VolumeL = volumeL,
                Address = address
            };
        }

        /// <summary>
        /// Data source layout 2 has the same order as layout 1 plus a ShowCorrectionVolume boolean
        /// right after NeedShowCharts. Unlike ReadSettingsV2, nothing here assigns
        /// ShowDetailedConsumption.
        /// </summary>
        private RfdReportDataSource ReadReportDataSourceV2(DeserializationStream stream)
        {
            ScoutReportHeader header = ReadReportHeaderV2(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV2(stream);
            RfdReportUnit[] unitsReports = stream.ReadArray(ReadUnitReportV2);
            bool needShowCharts = stream.ReadBoolean();
            // Reading this flag is the only wire difference from ReadReportDataSourceV1.
            bool showCorrectionVolume = stream.ReadBoolean();

            return new RfdReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitsReports = unitsReports,
                NeedShowCharts = needShowCharts,
                ShowCorrectionVolume = showCorrectionVolume
            };
        }

        /// <summary>
        /// Makes the same call as the layout 1 header helper, through the shared
        /// _reportHeaderReader field.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Makes the same column decoding call as layout 1, through the shared _reportColumnsReader
        /// field.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Per-unit report layout 2 keeps layout 1's field order and all-string values. The
        /// correction volume total stays one of the strings in the middle of the consumption block.
        /// </summary>
        private static RfdReportUnit ReadUnitReportV2(DeserializationStream stream)
        {
            string averageSpeedKmh = stream.ReadString();
            string averageFuelConsumptionLPer100Km = stream.ReadString();
            string beginVolume = stream.ReadString();
            string endVolume = stream.ReadString();
            string fillingsDownVolume = stream.ReadString();
            string fillingsUpVolume = stream.ReadString();
            string fuelConsumptionEstimateL = stream.ReadString();
            string totalActiveWorkMovementFuelConsumptionL = stream.ReadString();
            string totalActiveWorkParkingFuelConsumptionL = stream.ReadString();
            string totalMovementFuelConsumptionL = stream.ReadString();
            string totalBreakFuelConsumptionL = stream.ReadString();
            string totalIdleParkingFuelConsumptionL = stream.ReadString();
            string correctionsTotalVolumeL = stream.ReadString();
            string totalParkingFuelConsumptionL = stream.ReadString();
            string totalTralMovementFuelConsumptionL = stream.ReadString();
            byte[] fuelLevelCharts = stream.ReadByteArray();
            string fuelSpent = stream.ReadString();
            string maxVolume = stream.ReadString();
            string minVolume = stream.ReadString();

            string operationsTitle = stream.ReadString();
            // Uses the same split as layout 1: only a title with exactly two non-empty parts
            // around '/' yields counts. For example, "12/0" gives "12" and "0", while "/" alone
            // leaves both at "?".
            string[] operations = operationsTitle.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
            string fuelingsCount = "?";
            string defuelingsCount = "?";
            if (operations.Length == 2)
            {
                fuelingsCount = operations[0].Trim();
                defuelingsCount = operations[1].Trim();
            }

            string totalMileageKm = stream.ReadString();
            int unitId = stream.ReadInt32();
            string unitTitle = stream.ReadString();
            // As in layout 1, the formatted events close the unit record, after the unit id and
            // title.
            RfdReportFuelEvent[] fuelEvents = stream.ReadArray(ReadFuelEventV2);

            return new RfdReportUnit
            {
                AverageSpeedKmh = averageSpeedKmh,
                AverageFuelConsumptionLPer100Km = averageFuelConsumptionLPer100Km,
                BeginVolume = beginVolume,
                EndVolume = endVolume,
                FillingsDownVolume = fillingsDownVolume,
                FillingsUpVolume = fillingsUpVolume,
                FuelConsumptionEstimateL = fuelConsumptionEstimateL,
                TotalActiveWorkMovementFuelConsumptionL = totalActiveWorkMovementFuelConsumptionL,
                TotalActiveWorkParkingFuelConsumptionL = totalActiveWorkParkingFuelConsumptionL,
                TotalMovementFuelConsumptionL = totalMovementFuelConsumptionL,
                TotalBreakFuelConsumptionL = totalBreakFuelConsumptionL,
                TotalIdleParkingFuelConsumptionL = totalIdleParkingFuelConsumptionL,
                CorrectionsTotalVolumeL = correctionsTotalVolumeL,
                TotalParkingFuelConsumptionL = totalParkingFuelConsumptionL,
                TotalTralMovementFuelConsumptionL = totalTralMovementFuelConsumptionL,
                FuelLevelCharts = fuelLevelCharts,
                FuelSpent = fuelSpent,
                MaxVolume = maxVolume,
                MinVolume = minVolume,
                FuelingsCount = fuelingsCount,
                DefuelingsCount = defuelingsCount,
                TotalMileageKm = totalMileageKm,
                UnitId = unitId,
                UnitTitle = unitTitle,
                FuelEvents = fuelEvents
            };
        }

        /// <summary>
        /// Formatted event layout 2 matches layout 1 field for field, including the two nullable
        /// coordinate strings and the typed timestamp and volume.
        /// </summary>
        private static RfdReportFuelEvent ReadFuelEventV2(DeserializationStream stream)
        {
            string address = stream.ReadString();
            string after = stream.ReadString();
            string before = stream.ReadString();
            string dateTime = stream.ReadString();
            DateTime dateTimeValue = stream.ReadDateTime();
            string eventName = stream.ReadString();
            string eventType = stream.ReadString();
            string latitudeValue = stream.ReadNullableClass(stream.ReadString);
            string longitudeValue = stream.ReadNullableClass(stream.ReadString);
            string volume = stream.ReadString();
            double volumeValue = stream.ReadDouble();

            return new RfdReportFuelEvent
            {
                Address = address,
                After = after,
                Before = before,
                DateTime = dateTime,
                DateTimeValue = dateTimeValue,
                EventName = eventName,
                EventType = eventType,
                LatitudeValue = latitudeValue,
                LongitudeValue = longitudeValue,
                Volume = volume,
                VolumeValue = volumeValue
            };
        }

        /// <summary>
        /// Settings layout 3 is the first to store ShowDetailedConsumption, read between the charts
        /// flag and the correction-volume flag. From this layout on, no settings field is fixed to
        /// a constant.
        /// </summary>
        private static RfdReportSettings ReadSettingsV3(DeserializationStream stream)
        {
            bool needShowCharts = stream.ReadBoolean();
            bool showDetailedConsumption = stream.ReadBoolean();
            bool showCorrectionVolume = stream.ReadBoolean();

            return new RfdReportSettings
            {
                NeedShowCharts = needShowCharts,
                ShowDetailedConsumption = showDetailedConsumption,
                ShowCorrectionVolume = showCorrectionVolume
            };
        }

        /// <summary>
        /// Report layout 3 keeps the order of data source, then raw units. The wire format changes
        /// inside the per-unit report.
        /// </summary>
        private RfdReport ReadReportV3(DeserializationStream stream)
        {
            RfdReportDataSource dataSource = stream.ReadNullableClass(ReadReportDataSourceV3);
            // The raw units array has the same shape in every layout, but each version calls its
            // own helper.
            RfdUnit[] units = stream.ReadNullableArray(ReadUnitV3);

            return new RfdReport
            {
                DataSource = dataSource,
                Units = units
            };
        }

        /// <summary>
        /// Raw unit layout 3 is unchanged from the earlier layouts.
        /// </summary>
        private static RfdUnit ReadUnitV3(DeserializationStream stream)
        {
            return new RfdUnit
            {
                UnitId = stream.ReadInt32(),
                FuelEvents = stream.ReadNullableArray(ReadEventV3),
            };
        }

        /// <summary>
        /// Raw event layout 3 reads name, type byte, optional location, timestamp, litres and
        /// address. Every raw event layout in this reader uses this same order.
        /// </summary>
        private static RfdFuelEvent ReadEventV3(DeserializationStream stream)
        {
            string eventName = stream.ReadString();
            RfdStatisticsFuelEventType eventType = (RfdStatisticsFuelEventType) stream.ReadByte();
            Location? location = stream.ReadNullable(stream.ReadLocation);
            DateTime timestamp = stream.ReadDateTime();
            double volumeL = stream.ReadDouble();
            string address = stream.ReadString();

            return new RfdFuelEvent
            {
                EventName = eventName,
                EventType = eventType,
                Location = location,
                Timestamp = timestamp,
                VolumeL = volumeL,
                Address = address
            };
        }

        /// <summary>
        /// Data source layout 3 stores three flags after the unit reports: charts, detailed
        /// consumption, then correction volume, the same order ReadSettingsV3 uses.
        /// </summary>
        private RfdReportDataSource ReadReportDataSourceV3(DeserializationStream stream)
        {
            ScoutReportHeader header = ReadReportHeaderV3(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV3(stream);
            RfdReportUnit[] unitsReports = stream.ReadArray(ReadUnitReportV3);
            bool needShowCharts = stream.ReadBoolean();
            bool showDetailedConsumption = stream.ReadBoolean();
            // For the first time the data source's ShowDetailedConsumption comes from the stream
            // rather than being left unassigned.
            bool showCorrectionVolume = stream.ReadBoolean();

            return new RfdReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitsReports = unitsReports,
                NeedShowCharts = needShowCharts,
                ShowDetailedConsumption = showDetailedConsumption,
                ShowCorrectionVolume = showCorrectionVolume
            };
        }

        /// <summary>
        /// Header decoding is unchanged for this version.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Column decoding is unchanged for this version.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Per-unit report layout 3 reorders the record. The unit id, title, event array and chart
        /// bytes come first, followed by the summary strings. The fuelings and defuelings counts
        /// are now two separate strings, so the '/' split of layouts 1 and 2 does not apply. After
        /// the consumption totals, the layout appends per-period estimates and per-hour rates;
        /// these members stay unset when layouts 1 and 2 are read.
        /// </summary>
        private static RfdReportUnit ReadUnitReportV3(DeserializationStream stream)
        {
            int unitId = stream.ReadInt32();
            string unitTitle = stream.ReadString();
            // Events now follow directly after the title instead of closing the record.
            RfdReportFuelEvent[] fuelEvents = stream.ReadArray(ReadFuelEventV3);
            byte[] fuelLevelCharts = stream.ReadByteArray();
            string averageSpeedKmh = stream.ReadString();
            string averageFuelConsumptionLPer100Km = stream.ReadString();
            string beginVolume = stream.ReadString();
            string endVolume = stream.ReadString();
            // The counts are kept as read, with no "?" placeholder, so whatever string the writer
            // stored, even an empty one, ends up on the unit.
            string fuelingsCount = stream.ReadString();
            string defuelingsCount = stream.ReadString();
            string fillingsDownVolume = stream.ReadString();
            string fillingsUpVolume = stream.ReadString();
            string fuelSpent = stream.ReadString();
            string maxVolume = stream.ReadString();
            string minVolume = stream.ReadString();
            string totalMileageKm = stream.ReadString();
            string fuelConsumptionEstimateL = stream.ReadString();
            string totalActiveWorkMovementFuelConsumptionL = stream.ReadString();
            string totalActiveWorkParkingFuelConsumptionL = stream.ReadString();
            string totalMovementFuelConsumptionL = stream.ReadString();
            string totalBreakFuelConsumptionL = stream.ReadString();
            string totalIdleParkingFuelConsumptionL = stream.ReadString();
            string correctionsTotalVolumeL = stream.ReadString();
            string totalParkingFuelConsumptionL = stream.ReadString();
            string totalTralMovementFuelConsumptionL = stream.ReadString();
            // This starts the block added in layout 3: per-period consumption estimates in litres,
            // and from fuelActiveWorkConsumptionRateLPerHour on, per-hour rates. The rate block is
            // not in the same order as the estimate block, so estimates and rates must be paired
            // by name, not by position.
            string fuelActiveWorkConsumptionEstimateL = stream.ReadString();
            string fuelAdditionalConsumerConsumptionEstimateL = stream.ReadString();
            string fuelBreakConsumptionEstimateL = stream.ReadString();
            string fuelIdleConsumptionEstimateL = stream.ReadString();
            string fuelLoadedMovementConsumptionEstimateL = stream.ReadString();
            string fuelMovementConsumptionEstimateL = stream.ReadString();
            string fuelParkingConsumptionEstimateL = stream.ReadString();
            string fuelTralConsumptionEstimateL = stream.ReadString();
            // The corrections estimate closes the litres block. The next string is the first
            // per-hour rate.
            string correctionsEstimateVolumeL = stream.ReadString();
            string fuelActiveWorkConsumptionRateLPerHour = stream.ReadString();
            string fuelEngineHourConsumptionEstimateLPerH = stream.ReadString();
            string fuelLoadedMovementConsumptionRateLPerHour = stream.ReadString();
            string fuelMovementConsumptionRateLPerHour = stream.ReadString();
            string fuelIdleConsumptionRateLPerHour = stream.ReadString();
            string fuelParkingConsumptionRateLPerHour = stream.ReadString();
            string fuelTralConsumptionEstimateRateLPerHour = stream.ReadString();
            string correctionsVolumeRateLPerHour = stream.ReadString();
            // The break rate is the last field of a layout 3 unit record. The next read belongs to
            // the following unit or to the data source flags.
            string fuelBreakConsumptionRateLPerHour = stream.ReadString();

            return new RfdReportUnit
            {
                AverageSpeedKmh = averageSpeedKmh,
                AverageFuelConsumptionLPer100Km = averageFuelConsumptionLPer100Km,
                BeginVolume = beginVolume,
                EndVolume = endVolume,
                FillingsDownVolume = fillingsDownVolume,
                FillingsUpVolume = fillingsUpVolume,
                FuelConsumptionEstimateL = fuelConsumptionEstimateL,
                TotalActiveWorkMovementFuelConsumptionL = totalActiveWorkMovementFuelConsumptionL,
                TotalActiveWorkParkingFuelConsumptionL = totalActiveWorkParkingFuelConsumptionL,
                TotalMovementFuelConsumptionL = totalMovementFuelConsumptionL,
                TotalBreakFuelConsumptionL = totalBreakFuelConsumptionL,
                TotalIdleParkingFuelConsumptionL = totalIdleParkingFuelConsumptionL,
                CorrectionsTotalVolumeL = correctionsTotalVolumeL,
                TotalParkingFuelConsumptionL = totalParkingFuelConsumptionL,
                TotalTralMovementFuelConsumptionL = totalTralMovementFuelConsumptionL,
                FuelLevelCharts = fuelLevelCharts,
                FuelSpent = fuelSpent,
                MaxVolume = maxVolume,
                MinVolume = minVolume,
                FuelingsCount = fuelingsCount,
                DefuelingsCount = defuelingsCount,
                TotalMileageKm = totalMileageKm,
                UnitId = unitId,
                UnitTitle = unitTitle,
                FuelEvents = fuelEvents,
                FuelIdleConsumptionRateLPerHour = fuelIdleConsumptionRateLPerHour,
                FuelParkingConsumptionRateLPerHour = fuelParkingConsumptionRateLPerHour,
                FuelTralConsumptionEstimateRateLPerHour = fuelTralConsumptionEstimateRateLPerHour,
                FuelActiveWorkConsumptionEstimateL = fuelActiveWorkConsumptionEstimateL,
                FuelActiveWorkConsumptionRateLPerHour = fuelActiveWorkConsumptionRateLPerHour,
                FuelAdditionalConsumerConsumptionEstimateL = fuelAdditionalConsumerConsumptionEstimateL,
                FuelBreakConsumptionEstimateL = fuelBreakConsumptionEstimateL,
                FuelEngineHourConsumptionEstimateLPerH = fuelEngineHourConsumptionEstimateLPerH,
                FuelIdleConsumptionEstimateL = fuelIdleConsumptionEstimateL,
                FuelLoadedMovementConsumptionEstimateL = fuelLoadedMovementConsumptionEstimateL,
                FuelLoadedMovementConsumptionRateLPerHour = fuelLoadedMovementConsumptionRateLPerHour,
                FuelMovementConsumptionEstimateL = fuelMovementConsumptionEstimateL,
                FuelMovementConsumptionRateLPerHour = fuelMovementConsumptionRateLPerHour,
                FuelParkingConsumptionEstimateL = fuelParkingConsumptionEstimateL,
                FuelTralConsumptionEstimateL = fuelTralConsumptionEstimateL,
                CorrectionsEstimateVolumeL = correctionsEstimateVolumeL,
                CorrectionsVolumeRateLPerHour = correctionsVolumeRateLPerHour,
                FuelBreakConsumptionRateLPerHour = fuelBreakConsumptionRateLPerHour
            };
        }

        /// <summary>
        /// Formatted event layout 3 is unchanged from layouts 1 and 2.
        /// </summary>
        private static RfdReportFuelEvent ReadFuelEventV3(DeserializationStream stream)
        {
            string address = stream.ReadString();
            string after = stream.ReadString();
            string before = stream.ReadString();
            string dateTime = stream.ReadString();
            DateTime dateTimeValue = stream.ReadDateTime();
            string eventName = stream.ReadString();
            string eventType = stream.ReadString();
            string latitudeValue = stream.ReadNullableClass(stream.ReadString);
            string longitudeValue = stream.ReadNullableClass(stream.ReadString);
            string volume = stream.ReadString();
            double volumeValue = stream.ReadDouble();

            return new RfdReportFuelEvent
            {
                Address = address,
                After = after,
                Before = before,
                DateTime = dateTime,
                DateTimeValue = dateTimeValue,
                EventName = eventName,
                EventType = eventType,
                LatitudeValue = latitudeValue,
                LongitudeValue = longitudeValue,
                Volume = volume,
                VolumeValue = volumeValue
            };
        }

        /// <summary>
        /// Settings layout 4 stores the same three flags in the same order as layout 3. The version
        /// number changes, but the settings bytes that follow it do not.
        /// </summary>
        private static RfdReportSettings ReadSettingsV4(DeserializationStream stream)
        {
            bool needShowCharts = stream.ReadBoolean();
            bool showDetailedConsumption = stream.ReadBoolean();
            bool showCorrectionVolume = stream.ReadBoolean();

            return new RfdReportSettings
            {
                NeedShowCharts = needShowCharts,
                ShowDetailedConsumption = showDetailedConsumption,
                ShowCorrectionVolume = showCorrectionVolume
            };
        }

        /// <summary>
        /// Report layout 4 has the same outer shape as the earlier layouts.
        /// </summary>
        private RfdReport ReadReportV4(DeserializationStream stream)
        {
            RfdReportDataSource dataSource = stream.ReadNullableClass(ReadReportDataSourceV4);
            RfdUnit[] units = stream.ReadNullableArray(ReadUnitV4);

            return new RfdReport
            {
                DataSource = dataSource,
                Units = units
            };
        }

        /// <summary>
        /// Raw unit layout 4 keeps the id-then-events order.
        /// </summary>
        private static RfdUnit ReadUnitV4(DeserializationStream stream)
        {
            return new RfdUnit
            {
                UnitId = stream.ReadInt32(),
                FuelEvents = stream.ReadNullableArray(ReadEventV4),
            };
        }

        /// <summary>
        /// Location is read through ReadNullable with stream.ReadLocation, giving a Location? that
        /// is null when none was stored. The formatted events, by contrast, carry coordinates as
        /// strings.
        /// </summary>
        private static RfdFuelEvent ReadEventV4(DeserializationStream stream)
        {
            string eventName = stream.ReadString();
            RfdStatisticsFuelEventType eventType = (RfdStatisticsFuelEventType) stream.ReadByte();
            Location? location = stream.ReadNullable(stream.ReadLocation);
            DateTime timestamp = stream.ReadDateTime();
            double volumeL = stream.ReadDouble();
            string address = stream.ReadString();

            return new RfdFuelEvent
            {
                EventName = eventName,
                EventType = eventType,
                Location = location,
                Timestamp = timestamp,
                VolumeL = volumeL,
                Address = address
            };
        }

        /// <summary>
        /// Data source layout 4 uses layout 3's flag order. Version 4 differs inside its unit
        /// reports.
        /// </summary>
        private RfdReportDataSource ReadReportDataSourceV4(DeserializationStream stream)
        {
            ScoutReportHeader header = ReadReportHeaderV4(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV4(stream);
            RfdReportUnit[] unitsReports = stream.ReadArray(ReadUnitReportV4);
            bool needShowCharts = stream.ReadBoolean();
            bool showDetailedConsumption = stream.ReadBoolean();
            bool showCorrectionVolume = stream.ReadBoolean();

            return new RfdReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitsReports = unitsReports,
                NeedShowCharts = needShowCharts,
                ShowDetailedConsumption = showDetailedConsumption,
                ShowCorrectionVolume = showCorrectionVolume
            };
        }

        private ScoutReportHeader ReadReportHeaderV4(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        private ReportColumnCollection ReadReportColumnsV4(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Per-unit report layout 4 extends layout 3 with a fuel sensor title right after the unit
        /// title and three nullable visibility marks right after the chart bytes. Everything from
        /// averageSpeedKmh down keeps layout 3's order exactly.
        /// </summary>
        private static RfdReportUnit ReadUnitReportV4(DeserializationStream stream)
        {
            int unitId = stream.ReadInt32();
            string unitTitle = stream.ReadString();
            // FuelSensorTitle is assigned only when reading layouts 4 and 5. Older records leave
            // it unset.
            string fuelSensorTitle = stream.ReadString();
            RfdReportFuelEvent[] fuelEvents = stream.ReadArray(ReadFuelEventV4);
            byte[] fuelLevelCharts = stream.ReadByteArray();
            // Each mark is read through ReadNullableClass, so a unit can carry any combination of
            // the three marks, and an absent mark stays null on the unit.
            RfdReportUnitConsumptionVisibilityMark consumptionVisibilityMark = stream.ReadNullableClass(ReadConsumptionVisibilityMarkV4);
            RfdReportUnitSummaryVisibilityMark summaryVisibilityMark = stream.ReadNullableClass(ReadSummaryVisibilityMarkV4);
            RfdReportUnitShortSummaryVisibilityMark shortSummaryVisibilityMark = stream.ReadNullableClass(ReadShortSummaryVisibilityMarkV4);
            string averageSpeedKmh = stream.ReadString();
            string averageFuelConsumptionLPer100Km = stream.ReadString();
            string beginVolume = stream.ReadString();
            string endVolume = stream.ReadString();
            string fuelingsCount = stream.ReadString();
            string defuelingsCount = stream.ReadString();
            string fillingsDownVolume = stream.ReadString();
            string fillingsUpVolume = stream.ReadString();
            string fuelSpent = stream.ReadString();
            string maxVolume = stream.ReadString();
            string minVolume = stream.ReadString();
            string totalMileageKm = stream.ReadString();
            // The consumption estimate total begins the shared totals block, which is unchanged
            // from layout 3.
            string fuelConsumptionEstimateL = stream.ReadString();
            string totalActiveWorkMovementFuelConsumptionL = stream.ReadString();
            string totalActiveWorkParkingFuelConsumptionL = stream.ReadString();
            string totalMovementFuelConsumptionL = stream.ReadString();
            string totalBreakFuelConsumptionL = stream.ReadString();
            string totalIdleParkingFuelConsumptionL = stream.ReadString();
            string correctionsTotalVolumeL = stream.ReadString();
            string totalParkingFuelConsumptionL = stream.ReadString();
            string totalTralMovementFuelConsumptionL = stream.ReadString();
            string fuelActiveWorkConsumptionEstimateL = stream.ReadString();
            string fuelAdditionalConsumerConsumptionEstimateL = stream.ReadString();
            string fuelBreakConsumptionEstimateL = stream.ReadString();
            string fuelIdleConsumptionEstimateL = stream.ReadString();
            string fuelLoadedMovementConsumptionEstimateL = stream.ReadString();
            string fuelMovementConsumptionEstimateL = stream.ReadString();
            string fuelParkingConsumptionEstimateL = stream.ReadString();
            string fuelTralConsumptionEstimateL = stream.ReadString();
            string correctionsEstimateVolumeL = stream.ReadString();
            string fuelActiveWorkConsumptionRateLPerHour = stream.ReadString();
            string fuelEngineHourConsumptionEstimateLPerH = stream.ReadString();
            string fuelLoadedMovementConsumptionRateLPerHour = stream.ReadString();
            string fuelMovementConsumptionRateLPerHour = stream.ReadString();
            string fuelIdleConsumptionRateLPerHour = stream.ReadString();
            string fuelParkingConsumptionRateLPerHour = stream.ReadString();
            string fuelTralConsumptionEstimateRateLPerHour = stream.ReadString();
            string correctionsVolumeRateLPerHour = stream.ReadString();
            string fuelBreakConsumptionRateLPerHour = stream.ReadString();

            return new RfdReportUnit
            {
                AverageSpeedKmh = averageSpeedKmh,
                AverageFuelConsumptionLPer100Km = averageFuelConsumptionLPer100Km,
                BeginVolume = beginVolume,
                EndVolume = endVolume,
                FillingsDownVolume = fillingsDownVolume,
                FillingsUpVolume = fillingsUpVolume,
                FuelConsumptionEstimateL = fuelConsumptionEstimateL,
                TotalActiveWorkMovementFuelConsumptionL = totalActiveWorkMovementFuelConsumptionL,
                TotalActiveWorkParkingFuelConsumptionL = totalActiveWorkParkingFuelConsumptionL,
                TotalMovementFuelConsumptionL = totalMovementFuelConsumptionL,
                TotalBreakFuelConsumptionL = totalBreakFuelConsumptionL,
                TotalIdleParkingFuelConsumptionL = totalIdleParkingFuelConsumptionL,
                CorrectionsTotalVolumeL = correctionsTotalVolumeL,
                TotalParkingFuelConsumptionL = totalParkingFuelConsumptionL,
                TotalTralMovementFuelConsumptionL = totalTralMovementFuelConsumptionL,
                FuelLevelCharts = fuelLevelCharts,
                FuelSpent = fuelSpent,
                MaxVolume = maxVolume,
                MinVolume = minVolume,
                FuelingsCount = fuelingsCount,
                DefuelingsCount = defuelingsCount,
                TotalMileageKm = totalMileageKm,
                UnitId = unitId,
                UnitTitle = unitTitle,
                FuelSensorTitle = fuelSensorTitle,
                FuelEvents = fuelEvents,
                FuelIdleConsumptionRateLPerHour = fuelIdleConsumptionRateLPerHour,
                FuelParkingConsumptionRateLPerHour = fuelParkingConsumptionRateLPerHour,
                FuelTralConsumptionEstimateRateLPerHour = fuelTralConsumptionEstimateRateLPerHour,
                FuelActiveWorkConsumptionEstimateL = fuelActiveWorkConsumptionEstimateL,
                FuelActiveWorkConsumptionRateLPerHour = fuelActiveWorkConsumptionRateLPerHour,
                FuelAdditionalConsumerConsumptionEstimateL = fuelAdditionalConsumerConsumptionEstimateL,
                FuelBreakConsumptionEstimateL = fuelBreakConsumptionEstimateL,
                FuelEngineHourConsumptionEstimateLPerH = fuelEngineHourConsumptionEstimateLPerH,
                FuelIdleConsumptionEstimateL = fuelIdleConsumptionEstimateL,
                FuelLoadedMovementConsumptionEstimateL = fuelLoadedMovementConsumptionEstimateL,
                FuelLoadedMovementConsumptionRateLPerHour = fuelLoadedMovementConsumptionRateLPerHour,
                FuelMovementConsumptionEstimateL = fuelMovementConsumptionEstimateL,
                FuelMovementConsumptionRateLPerHour = fuelMovementConsumptionRateLPerHour,
                FuelParkingConsumptionEstimateL = fuelParkingConsumptionEstimateL,
                FuelTralConsumptionEstimateL = fuelTralConsumptionEstimateL,
                CorrectionsEstimateVolumeL = correctionsEstimateVolumeL,
                CorrectionsVolumeRateLPerHour = correctionsVolumeRateLPerHour,
                FuelBreakConsumptionRateLPerHour = fuelBreakConsumptionRateLPerHour,
                ConsumptionVisibilityMark = consumptionVisibilityMark,
                SummaryVisibilityMark = summaryVisibilityMark,
                ShortSummaryVisibilityMark = shortSummaryVisibilityMark
            };
        }

        /// <summary>
        /// Formatted event layout 4 is unchanged from the earlier layouts.
        /// </summary>
        private static RfdReportFuelEvent ReadFuelEventV4(DeserializationStream stream)
        {
            string address = stream.ReadString();
            string after = stream.ReadString();
            string before = stream.ReadString();
            string dateTime = stream.ReadString();
            DateTime dateTimeValue = stream.ReadDateTime();
            string eventName = stream.ReadString();
            string eventType = stream.ReadString();
            string latitudeValue = stream.ReadNullableClass(stream.ReadString);
            string longitudeValue = stream.ReadNullableClass(stream.ReadString);
            string volume = stream.ReadString();
            double volumeValue = stream.ReadDouble();

            return new RfdReportFuelEvent
            {
                Address = address,
                After = after,
                Before = before,
                DateTime = dateTime,
                DateTimeValue = dateTimeValue,
                EventName = eventName,
                EventType = eventType,
                LatitudeValue = latitudeValue,
                LongitudeValue = longitudeValue,
                Volume = volume,
                VolumeValue = volumeValue
            };
        }

        /// <summary>
        /// Builds a consumption mark that holds no data. The method itself reads nothing from the
        /// stream, so the next read in ReadUnitReportV4 is the summary mark.
        /// </summary>
        private static RfdReportUnitConsumptionVisibilityMark ReadConsumptionVisibilityMarkV4(DeserializationStream stream)
        {
            return new RfdReportUnitConsumptionVisibilityMark();
        }

        /// <summary>
        /// Builds an empty summary mark without reading. The next read in ReadUnitReportV4 is the
        /// short summary mark.
        /// </summary>
        private static RfdReportUnitSummaryVisibilityMark ReadSummaryVisibilityMarkV4(DeserializationStream stream)
        {
            return new RfdReportUnitSummaryVisibilityMark();
        }

        /// <summary>
        /// Builds an empty short summary mark without reading. The next read in ReadUnitReportV4 is
        /// averageSpeedKmh.
        /// </summary>
        private static RfdReportUnitShortSummaryVisibilityMark ReadShortSummaryVisibilityMarkV4(DeserializationStream stream)
        {
            return new RfdReportUnitShortSummaryVisibilityMark();
        }

        /// <summary>
        /// Settings layout 5 adds two flags after the layout 3 trio, for motor periods and for
        /// combined level and consumption graphs. It then reads an optional selected consumption
        /// sensor. Only this layout sets ShowMotorPeriods, CombiningFuelLevelsAndConsumptionGraphs
        /// and SelectedConsumptionSensor.
        /// </summary>
        private static RfdReportSettings ReadSettingsV5(DeserializationStream stream)
        {
            bool needShowCharts = stream.ReadBoolean();
            bool showDetailedConsumption = stream.ReadBoolean();
            bool showCorrectionVolume = stream.ReadBoolean();
            bool showMotorPeriods = stream.ReadBoolean();
            bool combiningFuelLevelsAndConsumptionGraphs = stream.ReadBoolean();
            // The sensor goes through ReadNullableClassWithVersion, which supplies the byte
            // version that ReadSelectedConsumptionSensor checks. The sensor record therefore
            // carries its own version, separate from the settings Int32.
            RfdSelectedConsumptionSensor selectedConsumptionSensor = stream.ReadNullableClassWithVersion(ReadSelectedConsumptionSensor);

            return new RfdReportSettings
            {
                NeedShowCharts = needShowCharts,
                ShowDetailedConsumption = showDetailedConsumption,
                ShowCorrectionVolume = showCorrectionVolume,
                ShowMotorPeriods = showMotorPeriods,
                CombiningFuelLevelsAndConsumptionGraphs = combiningFuelLevelsAndConsumptionGraphs,
                SelectedConsumptionSensor = selectedConsumptionSensor
            };
        }

        /// <summary>
        /// Report layout 5 has the same outer order. What is new in this version sits in the data
        /// source titles.
        /// </summary>
        private RfdReport ReadReportV5(DeserializationStream stream)
        {
            RfdReportDataSource dataSource = stream.ReadNullableClass(ReadReportDataSourceV5);
            RfdUnit[] units = stream.ReadNullableArray(ReadUnitV5);

            return new RfdReport
            {
                DataSource = dataSource,
                Units = units
            };
        }

        /// <summary>
        /// Raw unit layout 5 is identical to the earlier raw unit layouts.
        /// </summary>
        private static RfdUnit ReadUnitV5(DeserializationStream stream)
        {
            return new RfdUnit
            {
                UnitId = stream.ReadInt32(),
                FuelEvents = stream.ReadNullableArray(ReadEventV5),
            };
        }

        /// <summary>
        /// Raw event layout 5 is identical to the earlier raw event layouts, including the
        /// unchecked byte cast of the event type.
        /// </summary>
        private static RfdFuelEvent ReadEventV5(DeserializationStream stream)
        {
            string eventName = stream.ReadString();
            RfdStatisticsFuelEventType eventType = (RfdStatisticsFuelEventType) stream.ReadByte();
            Location? location = stream.ReadNullable(stream.ReadLocation);
            DateTime timestamp = stream.ReadDateTime();
            double volumeL = stream.ReadDouble();
            string address = stream.ReadString();

            return new RfdFuelEvent
            {
                EventName = eventName,
                EventType = eventType,
                Location = location,
                Timestamp = timestamp,
                VolumeL = volumeL,
                Address = address
            };
        }

        /// <summary>
        /// Data source layout 5 appends a titles block after the three flags. The titles are read
        /// directly, with no null wrapper and no version of their own, so the block is always
        /// present in layout 5 data, and Titles is assigned only for this version.
        /// </summary>
        private RfdReportDataSource ReadReportDataSourceV5(DeserializationStream stream)
        {
            ScoutReportHeader header = ReadReportHeaderV5(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV5(stream);
            RfdReportUnit[] unitsReports = stream.ReadArray(ReadUnitReportV5);
            bool needShowCharts = stream.ReadBoolean();
            bool showDetailedConsumption = stream.ReadBoolean();
            bool showCorrectionVolume = stream.ReadBoolean();
            // The titles are the last part of the data source. The raw units array of the report
            // follows right after them.
            RfdReportTitles titles = ReadReportTitles5(stream);

            return new RfdReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitsReports = unitsReports,
                NeedShowCharts = needShowCharts,
                ShowDetailedConsumption = showDetailedConsumption,
                ShowCorrectionVolume = showCorrectionVolume,
                Titles = titles
            };
        }

        /// <summary>
        /// Reads the display labels as 65 consecutive strings in a fixed order: fuel event table
        /// headers and tooltips, unit summary labels, short summary labels, consumption table
        /// headers, then chart, report, period, user and unit labels. Each field is a plain string
        /// with no marker, so inserting or moving a line here shifts every later label onto the
        /// wrong property without raising any error.
        /// </summary>
        private RfdReportTitles ReadReportTitles5(DeserializationStream stream)
        {
            string fuelEventsHeader = stream.ReadString();
            string fuelEventsTimeHeader = stream.ReadString();
            string fuelEventsEventHeader = stream.ReadString();
            string fuelEventsVolumeHeader = stream.ReadString();
            string fuelEventsBeforeHeader = stream.ReadString();
            string fuelEventsAfterHeader = stream.ReadString();
            string fuelEventsAddressHeader = stream.ReadString();
            string fuelEventsTimeDataToolTip = stream.ReadString();
            string fuelEventsEventDataToolTip = stream.ReadString();
            string fuelEventsVolumeDataToolTip = stream.ReadString();
            string fuelEventsBeforeDataToolTip = stream.ReadString();
            string fuelEventsAfterDataToolTip = stream.ReadString();
            string fuelEventsAddressDataToolTip = stream.ReadString();
            // The unit summary labels start here, directly after the seven fuel event headers and
            // six tooltips.
            string unitSummaryHeader = stream.ReadString();
            string unitSummaryTotalConsupmtionLabel = stream.ReadString();
            string unitSummaryMileageLabel = stream.ReadString();
            string unitSummaryBeginVolumeLabel = stream.ReadString();
            string unitSummaryMinVolumeLabel = stream.ReadString();
            string unitSummaryFuelingsCountLabel = stream.ReadString();
            string unitSummaryFuelingsVolumeLabel = stream.ReadString();
            string unitSummaryConsumptionNormLabel = stream.ReadString();
            string unitSummaryAverageSpeedLabel = stream.ReadString();
            string unitSummaryEndVolumeLabel = stream.ReadString();
            string unitSummaryMaxVolumeLabel = stream.ReadString();
            string unitSummaryDefuelingsCountLabel = stream.ReadString();
            string unitSummaryDefuelingsVolumeLabel = stream.ReadString();
            string unitSummaryAverageConsumption100KmLabel = stream.ReadString();
            string unitSummaryAverageConsumptionPerHourEngineWorkLabel = stream.ReadString();
            string unitSummaryAdditionalConsumerConsumptionLabel = stream.ReadString();
            // The short summary labels start here. They are distinct from the unit summary labels,
            // although several share names.
            string shortSummaryDataBandSummaryLabel = stream.ReadString();
            string shortSummaryDataBandTotalConsupmtionLabel = stream.ReadString();
            string shortSummaryDataBandBeginVolumeLabel = stream.ReadString();
            string shortSummaryDataBandMinVolumeLabel = stream.ReadString();
            string shortSummaryDataBandFuelingsCountLabel = stream.ReadString();
            string shortSummaryDataBandFuelingsVolumeLabel = stream.ReadString();
            string shortSummaryDataBandConsumptionNormLabel = stream.ReadString();
            string shortSummaryDataBandEndVolumeLabel = stream.ReadString();
            string shortSummaryDataBandMaxVolumeLabel = stream.ReadString();
            string shortSummaryDataBandDefuelingsCountLabel = stream.ReadString();
            string shortSummaryDataBandDefuelingsVolumeLabel = stream.ReadString();
            // The consumption table labels start here. The row headers are not grouped together
            // but are interleaved with the column headers.
            string consumptionDataBandFuelConsumptionBandLabel = stream.ReadString();
            string consumptionDataBandPeriodTypeColumnHeader = stream.ReadString();
            string consumptionDataBandMovementRowHeader = stream.ReadString();
            string consumptionDataBandLoadedMovementRowHeader = stream.ReadString();
            string consumptionDataBandTralMovementRowHeader = stream.ReadString();
            string consumptionDataBandParkingRowHeader = stream.ReadString();
            string consumptionDataBandIdleRowHeader = stream.ReadString();
            string consumptionDataBandFactualConsumptionColumnHeader = stream.ReadString();
            string consumptionDataBandAverageConsumptionColumnHeader = stream.ReadString();
            string consumptionDataBandNormConsumptionColumnHeader = stream.ReadString();
            string consumptionDataBandActiveWorkRowHeader = stream.ReadString();
            string consumptionDataBandBreakRowHeader = stream.ReadString();
            string consumptionDataBandCorrectionRowHeader = stream.ReadString();
            // The trailing labels cover charts, report identity and the period, user and unit
            // captions. unitLabel is the last string of the block.
            string fuelEventsChartsToolTip = stream.ReadString();
            string unitChartsHeader = stream.ReadString();
            string reportAlias = stream.ReadString();
            string reportAuthor = stream.ReadString();
            string companyUrl = stream.ReadString();
            string technicalSupportLabel = stream.ReadString();
            string sensorLabel = stream.ReadString();
            string periodLabel = stream.ReadString();
            string periodFromLabel = stream.ReadString();
            string periodToLabel = stream.ReadString();
            string userLabel = stream.ReadString();
            string unitLabel = stream.ReadString();

            return new RfdReportTitles
            {
                FuelEventsHeader = fuelEventsHeader,
                FuelEventsTimeHeader = fuelEventsTimeHeader,
                FuelEventsEventHeader = fuelEventsEventHeader,
                FuelEventsVolumeHeader = fuelEventsVolumeHeader,
                FuelEventsBeforeHeader = fuelEventsBeforeHeader,
                FuelEventsAfterHeader = fuelEventsAfterHeader,
                FuelEventsAddressHeader = fuelEventsAddressHeader,
                FuelEventsTimeDataToolTip = fuelEventsTimeDataToolTip,
                FuelEventsEventDataToolTip = fuelEventsEventDataToolTip,
                FuelEventsVolumeDataToolTip = fuelEventsVolumeDataToolTip,
                FuelEventsBeforeDataToolTip = fuelEventsBeforeDataToolTip,
                FuelEventsAfterDataToolTip = fuelEventsAfterDataToolTip,
                FuelEventsAddressDataToolTip = fuelEventsAddressDataToolTip,
                UnitSummaryHeader = unitSummaryHeader,
                UnitSummaryTotalConsupmtionLabel = unitSummaryTotalConsupmtionLabel,
                UnitSummaryMileageLabel = unitSummaryMileageLabel,
                UnitSummaryBeginVolumeLabel = unitSummaryBeginVolumeLabel,
                UnitSummaryMinVolumeLabel = unitSummaryMinVolumeLabel,
                UnitSummaryFuelingsCountLabel = unitSummaryFuelingsCountLabel,
                UnitSummaryFuelingsVolumeLabel = unitSummaryFuelingsVolumeLabel,
                UnitSummaryConsumptionNormLabel = unitSummaryConsumptionNormLabel,
                UnitSummaryAverageSpeedLabel = unitSummaryAverageSpeedLabel,
                UnitSummaryEndVolumeLabel = unitSummaryEndVolumeLabel,
                UnitSummaryMaxVolumeLabel = unitSummaryMaxVolumeLabel,
                UnitSummaryDefuelingsCountLabel = unitSummaryDefuelingsCountLabel,
                UnitSummaryDefuelingsVolumeLabel = unitSummaryDefuelingsVolumeLabel,
                UnitSummaryAverageConsumption100KmLabel = unitSummaryAverageConsumption100KmLabel,
                UnitSummaryAverageConsumptionPerHourEngineWorkLabel = unitSummaryAverageConsumptionPerHourEngineWorkLabel,
                UnitSummaryAdditionalConsumerConsumptionLabel = unitSummaryAdditionalConsumerConsumptionLabel,
                ShortSummaryDataBandSummaryLabel = shortSummaryDataBandSummaryLabel,
                ShortSummaryDataBandTotalConsupmtionLabel = shortSummaryDataBandTotalConsupmtionLabel,
                ShortSummaryDataBandBeginVolumeLabel = shortSummaryDataBandBeginVolumeLabel,
                ShortSummaryDataBandMinVolumeLabel = shortSummaryDataBandMinVolumeLabel,
                ShortSummaryDataBandFuelingsCountLabel = shortSummaryDataBandFuelingsCountLabel,
                ShortSummaryDataBandFuelingsVolumeLabel = shortSummaryDataBandFuelingsVolumeLabel,
                ShortSummaryDataBandConsumptionNormLabel = shortSummaryDataBandConsumptionNormLabel,
                ShortSummaryDataBandEndVolumeLabel = shortSummaryDataBandEndVolumeLabel,
                ShortSummaryDataBandMaxVolumeLabel = shortSummaryDataBandMaxVolumeLabel,
                ShortSummaryDataBandDefuelingsCountLabel = shortSummaryDataBandDefuelingsCountLabel,
                ShortSummaryDataBandDefuelingsVolumeLabel = shortSummaryDataBandDefuelingsVolumeLabel,
                ConsumptionDataBandFuelConsumptionBandLabel = consumptionDataBandFuelConsumptionBandLabel,
                ConsumptionDataBandPeriodTypeColumnHeader = consumptionDataBandPeriodTypeColumnHeader,
                ConsumptionDataBandMovementRowHeader = consumptionDataBandMovementRowHeader,
                ConsumptionDataBandLoadedMovementRowHeader = consumptionDataBandLoadedMovementRowHeader,
                ConsumptionDataBandTralMovementRowHeader = consumptionDataBandTralMovementRowHeader,
                ConsumptionDataBandParkingRowHeader = consumptionDataBandParkingRowHeader,
                ConsumptionDataBandIdleRowHeader = consumptionDataBandIdleRowHeader,
                ConsumptionDataBandFactualConsumptionColumnHeader = consumptionDataBandFactualConsumptionColumnHeader,
                ConsumptionDataBandAverageConsumptionColumnHeader = consumptionDataBandAverageConsumptionColumnHeader,
                ConsumptionDataBandNormConsumptionColumnHeader = consumptionDataBandNormConsumptionColumnHeader,
                ConsumptionDataBandActiveWorkRowHeader = consumptionDataBandActiveWorkRowHeader,
                ConsumptionDataBandBreakRowHeader = consumptionDataBandBreakRowHeader,
                ConsumptionDataBandCorrectionRowHeader = consumptionDataBandCorrectionRowHeader,
                FuelEventsChartsToolTip = fuelEventsChartsToolTip,
                UnitChartsHeader = unitChartsHeader,
                ReportAlias = reportAlias,
                ReportAuthor = reportAuthor,
                CompanyUrl = companyUrl,
                TechnicalSupportLabel = technicalSupportLabel,
                SensorLabel = sensorLabel,
                PeriodLabel = periodLabel,
                PeriodFromLabel = periodFromLabel,
                PeriodToLabel = periodToLabel,
                UserLabel = userLabel,
                UnitLabel = unitLabel
            };
        }

        /// <summary>
        /// Header decoding is the same as in every earlier layout.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV5(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Column decoding is the same as in every earlier layout.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV5(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Per-unit report layout 5 is field for field the same as layout 4: id, title, sensor
        /// title, events, chart bytes, three nullable marks, then the summary strings in layout 3
        /// order. It calls the V5-named helpers for events and marks.
        /// </summary>
        private static RfdReportUnit ReadUnitReportV5(DeserializationStream stream)
        {
            int unitId = stream.ReadInt32();
            string unitTitle = stream.ReadString();
            string fuelSensorTitle = stream.ReadString();
            RfdReportFuelEvent[] fuelEvents = stream.ReadArray(ReadFuelEventV5);
            byte[] fuelLevelCharts = stream.ReadByteArray();
            // The V5 mark helpers, like their V4 counterparts, return empty marks without reading
            // from the stream.
            RfdReportUnitConsumptionVisibilityMark consumptionVisibilityMark = stream.ReadNullableClass(ReadConsumptionVisibilityMarkV5);
            RfdReportUnitSummaryVisibilityMark summaryVisibilityMark = stream.ReadNullableClass(ReadSummaryVisibilityMarkV5);
            RfdReportUnitShortSummaryVisibilityMark shortSummaryVisibilityMark = stream.ReadNullableClass(ReadShortSummaryVisibilityMarkV5);
            string averageSpeedKmh = stream.ReadString();
            string averageFuelConsumptionLPer100Km = stream.ReadString();
            string beginVolume = stream.ReadString();
            string endVolume = stream.ReadString();
            string fuelingsCount = stream.ReadString();
            string defuelingsCount = stream.ReadString();
            string fillingsDownVolume = stream.ReadString();
            string fillingsUpVolume = stream.ReadString();
            string fuelSpent = stream.ReadString();
            string maxVolume = stream.ReadString();
            string minVolume = stream.ReadString();
            string totalMileageKm = stream.ReadString();
            string fuelConsumptionEstimateL = stream.ReadString();
            string totalActiveWorkMovementFuelConsumptionL = stream.ReadString();
            string totalActiveWorkParkingFuelConsumptionL = stream.ReadString();
            string totalMovementFuelConsumptionL = stream.ReadString();
            string totalBreakFuelConsumptionL = stream.ReadString();
            string totalIdleParkingFuelConsumptionL = stream.ReadString();
            string correctionsTotalVolumeL = stream.ReadString();
            string totalParkingFuelConsumptionL = stream.ReadString();
            string totalTralMovementFuelConsumptionL = stream.ReadString();
            string fuelActiveWorkConsumptionEstimateL = stream.ReadString();
            string fuelAdditionalConsumerConsumptionEstimateL = stream.ReadString();
            string fuelBreakConsumptionEstimateL = stream.ReadString();
            string fuelIdleConsumptionEstimateL = stream.ReadString();
            string fuelLoadedMovementConsumptionEstimateL = stream.ReadString();
            string fuelMovementConsumptionEstimateL = stream.ReadString();
            string fuelParkingConsumptionEstimateL = stream.ReadString();
            string fuelTralConsumptionEstimateL = stream.ReadString();
            string correctionsEstimateVolumeL = stream.ReadString();
            string fuelActiveWorkConsumptionRateLPerHour = stream.ReadString();
            string fuelEngineHourConsumptionEstimateLPerH = stream.ReadString();
            string fuelLoadedMovementConsumptionRateLPerHour = stream.ReadString();
            string fuelMovementConsumptionRateLPerHour = stream.ReadString();
            string fuelIdleConsumptionRateLPerHour = stream.ReadString();
            string fuelParkingConsumptionRateLPerHour = stream.ReadString();
            string fuelTralConsumptionEstimateRateLPerHour = stream.ReadString();
            string correctionsVolumeRateLPerHour = stream.ReadString();
            // The break rate again closes the unit record, as in layouts 3 and 4.
            string fuelBreakConsumptionRateLPerHour = stream.ReadString();

            return new RfdReportUnit
            {
                AverageSpeedKmh = averageSpeedKmh,
                AverageFuelConsumptionLPer100Km = averageFuelConsumptionLPer100Km,
                BeginVolume = beginVolume,
                EndVolume = endVolume,
                FillingsDownVolume = fillingsDownVolume,
                FillingsUpVolume = fillingsUpVolume,
                FuelConsumptionEstimateL = fuelConsumptionEstimateL,
                TotalActiveWorkMovementFuelConsumptionL = totalActiveWorkMovementFuelConsumptionL,
                TotalActiveWorkParkingFuelConsumptionL = totalActiveWorkParkingFuelConsumptionL,
                TotalMovementFuelConsumptionL = totalMovementFuelConsumptionL,
                TotalBreakFuelConsumptionL = totalBreakFuelConsumptionL,
                TotalIdleParkingFuelConsumptionL = totalIdleParkingFuelConsumptionL,
                CorrectionsTotalVolumeL = correctionsTotalVolumeL,
                TotalParkingFuelConsumptionL = totalParkingFuelConsumptionL,
                TotalTralMovementFuelConsumptionL = totalTralMovementFuelConsumptionL,
                FuelLevelCharts = fuelLevelCharts,
                FuelSpent = fuelSpent,
                MaxVolume = maxVolume,
                MinVolume = minVolume,
                FuelingsCount = fuelingsCount,
                DefuelingsCount = defuelingsCount,
                TotalMileageKm = totalMileageKm,
                UnitId = unitId,
                UnitTitle = unitTitle,
                FuelSensorTitle = fuelSensorTitle,
                FuelEvents = fuelEvents,
                FuelIdleConsumptionRateLPerHour = fuelIdleConsumptionRateLPerHour,
                FuelParkingConsumptionRateLPerHour = fuelParkingConsumptionRateLPerHour,
                FuelTralConsumptionEstimateRateLPerHour = fuelTralConsumptionEstimateRateLPerHour,
                FuelActiveWorkConsumptionEstimateL = fuelActiveWorkConsumptionEstimateL,
                FuelActiveWorkConsumptionRateLPerHour = fuelActiveWorkConsumptionRateLPerHour,
                FuelAdditionalConsumerConsumptionEstimateL = fuelAdditionalConsumerConsumptionEstimateL,
                FuelBreakConsumptionEstimateL = fuelBreakConsumptionEstimateL,
                FuelEngineHourConsumptionEstimateLPerH = fuelEngineHourConsumptionEstimateLPerH,
                FuelIdleConsumptionEstimateL = fuelIdleConsumptionEstimateL,
                FuelLoadedMovementConsumptionEstimateL = fuelLoadedMovementConsumptionEstimateL,
                FuelLoadedMovementConsumptionRateLPerHour = fuelLoadedMovementConsumptionRateLPerHour,
                FuelMovementConsumptionEstimateL = fuelMovementConsumptionEstimateL,
                FuelMovementConsumptionRateLPerHour = fuelMovementConsumptionRateLPerHour,
                FuelParkingConsumptionEstimateL = fuelParkingConsumptionEstimateL,
                FuelTralConsumptionEstimateL = fuelTralConsumptionEstimateL,
                CorrectionsEstimateVolumeL = correctionsEstimateVolumeL,
                CorrectionsVolumeRateLPerHour = correctionsVolumeRateLPerHour,
                FuelBreakConsumptionRateLPerHour = fuelBreakConsumptionRateLPerHour,
                ConsumptionVisibilityMark = consumptionVisibilityMark,
                SummaryVisibilityMark = summaryVisibilityMark,
                ShortSummaryVisibilityMark = shortSummaryVisibilityMark
            };
        }

        /// <summary>
        /// Formatted event layout 5 is unchanged from the earlier layouts.
        /// </summary>
        private static RfdReportFuelEvent ReadFuelEventV5(DeserializationStream stream)
        {
            string address = stream.ReadString();
            string after = stream.ReadString();
            string before = stream.ReadString();
            string dateTime = stream.ReadString();
            DateTime dateTimeValue = stream.ReadDateTime();
            string eventName = stream.ReadString();
            string eventType = stream.ReadString();
            string latitudeValue = stream.ReadNullableClass(stream.ReadString);
            string longitudeValue = stream.ReadNullableClass(stream.ReadString);
            string volume = stream.ReadString();
            double volumeValue = stream.ReadDouble();

            return new RfdReportFuelEvent
            {
                Address = address,
                After = after,
                Before = before,
                DateTime = dateTime,
                DateTimeValue = dateTimeValue,
                EventName = eventName,
                EventType = eventType,
                LatitudeValue = latitudeValue,
                LongitudeValue = longitudeValue,
                Volume = volume,
                VolumeValue = volumeValue
            };
        }

        /// <summary>
        /// Returns an empty consumption mark without reading. The summary mark is read next.
        /// </summary>
        private static RfdReportUnitConsumptionVisibilityMark ReadConsumptionVisibilityMarkV5(DeserializationStream stream)
        {
            return new RfdReportUnitConsumptionVisibilityMark();
        }

        /// <summary>
        /// Returns an empty summary mark without reading. The short summary mark is read next.
        /// </summary>
        private static RfdReportUnitSummaryVisibilityMark ReadSummaryVisibilityMarkV5(DeserializationStream stream)
        {
            return new RfdReportUnitSummaryVisibilityMark();
        }

        /// <summary>
        /// Returns an empty short summary mark without reading. averageSpeedKmh is read next.
        /// </summary>
        private static RfdReportUnitShortSummaryVisibilityMark ReadShortSummaryVisibilityMarkV5(DeserializationStream stream)
        {
            return new RfdReportUnitShortSummaryVisibilityMark();
        }

        /// <summary>
        /// The column reader shared by every ReadReportColumnsVn. It is created once per
        /// RfdReportReader and, being readonly, is never replaced after construction.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        /// <summary>
        /// The header reader shared by every ReadReportHeaderVn. Together with the column reader,
        /// it is the only state the class holds.
        /// </summary>
        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();
    }
}
