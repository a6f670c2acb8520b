/*
 * Decodes scheduled-report create and update requests and lists of scheduled tasks from a
 * DeserializationStream, with one explicit ICustomReader implementation for each of six types.
 * Each Read entry point hands off to a method that, for versioned types, branches on a version
 * byte to a per-version method. That method reads every field in a fixed order. All per-version
 * methods share helpers for target collections, settings templates, columns, the scheduling period
 * and the period-specific time settings. The reader keeps no state and everything moves through
 * the stream, so each field must be read in exactly the order its bytes were written.
 */
namespace Scout.Plugins.Core.Reports.Scheduling.Serialization
{
    using System;
    using System.Runtime.Serialization;

    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Reports.Rendering;
    using Scout.Plugins.Core.Reports.Serialization;
    using Scout.Plugins.Core.Reports.Settings;
    using Scout.Plugins.Core.Reports.Targets;

    /// <summary>
    /// Reads scheduled report requests and task collections from a deserialization stream.
    /// </summary>
    public class ReportSchedulingReader :
        ICustomReader<ScheduledReportCreateTaskRequest>, ICustomReader<ScheduledReportUpdateTaskRequest>,
        ICustomReader<ScheduledReportTaskDtoCollection>,
        ICustomReader<ScheduledReportCreateTaskRequestV2>, ICustomReader<ScheduledReportUpdateTaskRequestV2>,
        ICustomReader<ScheduledReportTaskDtoCollectionV2>
    {
        /// <summary>
        /// ReadNullableClassWithVersion supplies the version byte to
        /// ReadCreateReportScheduledTaskRequest, which accepts only version 1.
        /// </summary>
        ScheduledReportCreateTaskRequest ICustomReader<ScheduledReportCreateTaskRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(this.ReadCreateReportScheduledTaskRequest);
        }

