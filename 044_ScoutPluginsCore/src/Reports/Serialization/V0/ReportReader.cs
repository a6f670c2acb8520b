/*
 * Reads report protocol v0 messages from a DeserializationStream. Each explicit ICustomReader.Read
 * wraps a private reader in ReadNullableClass, or in ReadNullableClassWithVersion, whose version
 * byte is then dispatched on. Every reader takes fields in the exact order they appear on the
 * wire, so reordering any step shifts all later fields. Report data and typed settings are handed
 * to the per-type serializer found through ReportSerializationController, with raw byte holders
 * used when the type has none. The two constructor flags, fixed for the reader's lifetime, choose
 * between inline settings (optionally followed by column settings) and settings framed in a byte
 * array.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.Serialization.V0
{
	/// <summary>
	/// Десериализатор данных формата протокола v0.
	/// </summary>
	public sealed class ReportReader :
		ICustomReader<ReportRequest>,
		ICustomReader<ReportResponse>,
		ICustomReader<ReportDataRequest>,
		ICustomReader<ReportDataResponse>,
		ICustomReader<ReportCancellationRequest>,
		ICustomReader<ReportRenderTemplate>,
		ICustomReader<ReportServerConfigurationDto>
	{
		/// <summary>
		/// When true, typed settings are read straight from the outer stream by the type's own
		/// reader rather than unwrapped from a byte array, and an unregistered type then throws
		/// instead of yielding raw settings.
		/// </summary>
		private readonly bool _noVersionControl;

		/// <summary>
		/// Создаёт и инициализирует объект для чтения сообщений
		/// протокола v0.
		/// </summary>
		public ReportReader(bool noVersionControl = false)
		{
			_noVersionControl = noVersionControl;
		}

		/// <summary>
		/// When true, the report's column settings follow the typed settings, as in the settings
		/// templates of versions 1 and 2.
		/// </summary>
		private readonly bool _doContainColumnSettings;

		/// <summary>
		/// Used only to consume the column settings that follow inline typed settings; its result
		/// is discarded.
		/// </summary>
		private readonly ReportColumnsReader _columnsReader = new ReportColumnsReader();

		/// <summary>
		/// Creates a reader for settings that carry the report's column settings after the typed
		/// settings, or, with doContainColumnSettings off, settings without them.
		/// </summary>
		public ReportReader(bool doContainColumnSettings, bool noVersionControl = false)
			: this(noVersionControl)
		{
			// The chained constructor has already stored noVersionControl, so both flags are set
			// before any read.
			_doContainColumnSettings = doContainColumnSettings;
		}

		/// <summary>
		/// Requests and cancellation requests carry a version byte after the null marker;
		/// responses, templates and server configuration do not.
		/// </summary>
		ReportRequest ICustomReader<ReportRequest>.Read(
			DeserializationStream stream) =>
			stream.ReadNullableClassWithVersion(ReadReportRequest);

		ReportResponse ICustomReader<ReportResponse>.Read(
			DeserializationStream stream) =>
			stream.ReadNullableClass(ReadReportResponse);

		ReportDataRequest ICustomReader<ReportDataRequest>.Read(
			DeserializationStream stream) =>
			stream.ReadNullableClassWithVersion(ReadReportDataRequest);

		ReportDataResponse ICustomReader<ReportDataResponse>.Read(
			DeserializationStream stream) =>
			stream.ReadNullableClass(ReadReportDataResponse);

		ReportCancellationRequest ICustomReader<ReportCancellationRequest>.Read(
			DeserializationStream stream) =>
			stream.ReadNullableClassWithVersion(
				ReadReportCancellationRequest);

		ReportRenderTemplate ICustomReader<ReportRenderTemplate>.Read(
			DeserializationStream stream) =>
			stream.ReadNullableClass(ReadRenderTemplate);

		ReportServerConfigurationDto
			ICustomReader<ReportServerConfigurationDto>.Read(
				DeserializationStream stream) =>
			stream.ReadNullableClass(ReadReportServerConfigurationDto);

		private ReportRequest ReadReportRequest(
			DeserializationStream stream,
			byte version)
		{
			// Only version 1 is known: a version byte of 2, for example, falls to the default
			// branch and throws a SerializationException with no message.
			switch (version)
			{
				case 1:
					return ReadReportRequestV1(stream);
				default:
					throw new SerializationException();
			}
		}

		private ReportRequest ReadReportRequestV1(DeserializationStream stream)
		{
			// Priority is third on the wire but eighth among the constructor arguments, so the
			// read order here and the argument order below differ on purpose and must each match
			// their own side.
			var reportTypeId = stream.ReadGuid();
			var dateRange = stream.ReadDateTimeRange();
			var priority = (ReportPriority)stream.ReadByte();
			var targets = stream.ReadNullableClass(ReadTargets);
			// The type id read first picks the settings reader, which is why settings cannot be
			// read before it; targets, settings and columns may each be absent.
			var settings = stream.ReadNullableClass(
				str => ReadReportTypedSettings(str, reportTypeId));
			var columns = stream.ReadNullableClass(ReadColumnCollection);
			// Enum casts from a byte are not range-checked, so any byte becomes an enum value even
			// if no member is defined for it.
			var dataSourceType = (ReportDataSourceType)stream.ReadByte();
			var format = (ReportRenderFormat)stream.ReadByte();
			var templateName = stream.ReadString();
			var templateVersion = stream.ReadString();
			var options = stream.ReadString();

			return new ReportRequest(
				reportTypeId,
				dateRange,
				targets,
				settings,
				columns,
				dataSourceType,
				format,
				priority,
				templateName,
				templateVersion,
				options);
		}

		private static ReportTargetCollectionDto ReadTargets(
			DeserializationStream stream)
		{
			var targetType = (ReportTargetType)stream.ReadByte();
			var cardinality = (ReportTargetCardinality)stream.ReadByte();
			var info = new ReportTargetInfoDto(targetType, cardinality);
			// Target ids are a length-prefixed collection of 32-bit integers read after the two
			// single-byte target descriptors.
			var targetIds = stream.ReadCollection(stream.ReadInt32);

			return new ReportTargetCollectionDto(info, targetIds);
		}

		private static ReportColumnCollectionDto ReadColumnCollection(
			DeserializationStream stream) =>
			new ReportColumnCollectionDto(
				stream.ReadCollection(ReadColumn));

		private static ReportColumnDto ReadColumn(DeserializationStream stream)
		{
			var name = stream.ReadString();
			var addressInGroup = stream.ReadString();
			var isSortable = stream.ReadBoolean();

			return new ReportColumnDto(name, addressInGroup, isSortable);
		}

		private static ReportResponse ReadReportResponse(
			DeserializationStream stream)
		{
			// The report id is nullable here, so a response can carry a status and error without
			// any report id.
			var reportId = stream.ReadNullable(stream.ReadGuid);
			var status = (ReportStatus)stream.ReadByte();
			var errorCode = stream.ReadNullable(ReadErrorCode);
			var errorDescription = stream.ReadString();

			return new ReportResponse(
				reportId,
				status,
				errorCode,
				errorDescription);
		}

		private static ReportDataRequest ReadReportDataRequest(
			DeserializationStream stream,
			byte version)
		{
			switch (version)
			{
				case 1:
					return ReadReportDataRequestV1(stream);
				default:
					throw new SerializationException();
			}
		}

		private static ReportDataRequest ReadReportDataRequestV1(
			DeserializationStream stream) =>
			new ReportDataRequest(stream.ReadGuid());

		private ReportDataResponse ReadReportDataResponse(
			DeserializationStream stream)
		{
			// The report type id comes first and may be absent; it is kept for the data block
			// below, so a response that has data but no type id makes ReadReport throw.
			var reportTypeId = stream.ReadNullable(stream.ReadGuid);
			var reportId = stream.ReadGuid();
			var status = (ReportStatus)stream.ReadByte();
			var errorCode = stream.ReadNullable(ReadErrorCode);
			var errorDescription = stream.ReadString();
			var targetErrors = stream.ReadNullableClass(
				ReadTargetErrorCollection);
			// This lambda takes no stream argument and captures the outer stream and the type id,
			// since ReadReport needs both.
			var data = stream.ReadNullableClass(() =>
				ReadReport(stream, reportTypeId));
			var renderedReport = stream.ReadNullableClass(
				ReadRenderedReport);

			return new ReportDataResponse(
				reportId,
				status,
				reportTypeId,
				errorCode,
				errorDescription,
				targetErrors,
				data,
				renderedReport);
		}

		private static ReportTargetErrorCollectionDto ReadTargetErrorCollection(
			DeserializationStream stream) =>
			new ReportTargetErrorCollectionDto(
				stream.ReadCollection(ReadTargetError));

		private static ReportTargetErrorDto ReadTargetError(
			DeserializationStream stream)
		{
			var targetId = stream.ReadString();
			var targetErrorCode = (ReportTargetErrorCode)stream.ReadByte();
			var targetErrorDescription = stream.ReadString();

			return new ReportTargetErrorDto(
				targetId,
				targetErrorCode,
				targetErrorDescription);
		}

		private static ReportCancellationRequest ReadReportCancellationRequest(
			DeserializationStream stream,
			byte version)
		{
			switch (version)
			{
				case 1:
					return ReadReportCancellationRequestV1(stream);
				default:
					throw new SerializationException();
			}
		}

		private static ReportCancellationRequest
			ReadReportCancellationRequestV1(DeserializationStream stream) =>
			new ReportCancellationRequest(stream.ReadGuid());

		private static ReportRenderResponse ReadRenderedReport(
			DeserializationStream stream) =>
			new ReportRenderResponse(stream.ReadByteArray());

		private static ReportRenderTemplate ReadRenderTemplate(
			DeserializationStream stream) =>
			new ReportRenderTemplate(stream.ReadByteArray());

		private static IReport ReadReport(DeserializationStream stream, Guid? reportTypeId)
		{
			// The type id is checked before the payload is read, so on failure the stream is left
			// just before the report bytes.
			if (!reportTypeId.HasValue)
				throw new SerializationException("Получен отчёт с неизвестным типом");

			// The payload is a byte array of its own, so the type's reader works on a separate
			// buffer and cannot misalign the outer stream however much it consumes.
			var report = stream.ReadByteArray();
			if (report == null)
				throw new SerializationException(
					string.Format("Отчёт типа {0} не зарегистрирован.", reportTypeId));

			// An unregistered type is not an error here: the bytes are kept in RawReport so the
			// response still decodes; a registered type lacking a report reader is an error.
			var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId.Value);
			if (serializer == null)
				return new RawReport { Data = report };

			var customReader = serializer.GetReportReader();
			if (customReader == null)
				throw new SerializationException(
					string.Format("Десериализатор отчёта типа {0} не зарегистрирован.", reportTypeId));

			// The registered reader gets the whole payload array rather than the outer stream.
			return CustomSerializer.Instance.Deserialize(customReader, report);
		}

		/// <summary>
		/// Десериализует объект настроек отчёта данного типа из указанного
		/// потока входящих данных.
		/// </summary>
		public IReportSettings ReadReportSettings(
			DeserializationStream stream,
			Guid reportTypeId) =>
			stream.ReadNullableClass(() =>
				ReadReportTypedSettings(stream, reportTypeId));

		/// <summary>
		/// Settings come in two layouts chosen by _noVersionControl; in both, reportTypeId selects
		/// the reader through ReportSerializationController.
		/// </summary>
		private IReportSettings ReadReportTypedSettings(
			DeserializationStream stream,
			Guid reportTypeId)
		{
			// Inline layout: with no length prefix, the settings cannot be skipped, so a missing
			// serializer or settings reader must throw rather than fall back to raw data.
			if (_noVersionControl)
			{
				IReportSerializer serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);
				if (serializer == null)
				{
					throw new SerializationException(
						string.Format("Отчёт типа {0} не зарегистрирован.", reportTypeId));
				}

				ICustomReader<IReportSettings> customReader = serializer.GetSettingsReader();
				if (customReader == null)
				{
					throw new SerializationException(
						string.Format("Десериализатор настроек отчёта типа {0} не зарегистрирован.", reportTypeId));
				}

				// The type's reader consumes the settings directly from the outer stream, so the
				// bytes it reads must exactly match what was written.
				var settings = CustomSerializer.Instance.Deserialize(customReader, stream);
				// Column settings kept with the settings are read past, so the stream stays aligned;
				// in the framed form below the byte array holds them.
				if (_doContainColumnSettings)
					_columnsReader.Read(stream);
				return settings;
			}
			else
			{
				// Framed layout: the byte array is read before the serializer lookup, so the outer
				// stream always moves past the settings, even for an unknown type, whose bytes are
				// then kept in RawReportSettings.
				var report = stream.ReadByteArray();
				IReportSerializer serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);
				if (serializer == null)
					return new RawReportSettings { Data = report };

				ICustomReader<IReportSettings> customReader = serializer.GetSettingsReader();
				if (customReader == null)
				{
					throw new SerializationException(
						string.Format("Десериализатор настроек отчёта типа {0} не зарегистрирован.", reportTypeId));
				}

				// Deserializing from the separate array keeps the outer stream position
				// independent of the type reader's behaviour.
				return CustomSerializer.Instance.Deserialize(customReader, report);
			}
		}

		/// <summary>
		/// The server configuration is a length-prefixed collection of data source types, one byte
		/// each.
		/// </summary>
		private static ReportServerConfigurationDto ReadReportServerConfigurationDto(
			DeserializationStream stream) =>
			new ReportServerConfigurationDto(
				stream.ReadCollection(ReadReportDataSourceType));

		/// <summary>
		/// Used through ReadNullable, so the error code byte is read only when the null marker says
		/// one is present.
		/// </summary>
		private static ReportErrorCode ReadErrorCode(DeserializationStream stream) =>
			(ReportErrorCode)stream.ReadByte();

		private static ReportDataSourceType ReadReportDataSourceType(
			DeserializationStream stream) =>
			(ReportDataSourceType)stream.ReadByte();
	}
}
