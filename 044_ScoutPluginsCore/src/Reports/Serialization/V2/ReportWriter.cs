/*
 * Serializes report messages (requests, responses, status lists, report catalogues, server
 * configuration and settings templates) into a SerializationStream in format version 2. Each
 * public Write overload hands its object to WriteNullableClassWithVersion together with the
 * Version constant and a private method. That private method writes the fields in a fixed order
 * and delegates nested parts to further private writers. Enums go out as single bytes. Report
 * settings are written either as raw bytes or through a serializer looked up by report type.
 * Settings templates are passed to a ReportSettingsTemplateWriter held by the instance.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Reports.Rendering;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Reports.Serialization.V2
{
	/// <summary>
	/// One class serves as the ICustomWriter for thirteen report types. Each interface has its own
	/// Write overload, and every overload follows the same wrapper pattern.
	/// </summary>
	public class ReportWriter
		: ICustomWriter<ReportRequest>,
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
		/// This value is passed with every top-level object, so all thirteen types share one format
		/// version.
		/// </summary>
		public const byte Version = 2;

		/// <summary>
		/// Every public overload only picks the private body writer. Null handling and the version
		/// are left to WriteNullableClassWithVersion, so the body writers can read members of their
		/// argument directly.
		/// </summary>
		public void Write(SerializationStream stream, ReportRequest startRequest)
		{
			stream.WriteNullableClassWithVersion(startRequest, Version, WriteReportRequest);
		}

		public void Write(SerializationStream stream, ReportResponse startResponse)
		{
			stream.WriteNullableClassWithVersion(startResponse, Version, WriteReportResponse);
		}

		public void Write(SerializationStream stream, ReportCancellationRequest request)
		{
			stream.WriteNullableClassWithVersion(request, Version, WriteReportCancellation);
		}

		public void Write(SerializationStream stream, ReportCancellationRequest2 request)
		{
			stream.WriteNullableClassWithVersion(request, Version, WriteReportCancellation2);
		}
		
		public void Write(SerializationStream stream, ReportDataDto response)
		{
			stream.WriteNullableClassWithVersion(response, Version, WriteReportDataResponse);
		}

		public void Write(SerializationStream stream, ReportRenderTemplate response)
		{
			stream.WriteNullableClassWithVersion(response, Version, WriteReportRenderTemplate);
		}

		public void Write(SerializationStream stream, ReportServerConfigurationDto response)
		{
			stream.WriteNullableClassWithVersion(response, Version, WriteReportServerConfigurationDto);
		}

		public void Write(SerializationStream stream, ReportStatusResponse data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteReportStatusResponse);
		}

		public void Write(SerializationStream stream, ReportRenderResponse data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteReportRenderData);
		}

		public void Write(SerializationStream stream, ReportStatusCollectionResponse data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteReportStatusCollectionResponse);
		}

		public void Write(SerializationStream stream, ReportInfoCollectionResponse response)
		{
			stream.WriteNullableClassWithVersion(response, Version, WriteReportInfoCollectionResponse);
		}
		
		public void Write(SerializationStream stream, ReportSettingsTemplateRequest response)
		{
			stream.WriteNullableClassWithVersion(response, Version, WriteReportSettingsTemplateRequest);
		}
		
		public void Write(SerializationStream stream, ReportSettingsTemplateDto response)
		{
			stream.WriteNullableClassWithVersion(response, Version, WriteReportSettingsTemplateDto);
		}

		private void WriteReportSettingsTemplateRequest(SerializationStream stream, ReportSettingsTemplateRequest request)
		{
			stream.Write(request.ReportTypeId);
			stream.Write(request.ReportSettingsTemplateId);
		}

		private void WriteReportSettingsTemplateDto(SerializationStream stream, ReportSettingsTemplateDto response)
		{
			_reportSettingsTemplateWriter.Write(stream, response.Template);
		}

		private void WriteReportInfoCollectionResponse(SerializationStream stream, ReportInfoCollectionResponse response)
		{
			// A null Reports list goes through the nullable collection helper, so the reader can
			// tell it apart from an empty list.
			stream.WriteNullableCollection(response?.Reports, WriteReportInfoDto);
		}

		private void WriteReportInfoDto(SerializationStream stream, ReportInfoDto reportInfo)
		{
			stream.Write(reportInfo.ReportTypeId);
			stream.Write(reportInfo.Title);
			stream.Write(reportInfo.Description);
			// TargetInfo and DefaultTemplate may be null, and UserTemplates may be a null
			// collection. AvailableDataSources is written with the non-nullable collection helper.
			stream.WriteNullableClass(reportInfo.TargetInfo, WriteReportTargetInfoCollection);
			stream.WriteCollection(reportInfo.AvailableDataSources, WriteReportDataSourceType);
			stream.Write(reportInfo.IsAvailableForQuickBuild);
			stream.Write(reportInfo.IsAvailableForScheduling);
			stream.WriteNullableClass(reportInfo.DefaultTemplate, WriteReportSettingsTemplateInfo);
			stream.WriteNullableCollection(reportInfo.UserTemplates, WriteReportSettingsTemplateInfo);
		}
		
		private void WriteReportSettingsTemplateInfo(SerializationStream stream, ReportSettingsTemplateInfo template)
		{
			stream.Write(template.Id);
			stream.Write(template.Name);
		}

		private void WriteReportDataSourceType(SerializationStream stream, ReportDataSourceType dataSourceType)
		{
			stream.Write((byte) dataSourceType);
		}

		private void WriteReportTargetInfoCollection(SerializationStream stream, ReportTargetInfoCollection reportTargetInfoCollection)
		{
			// A null Targets array is written as an empty array. On the wire a collection without
			// targets therefore looks the same as one with zero targets.
			ReportTargetInfo[] targets = reportTargetInfoCollection?.Targets ?? new ReportTargetInfo[0];
			stream.WriteArray(targets, WriteReportTargetInfo);
		}

		private void WriteReportTargetInfo(SerializationStream stream, ReportTargetInfo reportTargetInfo)
		{
			// Type and cardinality are written as one byte each, in this order.
			stream.Write((byte) reportTargetInfo.ReportTargetType);
			stream.Write((byte) reportTargetInfo.ReportTargetCardinality);
		}

		private void WriteReportStatusCollectionResponse(SerializationStream stream, ReportStatusCollectionResponse data)
		{
			stream.WriteNullableCollection(data.Statuses, WriteReportStatusResponse);
		}

		private void WriteReportRenderData(SerializationStream stream, ReportRenderResponse data)
		{
			stream.Write(data.Data);
		}

		private static void WriteReportRenderTemplate(SerializationStream stream, ReportRenderTemplate reportRenderTemplate)
		{
			stream.Write(reportRenderTemplate.Data);
		}

		private void WriteReportStatusResponse(SerializationStream stream, ReportStatusResponse data)
		{
			stream.Write(data.ReportId);
			stream.Write((byte) data.Status);
		}

		private static void WriteReportServerConfigurationDto(SerializationStream stream, ReportServerConfigurationDto configuration)
		{
			// A null DataSourceTypes list is replaced by an empty ReadOnlyList, so a count of zero
			// is written instead of a null marker.
			stream.WriteCollection(configuration.DataSourceTypes ?? new ReadOnlyList<ReportDataSourceType>(), WriteDataSourceType);
		}

		private static void WriteDataSourceType(SerializationStream stream, ReportDataSourceType dataSourceType)
		{
			stream.Write((byte) dataSourceType);
		}

		private void WriteReportDataResponse(SerializationStream stream, ReportDataDto response)
		{
			stream.Write(response.ReportId);
			// ReportTypeId is nullable, so it is written through WriteNullable, which reuses the
			// stream's own Write for the value.
			stream.WriteNullable(response.ReportTypeId, stream.Write);
			stream.Write((byte)response.Status);
            // ErrorCode is nullable and is written as a byte only when present, through
            // WriteErrorCode.
            stream.WriteNullable(response.ErrorCode, WriteErrorCode);
			stream.Write(response.ErrorText);
			stream.WriteNullableClass(response.TargetErrors, WriteTargetErrors);
			stream.Write(response.Report);
		}

		private void WriteTargetErrors(SerializationStream stream, ReportTargetErrorCollectionDto reportTargets)
		{
			// As with the other collections in this class, a null TargetErrors list becomes an
			// empty collection.
			stream.WriteCollection(reportTargets.TargetErrors ?? new ReadOnlyList<ReportTargetErrorDto>(), WriteReportTargetError);
		}

		private void WriteReportTargetError(SerializationStream stream, ReportTargetErrorDto targetError)
		{
			// A null element is swapped for a placeholder (empty title, Unknown code, null text).
			// This keeps the element count and every element's layout intact instead of failing
			// partway through the collection.
			if(targetError == null)
				targetError = new ReportTargetErrorDto(string.Empty, ReportTargetErrorCode.Unknown, null);

			stream.Write(targetError.TargetTitle);
			// The error code is narrowed through int to a single byte.
			stream.Write((byte)(int)targetError.ErrorCode);
			stream.Write(targetError.ErrorText);
		}

		private void WriteReportRequest(SerializationStream stream, ReportRequest startRequest)
		{
			stream.Write(startRequest.ReportTypeId);
			stream.Write(startRequest.Period);
			stream.Write((byte)startRequest.Priority);
			stream.WriteNullableClass(startRequest.ReportTargets, WriteTargets);
			// The lambda captures ReportTypeId because the settings bytes depend on which
			// serializer is registered for that report type.
			stream.WriteNullableClass(startRequest.ReportSettings, (str, settings) => WriteReportTypedSettings(str, startRequest.ReportTypeId, settings));
			stream.WriteNullableClass(startRequest.ReportColumns, WriteColumns);
			// DataSourceType and RenderFormat follow the nullable sections, each as one byte. The
			// three culture and timezone strings come last.
			stream.Write((byte)startRequest.DataSourceType);
			stream.Write((byte)startRequest.RenderFormat);
			stream.Write(startRequest.CustomCultureName);
			stream.Write(startRequest.CustomUiCultureName);
			stream.Write(startRequest.CustomTimezoneOlsonId);
		}

		private static void WriteReportResponse(SerializationStream stream, ReportResponse startResponse)
		{
			// Unlike ReportDataDto, the response's ReportId is nullable here, so it is written
			// through WriteNullable.
			stream.WriteNullable(startResponse.ReportId, stream.Write);
			stream.Write((byte)startResponse.Status);
            stream.WriteNullable(startResponse.ErrorCode, WriteErrorCode);
			stream.Write(startResponse.ErrorText);
		}

		private void WriteTargets(SerializationStream stream, ReportTargetCollectionDto reportTargets)
		{
			ReportTargetInfoDto info = reportTargets.ReportTargetInfo;
			stream.Write((byte)info.ReportTargetType);
			stream.Write((byte)info.ReportTargetCardinality);
			stream.WriteCollection(reportTargets.TargetIds ?? new ReadOnlyList<int>(), stream.Write);
		}

		private static void WriteReportTypedSettings(SerializationStream stream, Guid reportTypeId, IReportSettings settings)
		{
			// Settings that are already raw bytes are written unchanged, with no serializer
			// lookup.
			if (settings is RawReportSettings raw)
			{
				stream.Write(raw.Data);
				return;
			}

			// For any other settings the serializer is looked up by report type. A missing
			// serializer or a missing settings writer stops serialization with a
			// SerializationException.
			IReportSerializer serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);
			if (serializer == null)
				throw new SerializationException($"Отчёт типа {reportTypeId} не зарегистрирован.");

			ICustomWriter<IReportSettings> writer = serializer.GetSettingsWriter();
			if (writer == null)
				throw new SerializationException($"Сериализатор для настрок отчёта типа {reportTypeId} не зарегистрирован.");

			// The settings are serialized separately and embedded as a byte array. If
			// CustomSerializer.Instance is null, data is null and is passed on to stream.Write as
			// is.
			byte[] data = CustomSerializer.Instance?.Serialize(writer, settings)?.ToByteArray();

			stream.Write(data);
		}

		private void WriteColumns(SerializationStream stream, ReportColumnCollectionDto reportColumns)
		{
			// A null column list is written as an empty collection.
			stream.WriteCollection(reportColumns.ReportColumns ?? new ReadOnlyList<ReportColumnDto>(), WriteReportColumn);
		}

		private void WriteReportColumn(SerializationStream stream, ReportColumnDto reportColumn)
		{
			// A null column is replaced by an empty, invisible placeholder so the collection keeps
			// its count and layout.
			if (reportColumn == null)
				reportColumn = new ReportColumnDto(String.Empty, String.Empty, false);

			stream.Write(reportColumn.Name);
			stream.Write(reportColumn.Title);
			stream.Write(reportColumn.IsVisible);
		}

		private static void WriteErrorCode(SerializationStream stream, ReportErrorCode errorCode)
		{
			// Error codes are written as one byte, both here and in ReportResponse.
			stream.Write((byte)errorCode);
		}

		private void WriteReportCancellation(SerializationStream stream, ReportCancellationRequest request)
		{
			stream.Write(request.ReportId);
		}
		
		/// <summary>
		/// This second cancellation form writes the report type id after the report id. The first
		/// form writes only the report id.
		/// </summary>
		private void WriteReportCancellation2(SerializationStream stream, ReportCancellationRequest2 request)
		{
			stream.Write(request.ReportId);
			stream.Write(request.ReportTypeId);
		}

		#region Fields

		/// <summary>
		/// Created once per ReportWriter and reused for every ReportSettingsTemplateDto written by
		/// this instance.
		/// </summary>
		private readonly ReportSettingsTemplateWriter _reportSettingsTemplateWriter = new ReportSettingsTemplateWriter();

		#endregion
	}
}
