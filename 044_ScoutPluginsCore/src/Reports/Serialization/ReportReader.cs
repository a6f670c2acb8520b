/*
 * Decodes report messages from a DeserializationStream: build requests, status responses, data
 * requests, data responses carrying the report body, cancellations and render templates. Each
 * explicit interface Read wraps a private decoder in ReadNullableClass, and each decoder reads its
 * fields in the same order that ReportWriter writes them. Report bodies and settings are decoded
 * by the serializer that ReportSerializationController has registered for the report type, so the
 * type id must be read before them. The constructor flag decides whether settings are read inline
 * from the stream or as a separate byte array.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Reports.Targets.Serialization;

namespace Scout.Plugins.Core.Reports.Serialization
{
	/// <summary>
	/// Класс для десериализации сообщений на построение новых или текущих отчётов.
	/// </summary>
	public sealed class ReportReader :
		ICustomReader<ReportRequest>,
		ICustomReader<ReportResponse>,
		ICustomReader<ReportDataRequest>,
		ICustomReader<ReportDataResponse>,
		ICustomReader<ReportCancellationRequest>,
		ICustomReader<ReportRenderTemplate>
	{
		/// <summary>
		/// The flag is kept for settings decoding and is also passed to the targets reader, so
		/// targets and settings follow the same mode; the default false selects the byte-array path
		/// for settings.
		/// </summary>
		public ReportReader(bool noVersionControl = false)
		{
			_noVersionControl = noVersionControl;
			_reportTargetsReader = new ReportTargetsReader(noVersionControl);
		}

		#region ICustomReader<ReportRequest> Members

		ReportRequest ICustomReader<ReportRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadReportRequest);
		}

		ReportResponse ICustomReader<ReportResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadReportResponse);
		}

		ReportDataRequest ICustomReader<ReportDataRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadReportDataRequest);
		}

		ReportDataResponse ICustomReader<ReportDataResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadReportDataResponse);
		}

		ReportCancellationRequest ICustomReader<ReportCancellationRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadReportCancellationRequest);
		}

		public bool IsDesignModeEnabled
		{
			get { return false; }
		}

		ReportRenderTemplate ICustomReader<ReportRenderTemplate>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadRenderTemplate);
		}
		#endregion

		private ReportRequest ReadReportRequest(DeserializationStream stream)
		{
			// The type id is read first because the settings lambda below needs it to find the
			// registered serializer; this sequence must match ReportWriter.WriteReportRequest, or
			// every later field is misread.
			var reportTypeId = stream.ReadGuid();
			var period = stream.ReadDateTimeRange();
			// Priority travels as one byte, and the cast does not check that the value is a
			// defined ReportPriority member.
			var priority = (ReportPriority) stream.ReadByte();
			var targets = stream.ReadNullableClass(ReadReportTargets);
			var reportSettings = stream.ReadNullableClass(str => ReadReportTypedSettings(str, reportTypeId));
			var reportColumns = stream.ReadNullableClass(ReadReportColumns);
			var needServerSideRendering = stream.ReadBoolean();
			var customTimezoneOlsonId = stream.ReadString();
			var customCultureName = stream.ReadString();
			var customUiCultureName = stream.ReadString();

			return new ReportRequest
				{
					ReportTypeId = reportTypeId,
					Period = period,
					Priority = priority,
					ReportTargets = targets,
					ReportSettings = reportSettings,
					ReportColumns = reportColumns,
					NeedServerSideRendering = needServerSideRendering,
					CustomTimezoneOlsonId = customTimezoneOlsonId,
					CustomCultureName = customCultureName,
					CustomUiCultureName = customUiCultureName
				};
		}

		private static ReportResponse ReadReportResponse(DeserializationStream stream)
		{
			// The id and the error code are optional and go through ReadNullable; the status
			// travels as a single byte.
			var reportId = stream.ReadNullable(stream.ReadGuid);
			var status = (ReportStatus) stream.ReadByte();
			var errorCode = stream.ReadNullable(ReadErrorCode);
			var errorText = stream.ReadString();

			return new ReportResponse
				{
					ReportId = reportId,
					Status = status,
					ErrorCode = errorCode,
					ErrorText = errorText
				};
		}

		private static ReportDataRequest ReadReportDataRequest(DeserializationStream stream)
		{
			var reportId = stream.ReadGuid();

			var deviceSource = new ReportDataRequest
				{
					ReportId = reportId,
				};

			return deviceSource;
		}

		private ReportDataResponse ReadReportDataResponse(DeserializationStream stream)
		{
			// The type id is optional here, but ReadReport throws if a report body is present
			// without it.
			var reportTypeId = stream.ReadNullable(stream.ReadGuid);
			var reportId = stream.ReadGuid();
			var status = (ReportStatus) stream.ReadByte();
			var errorCode = stream.ReadNullable(ReadErrorCode);
			var errorText = stream.ReadString();
			// Target errors carry no nullable-class marker of their own, matching ReportWriter,
			// which writes them directly.
			var reportTargetErrors = ReadReportTargetErrors(stream);
			var report = stream.ReadNullableClass(() => ReadReport(stream, reportTypeId));
			var renderedReport = stream.ReadNullableClass(ReadRenderedReport);

			var response = new ReportDataResponse
				{
					ReportId = reportId,
					ReportTypeId = reportTypeId,
					Status = status,
					ErrorCode = errorCode,
					ErrorText = errorText,
					TargetErrors = reportTargetErrors,
					Report = report,
					ReportRenderResponse = renderedReport
				};

			return response;
		}

		private static ReportCancellationRequest ReadReportCancellationRequest(DeserializationStream stream)
		{
			var reportId = stream.ReadGuid();

			var request = new ReportCancellationRequest
				{
					ReportId = reportId
				};

			return request;
		}

		private static ReportRenderResponse ReadRenderedReport(DeserializationStream stream)
		{
			var data = stream.ReadByteArray();

			return new ReportRenderResponse
				{
					Data = data
				};
		}

		/// <summary>
		/// ReportWriter writes the data followed by a boolean flag, so both values are consumed
		/// here to keep the stream position aligned.
		/// </summary>
		private static ReportRenderTemplate ReadRenderTemplate(DeserializationStream stream)
		{
			var data = stream.ReadByteArray();
			var isTemplate = stream.ReadBoolean();

			return new ReportRenderTemplate
				{
					Data = data
				};
		}

		private static ReportErrorCode ReadErrorCode(DeserializationStream stream)
		{
			return (ReportErrorCode) stream.ReadByte();
		}

		/// <summary>
		/// Decoding needs the type id to find the report's serializer, and the body arrives as a
		/// separate byte array, so a missing type id or a null array raises SerializationException.
		/// </summary>
		private static IReport ReadReport(DeserializationStream stream, Guid? reportTypeId)
		{
			if (!reportTypeId.HasValue) throw new SerializationException("Получен отчёт с неизвестным типом");

			var payload = stream.ReadByteArray();

			if (payload == null) throw new SerializationException(string.Format("Отчёт типа {0} не зарегистрирован.", reportTypeId));

			var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId.Value);

			// An unregistered type is not an error: its bytes are kept in a RawReport, which
			// ReportWriter.WriteReport can write back unchanged for a type it does not know
			// either.
			if (serializer == null)
			{
				return new RawReport { Data = payload };
			}

			// A registered serializer that has no report reader is an error; in that case there is
			// no fallback to raw bytes.
			var reader = serializer.GetReportReader();
			if (reader == null) throw new SerializationException(string.Format("Десериализатор отчёта типа {0} не зарегистрирован.", reportTypeId));

			return CustomSerializer.Instance.Deserialize(reader, payload);
		}

		/// <summary>
		/// Targets and target errors share one ReportTargetsReader, created with the same
		/// version-control flag as this reader.
		/// </summary>
		private ReportTargetCollection ReadReportTargets(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<ReportTargetCollection>(_reportTargetsReader, stream);
		}

		private ReportTargetErrorInfoCollection ReadReportTargetErrors(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<ReportTargetErrorInfoCollection>(_reportTargetsReader, stream);
		}

		private ReportColumnCollection ReadReportColumns(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<ReportColumnCollection>(_columnsReader, stream);
		}

		/// <summary>
		/// Entry point for reading settings outside a ReportRequest; it adds the nullable-class
		/// wrapper around the same typed decoding, mirroring ReportWriter.WriteReportSettings.
		/// </summary>
		public IReportSettings ReadReportSettings(DeserializationStream stream, Guid reportTypeId)
		{
			return stream.ReadNullableClass(() => ReadReportTypedSettings(stream, reportTypeId));
		}

		private IReportSettings ReadReportTypedSettings(DeserializationStream stream, Guid reportTypeId)
		{

			// Without version control the settings are decoded inline from this stream, with no
			// enclosing byte array, so there are no bytes to keep and an unregistered type throws.
			if (_noVersionControl)
			{
				var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);

				if (serializer == null)
					throw new SerializationException(string.Format("Отчёт типа {0} не зарегистрирован.", reportTypeId));

				var reader = serializer.GetSettingsReader();

			    if (reader == null)
			        throw new SerializationException(string.Format("Десериализатор настроек отчёта типа {0} не зарегистрирован.",
			                                                       reportTypeId));

			    return CustomSerializer.Instance.Deserialize(reader, stream);
			}

			// With version control the settings are a byte array read before the serializer
			// lookup, so the stream stays aligned even for an unregistered type, whose bytes are
			// kept as RawReportSettings.
			var payload = stream.ReadByteArray();
			var versionedSerializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);

			if (versionedSerializer == null)
			    return new RawReportSettings {Data = payload};


		    var versionedReader = versionedSerializer.GetSettingsReader();

		    if (versionedReader == null)
		        throw new SerializationException(string.Format("Десериализатор настроек отчёта типа {0} не зарегистрирован.", reportTypeId));

		    return CustomSerializer.Instance.Deserialize(versionedReader, payload);
		}

		/// <summary>
		/// One columns reader is reused for every ReportRequest that this instance reads.
		/// </summary>
		private readonly ReportColumnsReader _columnsReader = new ReportColumnsReader();

		private readonly ReportTargetsReader _reportTargetsReader;

		private readonly bool _noVersionControl;
	}

}
