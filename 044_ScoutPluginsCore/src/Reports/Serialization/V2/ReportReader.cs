/*
 * Turns report request and response messages from a DeserializationStream into their DTO objects.
 * Each explicit ICustomReader<T>.Read hands a private reader to ReadNullableClassWithVersion,
 * which passes it the stream and a version byte. Most readers accept only version 2 and throw
 * NotSupportedException for any other value. The settings-template, info-collection,
 * settings-template-request and cancellation readers ignore the version. Nested parts are read by
 * small helpers in a fixed order, and report settings are decoded through
 * ReportSerializationController using the report type id read earlier in the same request.
 */
namespace Scout.Plugins.Core.Reports.Serialization.V2 {
	using System;
	using System.Runtime.Serialization;
	using Scout.Infrastructure;
	using Scout.Infrastructure.Serialization;
	using Scout.Plugins.Core.Reports.Contracts;
	using Scout.Plugins.Core.Reports.DataSourceReports;
	using Scout.Plugins.Core.Reports.Rendering;
	using Scout.Plugins.Core.Reports.Settings;
	using Scout.Plugins.Core.Reports.Settings.Serialization;
	using Scout.Plugins.Core.Reports.Targets;

	/// <summary>
	/// The Read methods are explicit interface implementations, so callers reach them only through
	/// an ICustomReader&lt;T&gt; reference, which selects the message type.
	/// </summary>
	public class ReportReader : 
		ICustomReader<ReportRequest>, 
		ICustomReader<ReportResponse>, 
		ICustomReader<ReportStatusResponse>,
		ICustomReader<ReportStatusCollectionResponse>, 
		ICustomReader<ReportRenderResponse>, 
		ICustomReader<ReportDataDto>,
		ICustomReader<ReportRenderTemplate>, 
		ICustomReader<ReportServerConfigurationDto>, 
		ICustomReader<ReportInfoCollectionResponse>, 
		ICustomReader<ReportSettingsTemplateDto>, 
		ICustomReader<ReportSettingsTemplateRequest>,
		ICustomReader<ReportCancellationRequest>, 
		ICustomReader<ReportCancellationRequest2> {
		/// <summary>
		/// Built once with the argument false and shared by every ReadReportSettingsTemplateDto
		/// call on this instance.
		/// </summary>
		private readonly ReportSettingsTemplateReader _reportSettingsTemplateReader = new ReportSettingsTemplateReader(false);

		ReportRequest ICustomReader<ReportRequest>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportRequest>(ReadReportRequest);
		}

