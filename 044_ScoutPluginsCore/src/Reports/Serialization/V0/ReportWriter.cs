/*
 * Serializes report requests and responses, render templates and report server configuration into
 * a SerializationStream, in a fixed field order that a reader must mirror. Each public Write
 * overload wraps its object as a nullable class and hands the fields to a private helper; the
 * three request types also pass RequestVersion. Enums are written as single bytes, null
 * collections are written as empty ones, and null collection elements become placeholder objects.
 * Report bodies and report settings are written by per-type writers looked up by report type id
 * through ReportSerializationController, while RawReport and RawReportSettings carry ready-made
 * bytes.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Reports.Serialization.V0
{
    /// <summary>
    /// One class implements ICustomWriter for seven DTO types, so the serialization framework can
    /// choose the matching Write overload by static type.
    /// </summary>
    public class ReportWriter : ICustomWriter<ReportRequest>,
                                ICustomWriter<ReportResponse>,
                                ICustomWriter<ReportDataRequest>,
                                ICustomWriter<ReportDataResponse>,
                                ICustomWriter<ReportCancellationRequest>,
                                ICustomWriter<DataSourceReports.ReportRenderTemplate>,
                                ICustomWriter<ReportServerConfigurationDto>
    {
        /// <summary>
        /// Only the request types are written with this version number; responses, templates and
        /// configuration go through WriteNullableClass with no version.
        /// </summary>
        public const int RequestVersion = 1;

        public void Write(SerializationStream stream, ReportRequest request)
        {
            stream.WriteNullableClassWithVersion(request, RequestVersion, WriteReportRequest);
        }

        public void Write(SerializationStream stream, ReportResponse response)
        {
            stream.WriteNullableClass(response, WriteReportResponse);
        }

        public void Write(SerializationStream stream, ReportDataRequest request)
        {
            stream.WriteNullableClassWithVersion(request, RequestVersion, WriteReportDataRequest);
        }

        public void Write(SerializationStream stream, ReportDataResponse response)
        {
            stream.WriteNullableClass(response, WriteReportDataResponse);
        }

        public void Write(SerializationStream stream, ReportCancellationRequest request)
        {
            stream.WriteNullableClassWithVersion(request, RequestVersion, WriteReportCancellationRequest);
        }

        public void Write(SerializationStream stream, DataSourceReports.ReportRenderTemplate response)
        {
            stream.WriteNullableClass(response, WriteReportRenderTemplate);
        }

        public void Write(SerializationStream stream, ReportServerConfigurationDto response)
        {
            stream.WriteNullableClass(response, WriteReportServerConfigurationDto);
        }

        /// <summary>
        /// The order of these writes is the wire layout of a request. Reordering, adding or
        /// removing a field changes the format for anything that reads it.
        /// </summary>
        private void WriteReportRequest(SerializationStream stream, ReportRequest request)
        {
            stream.Write(request.ReportTypeId);
            stream.Write(request.Period);
            stream.Write((byte)request.Priority);
            stream.WriteNullableClass(request.ReportTargets, WriteTargets);
            // The settings writer needs the report type id to pick a serializer, so the lambda
            // captures request.ReportTypeId instead of using the settings object alone.
            stream.WriteNullableClass(request.ReportSettings, (str, settings) => WriteReportTypedSettings(str, request.ReportTypeId, settings));
            stream.WriteNullableClass(request.ReportColumns, WriteColumns);
            stream.Write((byte)request.DataSourceType);
            stream.Write((byte)request.RenderFormat);
            stream.Write(request.CustomCultureName);
            stream.Write(request.CustomUiCultureName);
            stream.Write(request.CustomTimezoneOlsonId);
        }

        private static void WriteReportDataRequest(SerializationStream stream, ReportDataRequest request)
        {
            stream.Write(request.ReportId);
        }

        private static void WriteReportCancellationRequest(SerializationStream stream, ReportCancellationRequest request)
        {
            stream.Write(request.ReportId);
        }

        private static void WriteReportResponse(SerializationStream stream, ReportResponse response)
        {
            // ReportId is nullable here, so it goes through WriteNullable, while
            // ReportDataResponse writes its ReportId directly.
            stream.WriteNullable(response.ReportId, stream.Write);
            stream.Write((byte)response.Status);
            stream.WriteNullable(response.ErrorCode, WriteErrorCode);
            stream.Write(response.ErrorText);
        }

        private void WriteReportDataResponse(SerializationStream stream, ReportDataResponse response)
        {
            stream.WriteNullable(response.ReportTypeId, stream.Write);
            stream.Write(response.ReportId);
            stream.Write((byte)response.Status);
            stream.WriteNullable(response.ErrorCode, WriteErrorCode);
            stream.Write(response.ErrorText);
            stream.WriteNullableClass(response.TargetErrors, WriteTargetErrors);
            // The report body is serialized according to ReportTypeId, which was written first at
            // the top of this method. A response that carries a Report but no type id makes
            // WriteReport throw.
            stream.WriteNullableClass(response.Report, report => WriteReport(stream, response.ReportTypeId, report));
            stream.WriteNullableClass(response.ReportRenderResponse, WriteRenderedReport);
        }

        private static void WriteRenderedReport(SerializationStream stream, ReportRenderResponse reportRenderResult)
        {
            stream.Write(reportRenderResult.Data);
        }

        private static void WriteReportRenderTemplate(SerializationStream stream, DataSourceReports.ReportRenderTemplate reportRenderTemplate)
        {
            stream.Write(reportRenderTemplate.Data);
        }

        private void WriteTargets(SerializationStream stream, ReportTargetCollectionDto reportTargets)
        {
            ReportTargetInfoDto reportTargetInfo = reportTargets.ReportTargetInfo;
            stream.Write((byte)reportTargetInfo.ReportTargetType);
            stream.Write((byte)reportTargetInfo.ReportTargetCardinality);
            // A null TargetIds list is written as an empty collection, so a reader sees zero ids
            // rather than a missing list.
            stream.WriteCollection(reportTargets.TargetIds ?? new ReadOnlyList<int>(), stream.Write);
        }

        private void WriteTargetErrors(SerializationStream stream, ReportTargetErrorCollectionDto reportTargets)
        {
            stream.WriteCollection(reportTargets.TargetErrors ?? new ReadOnlyList<ReportTargetErrorDto>(), WriteReportTargetError);
        }

        private void WriteReportTargetError(SerializationStream stream, ReportTargetErrorDto targetError)
        {
            // A null element is replaced by an empty title with code Unknown. Every slot in the
            // collection therefore produces a full record, and the element count stays consistent.
            targetError = targetError ?? new ReportTargetErrorDto(String.Empty, ReportTargetErrorCode.Unknown);

            stream.Write(targetError.TargetTitle);
            stream.Write((byte)targetError.ErrorCode);
            stream.Write(targetError.ErrorText);
        }

        private void WriteColumns(SerializationStream stream, ReportColumnCollectionDto reportColumns)
        {
            stream.WriteCollection(reportColumns.ReportColumns ?? new ReadOnlyList<ReportColumnDto>(), WriteReportColumn);
        }

        private void WriteReportColumn(SerializationStream stream, ReportColumnDto reportColumn)
        {
            // Null columns are written as an empty name and title with IsVisible false, for the
            // same reason as null target errors.
            reportColumn = reportColumn ?? new ReportColumnDto(String.Empty, String.Empty, false);

            stream.Write(reportColumn.Name);
            stream.Write(reportColumn.Title);
            stream.Write(reportColumn.IsVisible);
        }

        /// <summary>
        /// Goes through these checks in order. A missing type id throws. If no serializer is
        /// registered for the type, a RawReport passes its bytes through and any other report
        /// throws. A registered serializer that has no report writer also throws. Otherwise the
        /// report is serialized and written as a byte array.
        /// </summary>
        private static void WriteReport(SerializationStream stream, Guid? reportTypeId, IReport report)
        {
            if (!reportTypeId.HasValue)
            {
                throw new SerializationException(String.Format("Построен отчёт с неизвестным типом {0}", report.GetType().Name));
            }

            IReportSerializer serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId.Value);
            if (serializer == null)
            {
                RawReport rep = report as RawReport;
                if (rep == null)
                {
                    throw new SerializationException(String.Format("Отчёт типа {0} не зарегистрирован.", reportTypeId));
                }

                // This path lets a report of an unregistered type be forwarded as opaque bytes,
                // provided it is a RawReport.
                stream.WriteArray(rep.Data, stream.Write);
                return;
            }

            var repWriter = serializer.GetReportWriter();
            if (repWriter == null)
            {
                throw new SerializationException(String.Format("Сериализатор для отчёта типа {0} не зарегистрирован.", reportTypeId));
            }

            // The report is first serialized into a separate buffer and then written as one array.
            // The payload is therefore a nested blob that the outer stream does not interpret.
            byte[] reportData = CustomSerializer.Instance.Serialize(repWriter, report).ToByteArray();
            stream.WriteArray(reportData, stream.Write);
        }

        /// <summary>
        /// Public entry for writing settings on their own. It uses the same nullable wrapping as
        /// the settings field inside a request, so both produce the same bytes.
        /// </summary>
        public void WriteReportSettings(SerializationStream stream, Guid reportTypeId, IReportSettings settings)
        {
            stream.WriteNullableClass(settings, data => WriteReportTypedSettings(stream, reportTypeId, data));
        }

        private static void WriteReportTypedSettings(SerializationStream stream, Guid reportTypeId, IReportSettings settings)
        {
            // Unlike WriteReport, the raw check here comes before the serializer lookup.
            // RawReportSettings are written even when no serializer is registered for
            // reportTypeId.
            RawReportSettings rawSettings = settings as RawReportSettings;
            if (rawSettings != null)
            {
                stream.Write(rawSettings.Data);
                return;
            }

            IReportSerializer serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);
            if (serializer == null)
            {
                throw new SerializationException(String.Format("Отчёт типа {0} не зарегистрирован.", reportTypeId));
            }

            var settingsWriter = serializer.GetSettingsWriter();
            if (settingsWriter == null)
            {
                throw new SerializationException(String.Format("Сериализатор для настрок отчёта типа {0} не зарегистрирован.", reportTypeId));
            }

            // The settings are serialized into their own buffer and written as a single byte-array
            // value, which mirrors the nested layout used for report bodies.
            byte[] settingsData = CustomSerializer.Instance?.Serialize(settingsWriter, settings)?.ToByteArray();
            stream.Write(settingsData);
        }

        private static void WriteReportServerConfigurationDto(SerializationStream stream, ReportServerConfigurationDto configuration)
        {
            // A null DataSourceTypes list is written as an empty collection, and each entry takes
            // one byte.
            stream.WriteCollection(configuration.DataSourceTypes ?? new ReadOnlyList<ReportDataSourceType>(), WriteDataSourceType);
        }

        /// <summary>
        /// The cast to byte keeps only the low 8 bits, so ReportErrorCode values must lie between 0
        /// and 255 to round-trip. The same holds for every enum this class casts to byte.
        /// </summary>
        private static void WriteErrorCode(SerializationStream stream, ReportErrorCode errorCode)
        {
            stream.Write((byte)errorCode);
        }

        private static void WriteDataSourceType(SerializationStream stream, ReportDataSourceType dataSourceType)
        {
            stream.Write((byte)dataSourceType);
        }
    }
}
