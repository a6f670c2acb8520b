using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.Serialization.V3
{
    /// <summary>Класс для десериализации данных из бинарного потока клиента плагина.</summary>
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
        ICustomReader<ReportCancellationRequest2>
    {
        /// <summary>
        /// One reader instance is created per report reader and reused for every settings template
        /// message; the false argument is passed to its constructor as is.
        /// </summary>
        readonly ReportSettingsTemplateReader _reportSettingsTemplateReader = new ReportSettingsTemplateReader(false);
        
        ReportRequest ICustomReader<ReportRequest>.Read(DeserializationStream stream)
        {
            // Each entry point goes through ReadNullableClassWithVersion, which supplies the
            // version byte passed to the private readers, so the version and null handling stay
            // outside the field layout.
            return stream.ReadNullableClassWithVersion(ReadReportRequest);
        }

        ReportResponse ICustomReader<ReportResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportResponse);
        }
        
        ReportCancellationRequest ICustomReader<ReportCancellationRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportCancellationRequest);
        }
        
        ReportCancellationRequest2 ICustomReader<ReportCancellationRequest2>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportCancellationRequest2);
        }

        ReportDataDto ICustomReader<ReportDataDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportDataResponse);
        }

        ReportRenderTemplate ICustomReader<ReportRenderTemplate>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadRenderTemplate);
        }

        ReportServerConfigurationDto ICustomReader<ReportServerConfigurationDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportServerConfigurationDto);
        }

        ReportStatusResponse ICustomReader<ReportStatusResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportStatusResponse);
        }

        ReportRenderResponse ICustomReader<ReportRenderResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportRenderData);
        }

        ReportStatusCollectionResponse ICustomReader<ReportStatusCollectionResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportStatusCollectionResponse);
        }

        ReportInfoCollectionResponse ICustomReader<ReportInfoCollectionResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportInfoCollectionResponse);
        }

        /// <summary>Читает класс с данными о результатах отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных об отчёте.</param>
        /// <returns>Ответ с данными о результатах отчёта.</returns>
        private ReportRenderResponse ReadReportRenderData(DeserializationStream stream, byte version)
        {
            // Only version 3 is accepted; any other version throws NotSupportedException before
            // any payload bytes are read.
            if (version == 3)
                return new ReportRenderResponse(stream.ReadByteArray());
            else
                throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }
        
        /// <summary>Читает данные статуса отчёта.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных об отчёте.</param>
        /// <returns>Ответ с данными о статусе отчёта.</returns>
        private ReportStatusResponse ReadReportStatusResponse(DeserializationStream stream, byte version)
        {
            if (version == 3)
                return ReadReportStatusResponseV2(stream);
            else
                throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }
        
        /// <summary>
        /// This layout of a GUID followed by a status byte is shared by the single status response
        /// and by each item of the status collection, so changing it changes both messages.
        /// </summary>
        private ReportStatusResponse ReadReportStatusResponseV2(DeserializationStream stream)
        {
            Guid id = stream.ReadGuid();
            // The status is one byte cast to the enum, which limits it to values 0 to 255.
            ReportStatus status = (ReportStatus)stream.ReadByte();

            return new ReportStatusResponse(id, status);
        }
        
        /// <summary>Читает данные статусов отчётов.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных об отчётах.</param>
        /// <returns>Ответ с данными о статусах отчётов.</returns>
        private ReportStatusCollectionResponse ReadReportStatusCollectionResponse(DeserializationStream stream, byte version)
        {
            if (version == 3)
            {
                // The collection itself may be null on the wire, while each item is read with the
                // shared status layout and no per-item null marker.
                return new ReportStatusCollectionResponse(
                    stream.ReadNullableCollection<ReportStatusResponse>(ReadReportStatusResponseV2));
            }
            
            throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }

        /// <summary>Читает данные о расположении сервера отчётов из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных о расположении сервера отчётов.</param>
        /// <returns>Данные о расположении сервера отчётов.</returns>
        static private ReportServerConfigurationDto ReadReportServerConfigurationDto(DeserializationStream stream, byte version)
        {
            if (version == 3)
            {
                // The data source types are read as a collection that has no null form here,
                // unlike the status and report info collections.
                return new ReportServerConfigurationDto(
                    stream.ReadCollection(ReadReportDataSourceType));
            }
            
            throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }

        static private ReportDataSourceType ReadReportDataSourceType(DeserializationStream stream)
        {
            return (ReportDataSourceType)stream.ReadByte();
        }

        /// <summary>Читает данные шаблона для отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных о шаблона для отчёта.</param>
        /// <returns>Данные о шаблоне для отчёта.</returns>
        static private ReportRenderTemplate ReadRenderTemplate(DeserializationStream stream, byte version)
        {
            if (version == 3)
            {
                return new ReportRenderTemplate(stream.ReadByteArray());
            }
            
            throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }

        /// <summary>Читает данные ответа с данными отчётом из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные</param>
        /// <param name="version">Версия представления данных об ответе.</param>
        /// <returns>Данные об ответе.</returns>
        private ReportDataDto ReadReportDataResponse(DeserializationStream stream, byte version)
        {
            if (version == 3)
            {
                Guid id = stream.ReadGuid();
                // The parent id is optional and carries its own null marker, while the report id
                // that precedes it is always present.
                Guid? parentId = stream.ReadNullable(stream.ReadGuid);
                ReportStatus status = (ReportStatus)stream.ReadByte();
                // The error code is optional; when present it is one byte read by ReadErrorCode.
                ReportErrorCode? code = stream.ReadNullable(ReadErrorCode);
                string info = stream.ReadString();
                // The target error collection may be null, in which case no item count follows.
                ReportTargetErrorCollectionDto errors = stream.ReadNullableClass(ReadTargetErrorCollection);
                // The report data is the last field, so any new field must be added before or
                // after it consistently on both writer and reader sides.
                var data = stream.ReadByteArray();

                return new ReportDataDto(id, parentId, status, code, info, errors, data);
            }
            throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }

        /// <summary>Читает набор ошибок построения отчётов по целям из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Набор ошибок построения отчётов по целям.</returns>
        static private ReportTargetErrorCollectionDto ReadTargetErrorCollection(DeserializationStream stream)
        {
            return new ReportTargetErrorCollectionDto(stream.ReadCollection(ReadTargetError));
        }

        /// <summary>Читает данные об ошибке построения отчёта по цели из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Данные об ошибке построения отчёта.</returns>
        static private ReportTargetErrorDto ReadTargetError(DeserializationStream stream)
        {
            // Target ids in errors are strings, unlike target identifiers in requests, which are
            // 32-bit integers.
            string id = stream.ReadString();
            ReportTargetErrorCode code = (ReportTargetErrorCode)stream.ReadByte();
            string info = stream.ReadString();

            return new ReportTargetErrorDto(id, code, info);
        }

        /// <summary>Читает класс с данными об отчёте из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных об отчёте.</param>
        /// <returns>Ответ с данными об отчёте.</returns>
        static private ReportResponse ReadReportResponse(DeserializationStream stream, byte version)
        {
            if (version == 3)
            {
                // In a report response the id itself is optional, because a response can carry
                // only a status and error information.
                Guid? id = stream.ReadNullable(stream.ReadGuid);
                ReportStatus status = (ReportStatus) stream.ReadByte();
                ReportErrorCode? code = stream.ReadNullable(ReadErrorCode);
                string info = stream.ReadString();

                return new ReportResponse(id, status, code, info);
            }
            throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }
        
        /// <summary>Читает класс данных шаблона настроек отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных о запросе.</param>
        /// <returns>Данные шаблона настроек отчёта</returns>
        private ReportSettingsTemplateDto ReadReportSettingsTemplateDto(DeserializationStream stream,
            byte version)
        {
            // The shared settings template reader reads straight from the outer stream after the
            // version byte has been consumed by the wrapper.
            return new ReportSettingsTemplateDto(_reportSettingsTemplateReader?.Read(stream));
        }

        ReportSettingsTemplateDto ICustomReader<ReportSettingsTemplateDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportSettingsTemplateDto);
        }

        /// <summary>Читает запрос данных шаблона настроек отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных о запросе.</param>
        /// <returns>Данные запроса шаблона настроек отчёта</returns>
        private ReportSettingsTemplateRequest ReadReportSettingsTemplateRequest(DeserializationStream stream,
            byte version)
        {
            // The template id comes before the user id; both are always present and have no null
            // marker.
            Guid templateId = stream.ReadGuid();
            Guid userId = stream.ReadGuid();

            return new ReportSettingsTemplateRequest(templateId, userId);
        }

        ReportSettingsTemplateRequest ICustomReader<ReportSettingsTemplateRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReportSettingsTemplateRequest);
        }

        /// <summary>Читает информации о всех типах отчётов и шаблонов из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия данных.</param>
        /// <returns>Данные информации о всех типах отчётов и шаблонов.</returns>
        private ReportInfoCollectionResponse ReadReportInfoCollectionResponse(DeserializationStream stream, byte version)
        {
            if (version == 3)
            {
                return new ReportInfoCollectionResponse(stream.ReadNullableCollection(ReadReportInfoDtoV3));
            }
            throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }

        /// <summary>Читает информацию о типе отчёта и шаблоне из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Данные информации о типе отчёта и шаблоне.</returns>
        private ReportInfoDto ReadReportInfoDtoV3(DeserializationStream stream)
        {
            // The type id is read last although it is passed ninth to the constructor, and the
            // data sources are read before the two booleans although passed after them.
            Guid id = stream.ReadGuid();
            string name = stream.ReadString();
            string description = stream.ReadString();
            ReportTargetInfoCollection targets = stream.ReadNullableClass(ReadReportTargetInfoCollection);
            IReadOnlyList<ReportDataSourceType> dataSources = stream.ReadCollection(ReadReportDataSourceType);
            bool supportsSchedule = stream.ReadBoolean();
            bool supportsDataFilter = stream.ReadBoolean();
            // Both the single settings template and the list of templates use the same two-field
            // item layout of GUID and name, each with its own null marker.
            var settingsTemplate = stream.ReadNullableClass(ReadReportSettingsTemplateInfo);
            var settingTemplates = stream.ReadNullableCollection(ReadReportSettingsTemplateInfo);
            Guid typeId = stream.ReadGuid();

            return new ReportInfoDto(id, name, description, targets, supportsSchedule, supportsDataFilter, dataSources, settingsTemplate,typeId, settingTemplates);
        }

        /// <summary>Читает информацию о шаблоне настроек отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Данные информации о шаблоне настроек отчёта.</returns>
        private ReportSettingsTemplateInfo ReadReportSettingsTemplateInfo(DeserializationStream stream)
        {
            Guid id = stream.ReadGuid();
            string name = stream.ReadString();
            return new ReportSettingsTemplateInfo(id, name);
        }

        /// <summary>Читает информацию о возможных целях построения отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Данные информации о возможных целях построения отчёта.</returns>
        private ReportTargetInfoCollection ReadReportTargetInfoCollection(DeserializationStream stream)
        {
            // Target info items are read into an array, and the collection as a whole may be null
            // as read by the caller.
            return new ReportTargetInfoCollection(stream.ReadArray(ReadReportTargetInfo));
        }

        /// <summary>Читает информацию о возможной цели построения отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Данные информации о возможной цели построения отчёта.</returns>
        private ReportTargetInfo ReadReportTargetInfo(DeserializationStream stream)
        {
            var type = (ReportTargetType) stream.ReadByte();
            var cardinality = (ReportTargetCardinality) stream.ReadByte();

            return new ReportTargetInfo(type, cardinality);
        }

        /// <summary>Читает запрос данных об отчёте из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="version">Версия представления данных о запросе.</param>
        /// <returns>Данные запроса отчёта.</returns>
        private ReportRequest ReadReportRequest(DeserializationStream stream, byte version)
        {
            if (version == 3)
            {
                return ReadReportRequestV1(stream);
            }
            throw new NotSupportedException(string.Format("Unsupported version: {0}", version));
        }

        /// <summary>Читает запрос данных об отчёте из бинарного потока.</summary>
        /// <param name="stream">Бинарный потока из которого нужно прочитать данные.</param>
        /// <returns>Данные запроса отчёта.</returns>
        private ReportRequest ReadReportRequestV1(DeserializationStream stream)
        {
            // Field order here is the wire order; reordering any read, even between two bytes,
            // misaligns every later field. The priority comes third on the wire but is passed
            // eighth to the constructor.
            Guid reportTypeId = stream.ReadGuid();
            DateTimeRange dataRange = stream.ReadDateTimeRange();
            ReportPriority priority = (ReportPriority)stream.ReadByte();
            ReportTargetCollectionDto target = stream.ReadNullableClass(ReadTargets);

            // The settings are read with the report type id read at the start of this method, so
            // the id must stay ahead of the settings in the stream order; the lambda captures it
            // for the nested reader.
            IReportSettings settings = stream.ReadNullableClass(str => ReadReportTypedSettings(str, reportTypeId));
            ReportColumnCollectionDto columns = stream.ReadNullableClass(ReadColumnCollection);
            
            // The data source type and format are single bytes cast to enums without range checks,
            // so an unknown byte value yields an undefined enum member rather than an error.
            ReportDataSourceType dataSourceType = (ReportDataSourceType)stream.ReadByte();
            ReportRenderFormat format = (ReportRenderFormat)stream.ReadByte();
            string reportFileName = stream.ReadString();
            string clientMachineName = stream.ReadString();
            string clientAssemblyVersion = stream.ReadString();

            return new ReportRequest(reportTypeId, dataRange, target, settings, columns, dataSourceType, format, priority, reportFileName, clientMachineName, clientAssemblyVersion);
        }

        /// <summary>Читает данные о целях построения отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Данные о целях построения отчёта.</returns>
        private static ReportTargetCollectionDto ReadTargets(DeserializationStream stream)
        {
            // Target type and cardinality are each one byte, in this order, matching the layout
            // read for target info.
            var targetType = (ReportTargetType)stream.ReadByte();
            var cardinality = (ReportTargetCardinality)stream.ReadByte();

            var targetInfo = new ReportTargetInfoDto(targetType, cardinality);
            // Each identifier is a 32-bit integer read by the stream's own reader.
            var identifiers = stream.ReadCollection(stream.ReadInt32);

            return new ReportTargetCollectionDto(targetInfo, identifiers);
        }

        /// <summary>Читает данные коллекции колонок из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Данные коллекции колонок.</returns>
        private static ReportColumnCollectionDto ReadColumnCollection(DeserializationStream stream)
        {
            // Each column has a name, a title and an orderable flag in that order.
            return new ReportColumnCollectionDto(stream.ReadCollection(ReadColumn));
        }

        /// <summary>Читает данные клонки из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Данные клонки.</returns>
        private static ReportColumnDto ReadColumn(DeserializationStream stream)
        {
            string name = stream.ReadString();
            string title = stream.ReadString();
            bool orderable = stream.ReadBoolean();

            return new ReportColumnDto(name, title, orderable);
        }

        /// <summary>Читает настройки отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <param name="reportTypeId">Тип отчёта.</param>
        /// <returns>Настройки отчёта.</returns>
        private IReportSettings ReadReportTypedSettings(DeserializationStream stream, Guid reportTypeId)
        {
            // The byte array is read before the serializer is looked up, so the stream moves past
            // the settings block whether they are decoded, kept raw or rejected.
            var data = stream.ReadByteArray();
            var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);
            // With no serializer registered for this report type, the bytes are kept unchanged as
            // raw settings rather than failing, so a request for an unknown type still reads to
            // the end.
            if (serializer == null)
                return new RawReportSettings
                {
                    Data = data,
                };

            var reader = serializer.GetSettingsReader();
            // A serializer that exists but has no settings reader is treated as an error, unlike a
            // missing serializer, and the whole request read stops with this exception.
            if (reader == null)
                throw new SerializationException(string.Format("Десериализатор настроек отчёта типа {0} не зарегистрирован.", reportTypeId));

            // The settings are decoded from their own byte array rather than from the outer
            // stream, so a reader that consumes too few or too many bytes cannot shift the fields
            // that follow.
            return CustomSerializer.Instance.Deserialize(reader, data);
        }

        /// <summary>Читает код ошибки запроса отчёта из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные.</param>
        /// <returns>Код ошибки запроса отчёта.</returns>
        private static ReportErrorCode ReadErrorCode(DeserializationStream stream)
        {
            return (ReportErrorCode)stream.ReadByte();
        }

        /// <summary>Читает запрос к отмену генерируемых отчётов из бинарного потока.</summary>
        /// <param name="stream">Бинарный поток из которого нужно прочитать данные</param>
        /// <param name="version">Версия представления данных о запросе.</param>
        /// <returns>Данные запроса к отмену генерируемых отчётов.</returns>
        private static ReportCancellationRequest ReadReportCancellationRequest(DeserializationStream stream, byte version)
        {
            // A cancellation request holds only one GUID after the version byte.
            return new ReportCancellationRequest(stream.ReadGuid());
        }
        
        private static ReportCancellationRequest2 ReadReportCancellationRequest2(DeserializationStream stream, byte version)
        {
            // The second form of cancellation carries the target id first and the report id
            // second; swapping them would read each id into the other field.
            Guid targetId = stream.ReadGuid();
            Guid reportId = stream.ReadGuid();

            return new ReportCancellationRequest2(targetId, reportId);
        }
    }
}
