/*
 * Encodes the same report messages that ReportReader decodes, writing each field in the order the
 * reader consumes it. Public Write overloads add a null marker through WriteNullableClass and then
 * delegate to private writers. Report bodies and settings are first serialized into a byte array
 * by the writer that ReportSerializationController has registered for the report type. For an
 * unregistered type, only the raw wrapper objects can be written, and their stored bytes pass
 * through unchanged. Targets and columns go through shared ReportTargetsWriter and
 * ReportColumnsWriter instances.
 */
using System;
using System.Runtime.Serialization;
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
	/// Класс для сериализации сообщений на построение новых или текущих отчётов.
	/// </summary>
	public class ReportWriter :
		ICustomWriter<ReportRequest>,
		ICustomWriter<ReportResponse>,
		ICustomWriter<ReportDataRequest>,
		ICustomWriter<ReportDataResponse>,
		ICustomWriter<ReportCancellationRequest>,
		ICustomWriter<ReportRenderTemplate>
	{
		#region ICustomWriter<ReportRequest> Members

		/// <summary>
		/// These are public overloads, unlike ReportReader's explicit implementations; each writes
		/// a null marker through WriteNullableClass before the body, and ReportReader reads that
		/// marker back with ReadNullableClass.
		/// </summary>
		public void Write(SerializationStream stream, ReportRequest request)
		{
			stream.WriteNullableClass(request, WriteReportRequest);
		}

		public void Write(SerializationStream stream, ReportResponse response)
		{
			stream.WriteNullableClass(response, WriteReportResponse);
		}

		public void Write(SerializationStream stream, ReportDataRequest request)
		{
			stream.WriteNullableClass(request, WriteReportDataRequest);
		}

		public void Write(SerializationStream stream, ReportDataResponse response)
		{
			stream.WriteNullableClass(response, WriteReportDataResponse);
		}

		public void Write(SerializationStream stream, ReportCancellationRequest request)
		{
			stream.WriteNullableClass(request, WriteReportCancellationRequest);
		}

		/// <summary>
		/// Серилизует ReportRenderTemplate в потоке.
		/// </summary>
		public void Write(SerializationStream stream, ReportRenderTemplate response)
		{
			stream.WriteNullableClass(response, WriteReportRenderTemplate);
		}
		#endregion

		/// <summary>
		/// The field order here must match ReportReader.ReadReportRequest one for one; the settings
		/// lambda captures ReportTypeId so that the settings writer is chosen by report type.
		/// </summary>
		private void WriteReportRequest(SerializationStream stream, ReportRequest request)
		{
			stream.Write(request.ReportTypeId);
			stream.Write(request.Period);
			stream.Write((byte) request.Priority);
			stream.WriteNullableClass(request.ReportTargets, WriteTargets);
			stream.WriteNullableClass(request.ReportSettings, (str, settings) => WriteReportTypedSettings(str, request.ReportTypeId, settings));
			stream.WriteNullableClass(request.ReportColumns, WriteColumns);
			stream.Write(request.NeedServerSideRendering);
			stream.Write(request.CustomTimezoneOlsonId);
			stream.Write(request.CustomCultureName);
			stream.Write(request.CustomUiCultureName);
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
			stream.WriteNullable(response.ReportId, stream.Write);
			stream.Write((byte) response.Status);
			stream.WriteNullable(response.ErrorCode, WriteErrorCode);
			stream.Write(response.ErrorText);
		}

		private void WriteReportDataResponse(SerializationStream stream, ReportDataResponse response)
		{
			stream.WriteNullable(response.ReportTypeId, stream.Write);
			stream.Write(response.ReportId);
			stream.Write((byte) response.Status);
			stream.WriteNullable(response.ErrorCode, WriteErrorCode);
			stream.Write(response.ErrorText);
			// Target errors are written without a nullable-class marker, and ReportReader reads
			// them the same way.
			WriteTargetErrors(stream, response.TargetErrors);
			// The report body needs ReportTypeId; WriteReport throws if it is null.
			stream.WriteNullableClass(response.Report, report => WriteReport(stream, response.ReportTypeId, report));
			stream.WriteNullableClass(response.ReportRenderResponse, WriteRenderedReport);
		}

		private static void WriteErrorCode(SerializationStream stream, ReportErrorCode errorCode)
		{
			stream.Write((byte) errorCode);
		}

		private static void WriteRenderedReport(SerializationStream stream, ReportRenderResponse reportRenderResult)
		{
			stream.Write(reportRenderResult.Data);
		}

		/// <summary>
		/// ReportReader.ReadRenderTemplate reads the data and then a boolean, so the constant flag
		/// must stay after the data.
		/// </summary>
		private static void WriteReportRenderTemplate(SerializationStream stream, ReportRenderTemplate reportRenderTemplate)
		{
			stream.Write(reportRenderTemplate.Data);
			stream.Write(false); // Оставлено для совместимости
		}

		private void WriteTargets(SerializationStream stream, ReportTargetCollection reportTargets)
		{
			CustomSerializer.Instance.Serialize<ReportTargetCollection>(_targetsWriter, stream, reportTargets);
		}

		private void WriteTargetErrors(SerializationStream stream, ReportTargetErrorInfoCollection reportTargets)
		{
			CustomSerializer.Instance.Serialize<ReportTargetErrorInfoCollection>(_targetsWriter, stream, reportTargets);
		}

		private void WriteColumns(SerializationStream stream, ReportColumnCollection reportColumns)
		{
			CustomSerializer.Instance.Serialize<ReportColumnCollection>(_columnsWriter, stream, reportColumns);
		}

		/// <summary>
		/// There are three outcomes. A missing type id throws. An unregistered type accepts only a
		/// RawReport and writes its stored bytes. A registered type serializes the report with its
		/// own writer into a separate byte array and writes that. A RawReport that ReportReader
		/// produced for an unknown type therefore passes through unchanged.
		/// </summary>
		private static void WriteReport(SerializationStream stream, Guid? reportTypeId, IReport report)
		{
			if (!reportTypeId.HasValue) throw new SerializationException(string.Format("Построен отчёт с неизвестным типом {0}", report.GetType().Name));

			var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId.Value);

			if (serializer == null)
			{
				var raw = report as RawReport;

				if (raw == null)
					throw new SerializationException(string.Format("Отчёт типа {0} не зарегистрирован.", reportTypeId));

				stream.WriteArray(raw.Data, stream.Write);

				return;
			}

			var writer = serializer.GetReportWriter();

			if (writer == null) throw new SerializationException(string.Format("Сериализатор для отчёта типа {0} не зарегистрирован.", reportTypeId));

			// Serializing into a separate buffer first keeps the report's encoding self-contained
			// inside one array entry of the outer stream.
			var payload = CustomSerializer.Instance.Serialize(writer, report).ToByteArray();

			stream.WriteArray(payload, stream.Write);
		}

		/// <summary>
		/// Counterpart of ReportReader.ReadReportSettings: a nullable-class marker followed by the
		/// typed settings bytes.
		/// </summary>
		public void WriteReportSettings(SerializationStream stream, Guid reportTypeId, IReportSettings settings)
		{
			stream.WriteNullableClass(settings, data => WriteReportTypedSettings(stream, reportTypeId, data));
		}

		/// <summary>
		/// Settings always leave as a single byte array, whether taken from RawReportSettings or
		/// produced by the registered writer; ReportReader's version-controlled path reads one byte
		/// array before looking up the serializer.
		/// </summary>
		private static void WriteReportTypedSettings(SerializationStream stream, Guid reportTypeId, IReportSettings settings)
		{
			var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);

			if (serializer == null)
			{
				var raw = settings as RawReportSettings;
			    if (raw == null)
			        throw new SerializationException(string.Format("Отчёт типа {0} не зарегистрирован.", reportTypeId));

			    stream.Write(raw.Data);
			    return;
			}

			var writer = serializer.GetSettingsWriter();

			// A registered type without a settings writer is an error; once a serializer exists
			// there is no raw fallback.
			if (writer == null) throw new SerializationException(string.Format("Сериализатор для настрок отчёта типа {0} не зарегистрирован.", reportTypeId));

			var payload = CustomSerializer.Instance.Serialize(writer, settings).ToByteArray();
			stream.Write(payload);
		}

		/// <summary>
		/// Both writers are created once per ReportWriter and reused for every message.
		/// </summary>
		private readonly ReportColumnsWriter _columnsWriter = new ReportColumnsWriter();
		private readonly ReportTargetsWriter _targetsWriter = new ReportTargetsWriter();
	}
}
