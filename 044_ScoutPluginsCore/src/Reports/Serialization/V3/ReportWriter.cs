/*
 * Binary writer for the objects exchanged with the report server. Each public Write overload
 * passes its object, the Version value and a private body method to WriteNullableClassWithVersion.
 * The body method then emits the object's fields in a fixed order. Nested parts such as targets,
 * templates, statuses, columns and errors are written by smaller private writers through the
 * stream's nullable-class, nullable-collection and collection helpers. Enums are narrowed to
 * single bytes. Report settings are written either as raw bytes or through the serializer
 * registered for the report type, and settings templates are delegated to one shared
 * ReportSettingsTemplateWriter. The field order in these methods is the wire layout, so a reader
 * must consume fields in exactly this order.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.Serialization.V3
{
    /// <summary>
    /// Запись объектов обмена с сервером отчётов.
    /// </summary>
    public class ReportWriter :
        ICustomWriter<ReportRequest>,
        ICustomWriter<ReportResponse>,
        ICustomWriter<ReportStatusResponse>,
        ICustomWriter<ReportRenderResponse>,
        ICustomWriter<ReportDataDto>,
        ICustomWriter<ReportRenderTemplate>,
        ICustomWriter<ReportServerConfigurationDto>,
        ICustomWriter<ReportStatusCollectionResponse>,
        ICustomWriter<ReportInfoCollectionResponse>,
        ICustomWriter<ReportSettingsTemplateDto>,
        ICustomWriter<ReportSettingsTemplateRequest>,
        ICustomWriter<ReportCancellationRequest>,
        ICustomWriter<ReportCancellationRequest2>
    {
        /// <summary>
        /// Format version attached to the top-level object by all thirteen public Write overloads.
        /// Nested elements written by the private methods carry no version of their own.
        /// </summary>
        public const byte Version = 3;

        /// <summary>
        /// One template writer, created with this instance and reused for every
        /// ReportSettingsTemplateDto body.
        /// </summary>
        private readonly ReportSettingsTemplateWriter _reportSettingsTemplateWriter = new ReportSettingsTemplateWriter();

        public void Write(SerializationStream stream, ReportRequest startRequest)
        {
            stream.WriteNullableClassWithVersion(startRequest, Version, WriteReportRequest);
        }

        #region Report Response
        public void Write(SerializationStream stream, ReportResponse startResponse)
        {
            stream.WriteNullableClassWithVersion(startResponse, Version, WriteReportResponse);
        }
        #endregion Report Response

        #region Report Cancellation Request
        public void Write(SerializationStream stream, ReportCancellationRequest request)
        {
            stream.WriteNullableClassWithVersion(request, Version, WriteReportCancellation);
        }

        /// <summary>
        /// Second cancellation form. Its body writes ReportTypeId after ReportId; see
        /// WriteReportCancellation2.
        /// </summary>
        public void Write(SerializationStream stream, ReportCancellationRequest2 request)
        {
            stream.WriteNullableClassWithVersion(request, Version, WriteReportCancellation2);
        }
        #endregion Report Cancellation Request

        #region Report Data Response
        public void Write(SerializationStream stream, ReportDataDto response)
        {
            stream.WriteNullableClassWithVersion(response, Version, WriteReportDataResponse);
        }
        #endregion Report Data Response

        #region Report Render Template
        public void Write(SerializationStream stream, ReportRenderTemplate response)
        {
            stream.WriteNullableClassWithVersion(response, Version, WriteReportRenderTemplate);
        }
        #endregion Report Render Template

        #region Report Server Configuration
        public void Write(SerializationStream stream, ReportServerConfigurationDto response)
        {
            stream.WriteNullableClassWithVersion(response, Version, WriteReportServerConfigurationDto);
        }
        #endregion Report Server Configuration

        #region Report Status Response
        public void Write(SerializationStream stream, ReportStatusResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteReportStatusResponse);
        }
        #endregion Report Status Response

        #region Report Render Response
        public void Write(SerializationStream stream, ReportRenderResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteReportRenderData);
        }
        #endregion Report Render Response

        #region Report Status Collection Response
        public void Write(SerializationStream stream, ReportStatusCollectionResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteReportStatusCollectionResponse);
        }
        #endregion Report Status Collection Response

        #region Report Info Collection Response
        public void Write(SerializationStream stream, ReportInfoCollectionResponse response)
        {
            stream.WriteNullableClassWithVersion(response, Version, WriteReportInfoCollectionResponse);
        }
        #endregion Report Info Collection Response

        #region Report Settings Template Request
        public void Write(SerializationStream stream, ReportSettingsTemplateRequest response)
        {
            stream.WriteNullableClassWithVersion(response, Version, WriteReportSettingsTemplateRequest);
        }
        #endregion Report Settings Template Request

        #region Report Settings Template DTO
        public void Write(SerializationStream stream, ReportSettingsTemplateDto response)
        {
            stream.WriteNullableClassWithVersion(response, Version, WriteReportSettingsTemplateDto);
        }
        #endregion Report Settings Template DTO

        private void WriteReportSettingsTemplateRequest(SerializationStream stream, ReportSettingsTemplateRequest request)
        {
            stream.Write(request.ReportTypeId);
            stream.Write(request.ReportSettingsTemplateId);
        }

        private void WriteReportSettingsTemplateDto(SerializationStream stream, ReportSettingsTemplateDto response)
        {
            _reportSettingsTemplateWriter.Write(stream, response.Template);
        }

        /// <summary>
        /// The null-conditional makes a null response write the same null collection as a null
        /// Reports list. Each entry goes through WriteReportInfoDto.
        /// </summary>
        private void WriteReportInfoCollectionResponse(SerializationStream stream, ReportInfoCollectionResponse response)
        {
            stream.WriteNullableCollection(response?.Reports, WriteReportInfoDto);
        }

        /// <summary>
        /// The wire order differs from the field order in ReportInfoDto. AvailableDataSources comes
        /// before the two availability flags, and QuickBuildTemplateId is written last, after
        /// UserTemplates. A reader must follow this method, not the class layout.
        /// </summary>
        private void WriteReportInfoDto(SerializationStream stream, ReportInfoDto reportInfo)
        {
            stream.Write(reportInfo.ReportTypeId);
            stream.Write(reportInfo.Title);
            stream.Write(reportInfo.Description);
            stream.WriteNullableClass(reportInfo.TargetInfo, WriteReportTargetInfoCollection);
            // Written with WriteCollection rather than the nullable form, unlike the user
            // templates two fields later.
            stream.WriteCollection(reportInfo.AvailableDataSources, WriteReportDataSourceType);
            stream.Write(reportInfo.IsAvailableForQuickBuild);
            stream.Write(reportInfo.IsAvailableForScheduling);
            // The same WriteReportSettingsTemplateInfo body serves both the single default
            // template and each user template entry.
            stream.WriteNullableClass(reportInfo.DefaultTemplate, WriteReportSettingsTemplateInfo);
            stream.WriteNullableCollection(reportInfo.UserTemplates, WriteReportSettingsTemplateInfo);
            stream.Write(reportInfo.QuickBuildTemplateId);
        }

        /// <summary>
        /// Writes the template Guid, then its name.
        /// </summary>
        private void WriteReportSettingsTemplateInfo(SerializationStream stream, ReportSettingsTemplateInfo template)
        {
            stream.Write(template.Id);
            stream.Write(template.Name);
        }

        private void WriteReportDataSourceType(SerializationStream stream, ReportDataSourceType dataSourceType)
        {
            // The enum is narrowed to one byte; the same encoding is used by WriteDataSourceType.
            stream.Write((byte) dataSourceType);
        }

        private void WriteReportTargetInfoCollection(SerializationStream stream, ReportTargetInfoCollection reportTargetInfoCollection)
        {
            // A null collection or null Targets is written as an empty array, so at this level the
            // reader sees zero targets rather than a null marker.
            var targets = reportTargetInfoCollection?.Targets ?? new ReportTargetInfo[0];
            stream.WriteArray(targets, WriteReportTargetInfo);
        }

        private void WriteReportTargetInfo(SerializationStream stream, ReportTargetInfo reportTargetInfo)
        {
            // Each target takes two bytes: its type, then its cardinality.
            stream.Write((byte) reportTargetInfo.ReportTargetType);
            stream.Write((byte) reportTargetInfo.ReportTargetCardinality);
        }

        private void WriteReportStatusCollectionResponse(SerializationStream stream, ReportStatusCollectionResponse data)
        {
           // Elements reuse WriteReportStatusResponse directly. Each item therefore has the same
           // body as a standalone ReportStatusResponse but without the version wrapper its public
           // overload adds.
           stream.WriteNullableCollection(data.Statuses, WriteReportStatusResponse);
        }

        private void WriteReportRenderData(SerializationStream stream, ReportRenderResponse data)
        {
            // The render response body consists of the Data payload alone.
            stream.Write(data.Data);
        }

        private static void WriteReportRenderTemplate(SerializationStream stream, ReportRenderTemplate reportRenderTemplate)
        {
            stream.Write(reportRenderTemplate.Data);
        }

        private void WriteReportStatusResponse(SerializationStream stream, ReportStatusResponse data)
        {
            // A Guid followed by one status byte. For example, a status whose enum value is 2
            // becomes the single byte 2 after the ReportId.
            stream.Write(data.ReportId);
            stream.Write((byte) data.Status);
        }

        private static void WriteReportServerConfigurationDto(SerializationStream stream, ReportServerConfigurationDto configuration)
        {
            // A null DataSourceTypes list is written as an empty collection, so a missing list and
            // an empty list look the same on the wire.
            stream.WriteCollection(configuration.DataSourceTypes ?? new ReadOnlyList<ReportDataSourceType>(), WriteDataSourceType);
        }

        private static void WriteDataSourceType(SerializationStream stream, ReportDataSourceType dataSourceType)
        {
            stream.Write((byte)dataSourceType);
        }

        /// <summary>
        /// The layout is ReportId, optional ReportTypeId, status byte, optional error-code byte,
        /// error text, optional target errors, then the report bytes. The nullable structs go
        /// through WriteNullable, and the TargetErrors class goes through WriteNullableClass.
        /// </summary>
        private void WriteReportDataResponse(SerializationStream stream, ReportDataDto response)
        {
            stream.Write(response.ReportId);
            stream.WriteNullable(response.ReportTypeId, stream.Write);
            stream.Write((byte)response.Status);
            stream.WriteNullable(response.ErrorCode, WriteErrorCode);
            stream.Write(response.ErrorText);
            stream.WriteNullableClass(response.TargetErrors, WriteTargetErrors);
            stream.Write(response.Report);
        }

        private void WriteTargetErrors(SerializationStream stream, ReportTargetErrorCollectionDto reportTargets)
        {
            // A null TargetErrors list becomes an empty collection.
            stream.WriteCollection(reportTargets.TargetErrors ?? new ReadOnlyList<ReportTargetErrorDto>(), WriteReportTargetError);
        }

        private void WriteReportTargetError(SerializationStream stream, ReportTargetErrorDto targetError)
        {
            // A null entry is replaced by a placeholder with an empty title, the Unknown code and
            // null text. The written element count therefore still equals the collection's count.
            if (targetError == null)
            {
                targetError = new ReportTargetErrorDto(string.Empty, ReportTargetErrorCode.Unknown, null);
            }

            stream.Write(targetError.TargetTitle);
            stream.Write((byte) targetError.ErrorCode);
            stream.Write(targetError.ErrorText);
        }

        /// <summary>
        /// The layout is type id, period, priority byte, targets, settings, columns, data-source
        /// byte, render-format byte, then the culture, UI culture and Olson timezone strings.
        /// </summary>
        private void WriteReportRequest(SerializationStream stream, ReportRequest startRequest)
        {
            stream.Write(startRequest.ReportTypeId);
            stream.Write(startRequest.Period);
            stream.Write((byte) startRequest.Priority);
            stream.WriteNullableClass(startRequest.ReportTargets, WriteTargets);
            // Settings serialization needs the report type, so a lambda captures
            // startRequest.ReportTypeId instead of passing a method group.
            stream.WriteNullableClass(startRequest.ReportSettings, (str, settings) => WriteReportTypedSettings(str, startRequest.ReportTypeId, settings));
            stream.WriteNullableClass(startRequest.ReportColumns, WriteColumns);
            stream.Write((byte) startRequest.DataSourceType);
            stream.Write((byte) startRequest.RenderFormat);
            stream.Write(startRequest.CustomCultureName);
            stream.Write(startRequest.CustomUiCultureName);
            stream.Write(startRequest.CustomTimezoneOlsonId);
        }

        /// <summary>
        /// Same status and error layout as the data response, but ReportId is nullable and no type,
        /// target errors or report bytes follow.
        /// </summary>
        private static void WriteReportResponse(SerializationStream stream, ReportResponse startResponse)
        {
            stream.WriteNullable(startResponse.ReportId, stream.Write);
            stream.Write((byte) startResponse.Status);
            stream.WriteNullable(startResponse.ErrorCode, WriteErrorCode);
            stream.Write(startResponse.ErrorText);
        }

        private void WriteTargets(SerializationStream stream, ReportTargetCollectionDto reportTargets)
        {
            // Dereferenced without a check, so a null ReportTargetInfo throws
            // NullReferenceException here.
            var info = reportTargets.ReportTargetInfo;
            stream.Write((byte) info.ReportTargetType);
            stream.Write((byte) info.ReportTargetCardinality);
            // A null TargetIds list is written as an empty collection.
            stream.WriteCollection(reportTargets.TargetIds ?? new ReadOnlyList<int>(), stream.Write);
        }

        /// <summary>
        /// There are two paths. RawReportSettings already hold bytes and are written directly, with
        /// no registry lookup. Otherwise the report type needs a serializer in
        /// ReportSerializationController that supplies a settings writer. If either is missing, a
        /// SerializationException is thrown before anything is written for the settings.
        /// </summary>
        private static void WriteReportTypedSettings(SerializationStream stream, System.Guid reportTypeId, IReportSettings settings)
        {
            if (settings is RawReportSettings rawSettings)
            {
                stream.Write(rawSettings.Data);
                return;
            }

            var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);
            if (serializer == null)
            {
                throw new SerializationException($"Отчёт типа {reportTypeId} не зарегистрирован.");
            }

            var settingsWriter = serializer.GetSettingsWriter();
            if (settingsWriter == null)
            {
                throw new SerializationException($"Сериализатор для настрок отчёта типа {reportTypeId} не зарегистрирован.");
            }

            // The settings are serialized into a separate buffer and written as one byte array. If
            // CustomSerializer.Instance or its result is null, the null-conditional chain yields
            // null data.
            var data = CustomSerializer.Instance?.Serialize(settingsWriter, settings)?.ToByteArray();
            stream.Write(data);
        }

        private void WriteColumns(SerializationStream stream, ReportColumnCollectionDto reportColumns)
        {
            // A null ReportColumns list is written as an empty collection.
            stream.WriteCollection(reportColumns.ReportColumns ?? new ReadOnlyList<ReportColumnDto>(), WriteReportColumn);
        }

        private void WriteReportColumn(SerializationStream stream, ReportColumnDto reportColumn)
        {
            // A null column is replaced by an empty, hidden placeholder so that the element count
            // matches the collection.
            if (reportColumn == null)
            {
                reportColumn = new ReportColumnDto(string.Empty, string.Empty, false);
            }

            stream.Write(reportColumn.Name);
            stream.Write(reportColumn.Title);
            stream.Write(reportColumn.IsVisible);
        }

        /// <summary>
        /// Shared by the ReportResponse and ReportDataDto bodies through WriteNullable; each code
        /// is written as one byte.
        /// </summary>
        private static void WriteErrorCode(SerializationStream stream, ReportErrorCode errorCode)
        {
            stream.Write((byte)errorCode);
        }

        private void WriteReportCancellation(SerializationStream stream, ReportCancellationRequest request)
        {
            // Only the ReportId identifies the report to cancel.
            stream.Write(request.ReportId);
        }

        private void WriteReportCancellation2(SerializationStream stream, ReportCancellationRequest2 request)
        {
            // Same as the first cancellation form, with ReportTypeId appended after ReportId.
            stream.Write(request.ReportId);
            stream.Write(request.ReportTypeId);
        }
    }
}