        ScheduledReportUpdateTaskRequest ICustomReader<ScheduledReportUpdateTaskRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(this.ReadUpdateReportScheduledTaskRequest);
        }

        /// <summary>
        /// The V1 task collection has no version byte and is read through the plain nullable
        /// wrapper, unlike its V2 counterpart below.
        /// </summary>
        ScheduledReportTaskDtoCollection ICustomReader<ScheduledReportTaskDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(this.ReadScheduledReportTaskDtoCollection);
        }

        ScheduledReportCreateTaskRequestV2 ICustomReader<ScheduledReportCreateTaskRequestV2>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(this.ReadCreateReportScheduledTaskRequestV2);
        }

        ScheduledReportUpdateTaskRequestV2 ICustomReader<ScheduledReportUpdateTaskRequestV2>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(this.ReadUpdateReportScheduledTaskRequestV2);
        }

        /// <summary>
        /// Here the version byte is read directly, before any null marker. A version of 0 stands
        /// for a null collection. Only version 2 has a further null marker after the version byte.
        /// </summary>
        ScheduledReportTaskDtoCollectionV2 ICustomReader<ScheduledReportTaskDtoCollectionV2>.Read(DeserializationStream stream)
        {
            var version = stream.ReadByte();

            return this.ReadScheduledReportTaskDtoCollectionV2(stream, version);
        }

        /// <summary>
        /// Only version 1 is understood. Any other value throws SerializationException instead of
        /// reading the bytes with the wrong layout.
        /// </summary>
        private ScheduledReportCreateTaskRequest ReadCreateReportScheduledTaskRequest(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return this.ReadCreateReportScheduledTaskRequestV1(stream);
            }

            throw new SerializationException();
        }

        private ScheduledReportCreateTaskRequest ReadCreateReportScheduledTaskRequestV1(DeserializationStream stream)
        {
            // Field order is name, targets, templates, period, period settings, format, To list,
            // Cc list, subject, message text, footer. It must match the byte layout exactly.
            var taskName = stream.ReadString();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            // The period has to be read before its settings, because its value chooses which
            // layout ReadTimeSettings decodes.
            var schedulingPeriod = ReadSchedulingPeriod(stream);

            // The lambda captures the period read just above. For example, with Weekly it reads an
            // Int32 day and then a TimeSpan. With a period outside the switch it reads nothing and
            // yields null.
            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            // A byte cast to an enum is not checked, so an undefined value passes through
            // unchanged.
            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            // The To and Cc lists are each a nullable collection of strings, read one after the
            // other.
            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();

            var request = new ScheduledReportCreateTaskRequest(
                taskName,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter);

            return request;
        }

        /// <summary>
        /// Versions 1 and 2 share the same leading layout. Version 2 appends one trailing nullable
        /// Guid.
        /// </summary>
        private ScheduledReportCreateTaskRequestV2 ReadCreateReportScheduledTaskRequestV2(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return this.ReadCreateReportScheduledTaskRequestV2V1(stream);
            }

            if (version == 2)
            {
                return this.ReadCreateReportScheduledTaskRequestV2V2(stream);
            }

            throw new SerializationException();
        }

        /// <summary>
        /// This differs from the V1 create layout only by a leading uid string and an enabled flag
        /// read after the name. The id argument is null because version 1 carries no id.
        /// </summary>
        private ScheduledReportCreateTaskRequestV2 ReadCreateReportScheduledTaskRequestV2V1(DeserializationStream stream)
        {
            var taskUid = stream.ReadString();
            var taskName = stream.ReadString();
            var taskEnabled = stream.ReadBoolean();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            var schedulingPeriod = ReadSchedulingPeriod(stream);

            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();

            return new ScheduledReportCreateTaskRequestV2(
                taskUid,
                taskName,
                taskEnabled,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter,
                null);
        }

        /// <summary>
        /// The layout is the same as version 1 of this request, plus a final nullable Guid.
        /// </summary>
        private ScheduledReportCreateTaskRequestV2 ReadCreateReportScheduledTaskRequestV2V2(DeserializationStream stream)
        {
            var taskUid = stream.ReadString();
            var taskName = stream.ReadString();
            var taskEnabled = stream.ReadBoolean();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            var schedulingPeriod = ReadSchedulingPeriod(stream);

            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();
            // This is the last field and exists only in version 2. Reading it for a version 1
            // payload would consume bytes that belong to whatever follows.
            var id = stream.ReadNullable(stream.ReadGuid);

            return new ScheduledReportCreateTaskRequestV2(
                taskUid,
                taskName,
                taskEnabled,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter,
                id);
        }

        /// <summary>
        /// The target info is read without a null marker. The uid list is a non-nullable collection
        /// of Int32 values.
        /// </summary>
        private ScheduledReportTargetCollectionDto ReadScheduledReportTargetCollectionDto(DeserializationStream stream)
        {
            var targets = this.ReadScheduledReportTargetInfo(stream);
            var uidsCollection = stream.ReadCollection(stream.ReadInt32);

            return new ScheduledReportTargetCollectionDto(targets, uidsCollection);
        }

        private ScheduledReportTargetInfo ReadScheduledReportTargetInfo(DeserializationStream stream)
        {
            // Two unchecked byte-to-enum casts follow: the target type first, then the
            // cardinality.
            var targetType = (ReportTargetType)stream.ReadByte();
            var targetCardinality = (ReportTargetCardinality)stream.ReadByte();

            return new ScheduledReportTargetInfo(targetType, targetCardinality);
        }

        /// <summary>
        /// A settings template is read in this order: id, report type id, name, typed settings,
        /// columns, data source type, query, procedure and table info.
        /// </summary>
        private ScheduledReportSettingsTemplateData ReadScheduledReportSettingsTemplateData(DeserializationStream stream)
        {
            var id = stream.ReadGuid();
            // The report type id must be read before the settings, because the settings lambda
            // uses it to pick a serializer.
            var reportTypeId = stream.ReadGuid();
            var name = stream.ReadString();
            // The settings are wrapped in a null marker and also handled as an empty byte array
            // inside ReadReportTypedSettings, so there are two ways of getting null.
            var settings = stream.ReadNullableClass(() => this.ReadReportTypedSettings(stream, reportTypeId));
            // Each column is a string id, a visibility flag and a string parameter value.
            var columns = stream.ReadNullableCollection(this.ReadScheduledReportColumnData);
            var dataSourceType = (ReportDataSourceType)stream.ReadByte();
            var dataSourceQuery = stream.ReadString();
            var dataSourceProcedure = stream.ReadString();
            var dataSourceTableInfo = stream.ReadString();

            return new ScheduledReportSettingsTemplateData(
                id,
                reportTypeId,
                name,
                settings,
                columns,
                dataSourceType,
                dataSourceQuery,
                dataSourceProcedure,
                dataSourceTableInfo);
        }

        private ScheduledReportColumnData ReadScheduledReportColumnData(DeserializationStream stream)
        {
            var id = stream.ReadString();
            var visible = stream.ReadBoolean();
            var parameterValue = stream.ReadString();

            return new ScheduledReportColumnData(id, visible, parameterValue);
        }

        /// <summary>
        /// Settings arrive as one self-contained byte array. Because the whole array is consumed
        /// first, any outcome below leaves the outer stream positioned correctly for the next
        /// template field. A null or empty array gives null. If there is no reader, or
        /// deserializing fails, the bytes are kept in a RawReportSettings.
        /// </summary>
        private IReportSettings ReadReportTypedSettings(DeserializationStream stream, Guid reportTypeId)
        {
            var data = stream.ReadByteArray();
            if (data == null || data.Length == 0)
            {
                return null;
            }

            // The serializer lookup can return null for a report type with no registration, and
            // the null-conditional operator then yields a null reader.
            var serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId);
            var reader = serializer?.GetSettingsReader();
            if (reader == null)
            {
                // An unknown report type keeps its bytes unchanged instead of failing the whole
                // request.
                return new RawReportSettings() { Data = data };
            }

            try
            {
                return CustomSerializer.Instance.Deserialize(reader, data);
            }
            catch (Exception)
            {
                return new RawReportSettings() { Data = data };
            }
        }

        /// <summary>
        /// Update requests without V2 accept only version 1 and throw for any other version.
        /// </summary>
        private ScheduledReportUpdateTaskRequest ReadUpdateReportScheduledTaskRequest(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return this.ReadUpdateReportScheduledTaskRequestV1(stream);
            }

            throw new SerializationException();
        }

        private ScheduledReportUpdateTaskRequest ReadUpdateReportScheduledTaskRequestV1(DeserializationStream stream)
        {
            // An update starts with an Int32 task id. The remaining fields follow the same order
            // as a V1 create request.
            var taskId = stream.ReadInt32();
            var taskName = stream.ReadString();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            var schedulingPeriod = ReadSchedulingPeriod(stream);

            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();

            var request = new ScheduledReportUpdateTaskRequest(
                taskId,
                taskName,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter);

            return request;
        }

        /// <summary>
        /// Versions 1 and 2 follow the same pattern as the V2 create request: version 2 adds only
        /// the trailing nullable Guid.
        /// </summary>
        private ScheduledReportUpdateTaskRequestV2 ReadUpdateReportScheduledTaskRequestV2(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return this.ReadUpdateReportScheduledTaskRequestV2V1(stream);
            }

            if (version == 2)
            {
                return this.ReadUpdateReportScheduledTaskRequestV2V2(stream);
            }

            throw new SerializationException();
        }

        private ScheduledReportUpdateTaskRequestV2 ReadUpdateReportScheduledTaskRequestV2V1(DeserializationStream stream)
        {
            // The Int32 task id comes first, then the uid string, the name and the enabled flag.
            // The fields after that match the V1 update layout.
            var taskId = stream.ReadInt32();
            var taskUid = stream.ReadString();
            var taskName = stream.ReadString();
            var taskEnabled = stream.ReadBoolean();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            var schedulingPeriod = ReadSchedulingPeriod(stream);

            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();

            // The final argument is null because version 1 of this request has no id field.
            return new ScheduledReportUpdateTaskRequestV2(
                taskId,
                taskUid,
                taskName,
                taskEnabled,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter,
                null);
        }

        /// <summary>
        /// This repeats version 1 of the V2 update and then reads the nullable Guid at the end.
        /// </summary>
        private ScheduledReportUpdateTaskRequestV2 ReadUpdateReportScheduledTaskRequestV2V2(DeserializationStream stream)
        {
            var taskId = stream.ReadInt32();
            var taskUid = stream.ReadString();
            var taskName = stream.ReadString();
            var taskEnabled = stream.ReadBoolean();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            var schedulingPeriod = ReadSchedulingPeriod(stream);

            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();
            var id = stream.ReadNullable(stream.ReadGuid);

            return new ScheduledReportUpdateTaskRequestV2(
                taskId,
                taskUid,
                taskName,
                taskEnabled,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter,
                id);
        }

        /// <summary>
        /// Two nullable collections of task DTOs are read, the schedule list before the history
        /// list, and both use the same element reader.
        /// </summary>
        private ScheduledReportTaskDtoCollection ReadScheduledReportTaskDtoCollection(DeserializationStream stream)
        {
            var asSchedule = stream.ReadNullableCollection(this.ReadScheduledReportTaskDto);
            var hasHistory = stream.ReadNullableCollection(this.ReadScheduledReportTaskDto);

            return new ScheduledReportTaskDtoCollection(asSchedule, hasHistory);
        }

        /// <summary>
        /// A task DTO places an Int32 creator id between the name and the targets. Otherwise it
        /// follows the V1 update layout.
        /// </summary>
        private ScheduledReportTaskDto ReadScheduledReportTaskDto(DeserializationStream stream)
        {
            var taskId = stream.ReadInt32();
            var taskName = stream.ReadString();
            var creatorId = stream.ReadInt32();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            var schedulingPeriod = ReadSchedulingPeriod(stream);

            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();

            return new ScheduledReportTaskDto(
                taskId,
                taskName,
                creatorId,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter);
        }

        private ScheduledReportTaskDtoCollectionV2 ReadScheduledReportTaskDtoCollectionV2(DeserializationStream stream, byte version)
        {
            // Only versions 1 and 2 decode a body. Versions 0 and any unlisted value return null
            // without reading further bytes, unlike the request readers, which throw.
            switch (version)
            {
                case 0:
                    return null;
                case 1:
                    // In version 1 the collections follow the version byte directly, with no null
                    // marker.
                    return this.ReadScheduledReportTaskDtoCollectionV2V1(stream);
                case 2:
                    // In version 2 a null marker comes between the version byte and the body.
                    return stream.ReadNullableClass(this.ReadScheduledReportTaskDtoCollectionV2V2);
                default:
                    return null;
            }
        }

        private ScheduledReportTaskDtoCollectionV2 ReadScheduledReportTaskDtoCollectionV2V1(DeserializationStream stream)
        {
            var asSchedule = stream.ReadNullableCollection(this.ReadScheduledReportTaskDtoV2V1);
            var hasHistory = stream.ReadNullableCollection(this.ReadScheduledReportTaskDtoV2V1);

            return new ScheduledReportTaskDtoCollectionV2(asSchedule, hasHistory);
        }

        /// <summary>
        /// A V2 task element reads the id, uid, name, enabled flag and creator id, then the shared
        /// middle fields, and ends with a creator uid string. The id is null because version 1 has
        /// none.
        /// </summary>
        private ScheduledReportTaskDtoV2 ReadScheduledReportTaskDtoV2V1(DeserializationStream stream)
        {
            var taskId = stream.ReadInt32();
            var taskUid = stream.ReadString();
            var taskName = stream.ReadString();
            var taskEnabled = stream.ReadBoolean();
            var creatorId = stream.ReadInt32();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            var schedulingPeriod = ReadSchedulingPeriod(stream);

            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();
            // The creator uid is read after the footer, not next to the creator id, so a change to
            // the layout has to keep it at the end.
            var creatorUid = stream.ReadString();

            return new ScheduledReportTaskDtoV2(
                taskId,
                taskUid,
                taskName,
                taskEnabled,
                creatorId,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter,
                creatorUid,
                null);
        }

        private ScheduledReportTaskDtoCollectionV2 ReadScheduledReportTaskDtoCollectionV2V2(DeserializationStream stream)
        {
            var asSchedule = stream.ReadNullableCollection(this.ReadScheduledReportTaskDtoV2V2);
            var hasHistory = stream.ReadNullableCollection(this.ReadScheduledReportTaskDtoV2V2);

            return new ScheduledReportTaskDtoCollectionV2(asSchedule, hasHistory);
        }

        /// <summary>
        /// This matches the version 1 element with one more trailing nullable Guid after the
        /// creator uid.
        /// </summary>
        private ScheduledReportTaskDtoV2 ReadScheduledReportTaskDtoV2V2(DeserializationStream stream)
        {
            var taskId = stream.ReadInt32();
            var taskUid = stream.ReadString();
            var taskName = stream.ReadString();
            var taskEnabled = stream.ReadBoolean();
            var creatorId = stream.ReadInt32();
            var targetAndHistory = stream.ReadNullableClass(this.ReadScheduledReportTargetCollectionDto);
            var templates = stream.ReadNullableCollection(this.ReadScheduledReportSettingsTemplateData);

            var schedulingPeriod = ReadSchedulingPeriod(stream);

            var schedulingPeriodSettings = stream.ReadNullableClass<ISchedulingPeriodSettings>(() => ReadTimeSettings(stream, schedulingPeriod));

            var reportFormat = (ReportRenderFormat)stream.ReadByte();

            var schedulingToList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingCcList = stream.ReadNullableCollection(stream.ReadString);
            var schedulingSubject = stream.ReadString();
            var schedulingMessageText = stream.ReadString();
            var schedulingMessageFooter = stream.ReadString();
            var creatorUid = stream.ReadString();
            // Only version 2 elements carry this Guid, and it is the last field of each element.
            var id = stream.ReadNullable(stream.ReadGuid);

            return new ScheduledReportTaskDtoV2(
                taskId,
                taskUid,
                taskName,
                taskEnabled,
                creatorId,
                targetAndHistory,
                templates,
                schedulingPeriod,
                schedulingPeriodSettings,
                reportFormat,
                schedulingToList,
                schedulingCcList,
                schedulingSubject,
                schedulingMessageText,
                schedulingMessageFooter,
                creatorUid,
                id);
        }

        /// <summary>
        /// The period is stored as a single byte and cast to the enum without a range check.
        /// </summary>
        private static SchedulingPeriod ReadSchedulingPeriod(DeserializationStream stream)
        {
            return (SchedulingPeriod)stream.ReadByte();
        }

        /// <summary>
        /// The period chooses how many bytes follow and of what kind. For example, Never reads two
        /// DateTimes and OneTime reads three. For an unlisted period the default case reads nothing
        /// and returns null.
        /// </summary>
        private static ISchedulingPeriodSettings ReadTimeSettings(DeserializationStream stream, SchedulingPeriod schedulingPeriod)
        {
            switch (schedulingPeriod)
            {
                case SchedulingPeriod.Never:
                    return ReadNeverTimeSettings(stream);
                case SchedulingPeriod.OneTime:
                    return ReadOneTimeSettings(stream);
                case SchedulingPeriod.Daily:
                    return ReadDailySettings(stream);
                case SchedulingPeriod.Weekly:
                    return ReadWeeklyTimeSettings(stream);
                case SchedulingPeriod.Monthly:
                    return ReadMonthlyTimeSettings(stream);
                case SchedulingPeriod.DailyEx:
                    return ReadDailyExSettings(stream);
                case SchedulingPeriod.WeeklyEx:
                    return ReadWeeklyExTimeSettings(stream);
                case SchedulingPeriod.MonthlyEx:
                    return ReadMonthlyExTimeSettings(stream);
                default:
                    return null;
            }
        }

        private static SchedulingNeverPeriodSettings ReadNeverTimeSettings(DeserializationStream stream)
        {
            // Object initializer assignments run in the order written, so BeginDateTime is read
            // before EndDateTime.
            return new SchedulingNeverPeriodSettings()
                {
                    BeginDateTime = stream.ReadDateTime(),
                    EndDateTime = stream.ReadDateTime()
                };
        }

        private static SchedulingOneTimePeriodSettings ReadOneTimeSettings(DeserializationStream stream)
        {
            // The three DateTimes are read as begin, build and end, in that order, which must
            // match the byte layout.
            return new SchedulingOneTimePeriodSettings()
                {
                    BeginDateTime = stream.ReadDateTime(),
                    BuildDateTime = stream.ReadDateTime(),
                    EndDateTime = stream.ReadDateTime()
                };
        }

        private static SchedulingDailyPeriodSettings ReadDailySettings(DeserializationStream stream)
        {
            // A daily schedule carries only a build time.
            return new SchedulingDailyPeriodSettings() { BuildTime = stream.ReadTimeSpan() };
        }

        private static SchedulingDailyExPeriodSettings ReadDailyExSettings(DeserializationStream stream)
        {
            // C# evaluates arguments from left to right, so the reads follow parameter order:
            // TimeSpan, TimeSpan, byte, TimeSpan, byte. Reordering these arguments would change
            // the layout being read.
            return new SchedulingDailyExPeriodSettings(stream.ReadTimeSpan(), stream.ReadTimeSpan(), (DailyExPeriodDay)stream.ReadByte(), stream.ReadTimeSpan(), (DailyExPeriodDay)stream.ReadByte());
        }

        private static SchedulingWeeklyPeriodSettings ReadWeeklyTimeSettings(DeserializationStream stream)
        {
            // The Int32 is cast to System.DayOfWeek, where 0 is Sunday and 6 is Saturday. For
            // example, 3 becomes Wednesday. Values outside that range are not rejected.
            return new SchedulingWeeklyPeriodSettings()
                {
                    BuildDay = (DayOfWeek)stream.ReadInt32(),
                    BuildTime = stream.ReadTimeSpan()
                };
        }

        /// <summary>
        /// A WeeklyEx setting always holds exactly three entries, each a TimeSpan followed by an
        /// Int16.
        /// </summary>
        private static SchedulingWeeklyExPeriodSettings ReadWeeklyExTimeSettings(DeserializationStream stream)
        {
            var firstTime = ReadWeeklyExPeriodTime(stream);
            var sectondTime = ReadWeeklyExPeriodTime(stream);
            var thirdTime = ReadWeeklyExPeriodTime(stream);

            return new SchedulingWeeklyExPeriodSettings(firstTime, sectondTime, thirdTime);
        }

        private static WeeklyExPeriodTime ReadWeeklyExPeriodTime(DeserializationStream stream)
        {
            var time = stream.ReadTimeSpan();
            // The Int16 is passed to WeeklyExPeriodTime as it stands, without interpretation here.
            var days = stream.ReadInt16();

            return new WeeklyExPeriodTime(time, days);
        }

        private static SchedulingMonthlyPeriodSettings ReadMonthlyTimeSettings(DeserializationStream stream)
        {
            // BuildDay stays a plain Int32, and no range check is applied here.
            return new SchedulingMonthlyPeriodSettings()
                {
                    BuildDay = stream.ReadInt32(),
                    BuildTime = stream.ReadTimeSpan()
                };
        }

        private static SchedulingMonthlyExPeriodSettings ReadMonthlyExTimeSettings(DeserializationStream stream)
        {
            // The day is read before the build time. Both are passed to the constructor in that
            // same order.
            var day = stream.ReadInt32();
            var buildTime = stream.ReadTimeSpan();

            return new SchedulingMonthlyExPeriodSettings(day, buildTime);
        }
    }
}