		ReportResponse ICustomReader<ReportResponse>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportResponse>(ReadReportResponse);
		}

		ReportCancellationRequest ICustomReader<ReportCancellationRequest>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportCancellationRequest>(ReadReportCancellationRequest);
		}

		ReportCancellationRequest2 ICustomReader<ReportCancellationRequest2>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportCancellationRequest2>(ReadReportCancellationRequest2);
		}

		ReportDataDto ICustomReader<ReportDataDto>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportDataDto>(ReadReportDataResponse);
		}

		ReportRenderTemplate ICustomReader<ReportRenderTemplate>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportRenderTemplate>(ReadRenderTemplate);
		}

		ReportServerConfigurationDto ICustomReader<ReportServerConfigurationDto>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportServerConfigurationDto>(ReadReportServerConfigurationDto);
		}

		ReportStatusResponse ICustomReader<ReportStatusResponse>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportStatusResponse>(ReadReportStatusResponse);
		}

		ReportRenderResponse ICustomReader<ReportRenderResponse>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportRenderResponse>(ReadReportRenderData);
		}

		ReportStatusCollectionResponse ICustomReader<ReportStatusCollectionResponse>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportStatusCollectionResponse>(ReadReportStatusCollectionResponse);
		}

		ReportInfoCollectionResponse ICustomReader<ReportInfoCollectionResponse>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportInfoCollectionResponse>(ReadReportInfoCollectionResponse);
		}

		ReportSettingsTemplateDto ICustomReader<ReportSettingsTemplateDto>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportSettingsTemplateDto>(ReadReportSettingsTemplateDto);
		}

		ReportSettingsTemplateRequest ICustomReader<ReportSettingsTemplateRequest>.Read(DeserializationStream stream) {
			return stream.ReadNullableClassWithVersion<ReportSettingsTemplateRequest>(ReadReportSettingsTemplateRequest);
		}

		private ReportRenderResponse ReadReportRenderData(DeserializationStream stream, byte version) {
			switch (version) {
				case 2:
					// Version 2 carries only a byte array, which becomes the whole render
					// response.
					return new ReportRenderResponse(stream.ReadByteArray());
				default:
					throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
			}
		}

		private ReportStatusResponse ReadReportStatusResponse(DeserializationStream stream, byte version) {
			switch (version) {
				case 2:
					return ReadReportStatusResponseV2(stream);
				default:
					throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
			}
		}

		/// <summary>
		/// Layout is a GUID followed by one status byte, with no version byte of its own.
		/// ReadReportStatusCollectionResponse also uses it for each element, so a change here
		/// alters both formats.
		/// </summary>
		private ReportStatusResponse ReadReportStatusResponseV2(DeserializationStream stream) {
			var reportId = stream.ReadGuid();
			// Casting a byte to an enum does not check the value, so an undefined status byte
			// passes through unchanged.
			var reportStatus = (ReportStatus) stream.ReadByte();
			return new ReportStatusResponse(reportId, reportStatus);
		}

		private ReportStatusCollectionResponse ReadReportStatusCollectionResponse(DeserializationStream stream, byte version) {
			switch (version) {
				case 2:
					// Elements carry no version of their own: the collection's version byte
					// governs every status read.
					var statuses = stream.ReadNullableCollection(ReadReportStatusResponseV2);
					return new ReportStatusCollectionResponse(statuses);
				default:
					throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
			}
		}

		private static ReportServerConfigurationDto ReadReportServerConfigurationDto(DeserializationStream stream, byte version) {
			switch (version) {
				case 2:
					// Unlike the status and info collections, this one is read with ReadCollection
					// rather than ReadNullableCollection. Each data-source type is one byte.
					var reportDataSourceTypeList = stream.ReadCollection(ReadReportDataSourceType);
					return new ReportServerConfigurationDto(reportDataSourceTypeList);
				default:
					throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
			}
		}

		private static ReportDataSourceType ReadReportDataSourceType(DeserializationStream stream) {
			return (ReportDataSourceType) stream.ReadByte();
		}

		private static ReportRenderTemplate ReadRenderTemplate(DeserializationStream stream, byte version) {
			switch (version) {
				case 2:
					var data = stream.ReadByteArray();
					return new ReportRenderTemplate(data);
				default:
					throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
			}
		}

		private ReportDataDto ReadReportDataResponse(DeserializationStream stream, byte version) {
			switch (version) {
				// ReSharper disable once RedundantCaseLabel
                case 2:
			        // The report id is required here, while ReadReportResponse reads it as
			        // nullable.
			        var reportId = stream.ReadGuid();
					// The template id and error code are wrapped in ReadNullable, so either may be
					// absent. The error details string and the data bytes are read whether or not
					// an error code is present.
					var settingsTemplateId = stream.ReadNullable(stream.ReadGuid);
					var reportStatus = (ReportStatus) stream.ReadByte();
					var errorCode = stream.ReadNullable(ReadErrorCode);
					var errorDetails = stream.ReadString();
					// Target errors are an optional nested collection, each entry read by
					// ReadTargetError.
					var targetErrors = stream.ReadNullableClass(ReadTargetErrorCollection);
					var data = stream.ReadByteArray();
					return new ReportDataDto(
						reportId,
						settingsTemplateId,
						reportStatus,
						errorCode,
						errorDetails,
						targetErrors,
						data
					);
				default:
					throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
			}
		}

		private static ReportTargetErrorCollectionDto ReadTargetErrorCollection(DeserializationStream stream) {
			var errors = stream.ReadCollection(ReadTargetError);
			return new ReportTargetErrorCollectionDto(errors);
		}

		/// <summary>
		/// Each target error is a string, one error-code byte, then a details string, in that
		/// order.
		/// </summary>
		private static ReportTargetErrorDto ReadTargetError(DeserializationStream stream) {
			var targetError = stream.ReadString();
			var errorCode = (ReportTargetErrorCode) stream.ReadByte();
			var errorDetails = stream.ReadString();
			return new ReportTargetErrorDto(targetError, errorCode, errorDetails);
		}

		private static ReportResponse ReadReportResponse(DeserializationStream stream, byte version) {
			switch (version) {
				case 2:
					// Field order is: optional id, status byte, optional error code, details
					// string. Moving any read shifts every later field.
					var reportId = stream.ReadNullable(stream.ReadGuid);
					var status = (ReportStatus) stream.ReadByte();
					var errorCode = stream.ReadNullable(ReadErrorCode);
					var errorDetails = stream.ReadString();
					return new ReportResponse(reportId, status, errorCode, errorDetails);
				default:
					throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
			}
		}

		private ReportSettingsTemplateDto ReadReportSettingsTemplateDto(DeserializationStream stream, byte version) {
			// The version byte is ignored; the shared template reader consumes the whole payload.
			var custom = _reportSettingsTemplateReader.Read(stream);
			return new ReportSettingsTemplateDto(custom);
		}

		private ReportSettingsTemplateRequest ReadReportSettingsTemplateRequest(DeserializationStream stream, byte version) {
			// The version byte is ignored; the payload is two GUIDs, the type id first.
			var reportTypeId = stream.ReadGuid();
			var selectedTemplateId = stream.ReadGuid();
			return new ReportSettingsTemplateRequest(reportTypeId, selectedTemplateId);
		}

		private ReportInfoCollectionResponse ReadReportInfoCollectionResponse(DeserializationStream stream, byte version) {
			// The version byte is ignored here, and the list itself may be null.
			var reportInfoList = stream.ReadNullableCollection(ReadReportInfoDto);
			return new ReportInfoCollectionResponse(reportInfoList);
		}

		private ReportInfoDto ReadReportInfoDto(DeserializationStream stream) {
			// Fields are read in stream order. The constructor takes them in a different order:
			// dataSources is read before the two flags but passed after them.
			var reportTypeId = stream.ReadGuid();
			var name = stream.ReadString();
			var description = stream.ReadString();
			var targetInfoCollection = stream.ReadNullableClass(ReadReportTargetInfoCollection);
			var dataSources = stream.ReadCollection(ReadReportDataSourceType);
			var supportsCancellation = stream.ReadBoolean();
			var supportsCustomPageParameters = stream.ReadBoolean();

			// The default template and the template list are both optional, and each entry uses
			// the same GUID-plus-name layout.
			var defaultSettingsTemplate = stream.ReadNullableClass(ReadReportSettingsTemplateInfo);
			var settingsTemplates = stream.ReadNullableCollection(ReadReportSettingsTemplateInfo);
			// If a default template is present with Id X, defaultTemplateId is X. If it is absent,
			// it is Guid.Empty rather than null.
			var defaultTemplateId = defaultSettingsTemplate != null ? defaultSettingsTemplate.Id : Guid.Empty;

			return new ReportInfoDto(reportTypeId, name, description, targetInfoCollection, supportsCancellation,
				supportsCustomPageParameters, dataSources, defaultSettingsTemplate, defaultTemplateId, settingsTemplates);
		}

		private ReportSettingsTemplateInfo ReadReportSettingsTemplateInfo(DeserializationStream stream) {
			// A GUID followed by a name string; no version or null marker per entry.
			var reportTypeId = stream.ReadGuid();
			var name = stream.ReadString();
			return new ReportSettingsTemplateInfo(reportTypeId, name);
		}

		private ReportTargetInfoCollection ReadReportTargetInfoCollection(DeserializationStream stream) {
			// Read as an array rather than a collection. Each entry is a type byte followed by a
			// cardinality byte.
			var reportTargetInfoList = stream.ReadArray(ReadReportTargetInfo);
			return new ReportTargetInfoCollection(reportTargetInfoList);
		}

		private ReportTargetInfo ReadReportTargetInfo(DeserializationStream stream) {
			var reportTargetType = (ReportTargetType) stream.ReadByte();
			var cardinality = (ReportTargetCardinality) stream.ReadByte();

			return new ReportTargetInfo(reportTargetType, cardinality);
		}

		private ReportRequest ReadReportRequest(DeserializationStream stream, byte version) {
			switch (version) {
				case 2:
					return ReadReportRequestV1(stream); // here is: V2; used: V1
				default:
					throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
			}
		}

		/// <summary>
		/// Priority is the third field in the stream but the eighth constructor argument. The three
		/// session ids are plain strings read at the end.
		/// </summary>
		private ReportRequest ReadReportRequestV1(DeserializationStream stream) {
			var reportTypeId = stream.ReadGuid();
			var reportTimePeriod = stream.ReadDateTimeRange();
			var reportPriority = (ReportPriority) stream.ReadByte();
			// The targets block is optional; ReadTargets reads its type, cardinality and ids.
			var targets = stream.ReadNullableClass(ReadTargets);
			// The lambda captures reportTypeId, which is read first, so the settings serializer
			// can be chosen by report type.
			var settings = stream.ReadNullableClass(str => ReadReportTypedSettings(str, reportTypeId));
			var columns = stream.ReadNullableClass(ReadColumnCollection);
			var dataSource = (ReportDataSourceType) stream.ReadByte();
			var renderFormat = (ReportRenderFormat) stream.ReadByte();
			var clientSessionId = stream.ReadString();
			var cancellationSessionId = stream.ReadString();
			var callbackSessionId = stream.ReadString();

			return new ReportRequest(
				reportTypeId,
				reportTimePeriod,
				targets,
				settings,
				columns,
				dataSource,
				renderFormat,
				reportPriority,
				clientSessionId,
				cancellationSessionId,
				callbackSessionId);
		}

		private static ReportTargetCollectionDto ReadTargets(DeserializationStream stream) {
			var type = (ReportTargetType) stream.ReadByte();
			var cardinality = (ReportTargetCardinality) stream.ReadByte();
			var targetInfo = new ReportTargetInfoDto(type, cardinality);
			// Target ids are 32-bit integers read as a plain collection after the type and
			// cardinality bytes.
			var ids = stream.ReadCollection(stream.ReadInt32);

			return new ReportTargetCollectionDto(targetInfo, ids);
		}

		private static ReportColumnCollectionDto ReadColumnCollection(DeserializationStream stream) {
			var columns = stream.ReadCollection(ReadColumn);
			return new ReportColumnCollectionDto(columns);
		}

		private static ReportColumnDto ReadColumn(DeserializationStream stream) {
			// Each column is a data-type string, a name string and a visibility flag.
			var originalDataType = stream.ReadString();
			var name = stream.ReadString();
			var isVisible = stream.ReadBoolean();
			return new ReportColumnDto(originalDataType, name, isVisible);
		}

		private IReportSettings ReadReportTypedSettings(DeserializationStream stream, Guid reportTypeId) {
			// The settings bytes are read first, so the outer stream moves past them even when
			// they are kept undecoded.
			var settingsData = stream.ReadByteArray();
			var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);
			// With no serializer registered for this report type, the raw bytes are kept in
			// RawReportSettings instead of failing.
			if (serializer == null)
				return new RawReportSettings { Data = settingsData };

			var reader = serializer.GetSettingsReader();
			// A registered serializer that has no settings reader is an error: a
			// SerializationException naming the report type id is thrown.
			if (reader == null)
				throw new SerializationException(string.Format("Десериализатор настроек отчёта типа {0} не зарегистрирован.", reportTypeId));

			// The inner bytes are decoded separately through CustomSerializer, apart from the
			// outer stream.
			return CustomSerializer.Instance.Deserialize(reader, settingsData);
		}

		/// <summary>
		/// Used by both ReadReportResponse and ReadReportDataResponse, so both read the error code
		/// as a single byte.
		/// </summary>
		private static ReportErrorCode ReadErrorCode(DeserializationStream stream) {
			return (ReportErrorCode) stream.ReadByte();
		}

		private static ReportCancellationRequest ReadReportCancellationRequest(DeserializationStream stream, byte version) {
			// The version byte is ignored; the payload is one report GUID.
			var reportId = stream.ReadGuid();
			return new ReportCancellationRequest(reportId);
		}

		private static ReportCancellationRequest2 ReadReportCancellationRequest2(DeserializationStream stream, byte version) {
			var reportTypeId = stream.ReadGuid();
			// Here the cancellation session id is read as a GUID, while ReportRequest carries its
			// cancellation session id as a string.
			var cancellationSessionId = stream.ReadGuid();
			return new ReportCancellationRequest2(reportTypeId, cancellationSessionId);
		}
	}
}
