/*
 * Turns scheduled-report task requests and task lists into a SerializationStream in a fixed field
 * order that a matching reader must follow exactly. Each public Write overload picks a version
 * marker and hands the object to a private writer. Those writers share helpers for targets,
 * templates, columns and period settings. Typed report settings go through the serializer
 * registered for the template's report type and are embedded as a byte array. The scheduling
 * period is written as a byte before its settings because the period alone decides which settings
 * shape follows.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Serialization;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Reports.Scheduling.Serialization
{
	/// <summary>
	/// Implements ICustomWriter for six DTO types so the serialization framework can dispatch by
	/// type; the class holds no instance state.
	/// </summary>
	public class ReportSchedulingWriter: 
		ICustomWriter<ScheduledReportCreateTaskRequest>,
		ICustomWriter<ScheduledReportUpdateTaskRequest>,
		ICustomWriter<ScheduledReportTaskDtoCollection>,
		ICustomWriter<ScheduledReportCreateTaskRequestV2>,
		ICustomWriter<ScheduledReportUpdateTaskRequestV2>,
		ICustomWriter<ScheduledReportTaskDtoCollectionV2>
	{
		public void Write (SerializationStream stream, ScheduledReportCreateTaskRequest data)
		{
			// V1 create and update requests carry RequestVersion (1) through
			// WriteNullableClassWithVersion, which keeps them distinct from the V2 bodies marked
			// with 2.
			stream.WriteNullableClassWithVersion (data, RequestVersion, WriteCreateReportScheduledTaskRequest);
		}
		
		public void Write (SerializationStream stream, ScheduledReportUpdateTaskRequest data)
		{
			stream.WriteNullableClassWithVersion (data, RequestVersion, WriteUpdateReportScheduledTaskRequest);
		}
		
		public void Write (SerializationStream stream, ScheduledReportTaskDtoCollection data)
		{
			// The V1 task list is written with no version marker, unlike its V2 counterpart.
			stream.WriteNullableClass (data, WriteScheduledReportTaskDtoCollection);
		}

		public void Write (SerializationStream stream, ScheduledReportCreateTaskRequestV2 data)
		{
			stream.WriteNullableClassWithVersion(data, VersionForV2, WriteCreateReportScheduledTaskRequestV2);
		}

		public void Write (SerializationStream stream, ScheduledReportUpdateTaskRequestV2 data)
		{
			stream.WriteNullableClassWithVersion(data, VersionForV2, WriteUpdateReportScheduledTaskRequestV2);
		}

		public void Write (SerializationStream stream, ScheduledReportTaskDtoCollectionV2 data)
		{
			// The version byte is written by hand ahead of the nullable payload, so it is present
			// even when data is null; VersionForV2 cast to byte is a single byte 2.
			stream.Write((byte)VersionForV2);
			stream.WriteNullableClass(data, WriteScheduledReportTaskDtoCollectionV2);
		}

		private void WriteCreateReportScheduledTaskRequest (SerializationStream stream, ScheduledReportCreateTaskRequest data)
		{
			// Field order is the wire format: adding, removing or reordering a field here needs
			// the same change in the reader.
			stream.Write (data.Name);
			stream.WriteNullableClass (data.ReportTargets, WriteScheduledReportTargetCollectionDto);
			// A null template list is replaced by an empty one, so the stream holds an empty
			// collection where the DTO had null; the e-mail lists below work the same way.
			stream.WriteNullableCollection (data.Templates ?? new ReadOnlyList<ScheduledReportSettingsTemplateData>(), WriteScheduledReportSettingsTemplateData);
			// The period goes out before TimeSettings, and the byte cast assumes the enum value
			// fits 0–255.
			stream.Write ((byte)data.SchedulingPeriod);
			// The lambda captures SchedulingPeriod because the nullable-class callback receives
			// only the settings object, and the period decides their layout.
			stream.WriteNullableClass(data.TimeSettings, settings => WritePeriodSettings(stream, data.SchedulingPeriod, settings));
			stream.Write ((byte)data.OutputFormat);
			stream.WriteNullableCollection (data.EMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.WriteNullableCollection (data.BlindCopyEMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.Write(data.CustomCultureName);
			stream.Write(data.CustomUiCultureName);
			stream.Write(data.CustomTimezoneOlsonId);
		}

		private void WriteScheduledReportTargetCollectionDto (SerializationStream stream, ScheduledReportTargetCollectionDto data)
		{
			// Target type and cardinality come first as two bytes, followed by the id list, which
			// is written empty when null.
			WriteTargetInfo (stream, data.ReportTargetInfo);
			// Unlike the other lists here, target ids use WriteCollection rather than
			// WriteNullableCollection, so the reader must use the matching call.
			stream.WriteCollection (data.TargetIds ?? new ReadOnlyList<int>(), stream.Write);
		}
		
		private void WriteTargetInfo (SerializationStream stream, ScheduledReportTargetInfo data)
		{
			stream.Write ((byte)data.ReportTargetType);
			stream.Write ((byte)data.ReportTargetCardinality);
		}
		
		private void WriteReportColumn (SerializationStream stream, ScheduledReportColumnData data)
		{
			stream.Write (data.Name);
			stream.Write (data.IsVisible);
			stream.Write (data.Title);
		}
		
		private void WriteScheduledReportSettingsTemplateData (SerializationStream stream, ScheduledReportSettingsTemplateData data)
		{
			// ReportTypeId is written before the settings, and the lambda below captures it to
			// find the serializer for this template's report type.
			stream.Write (data.Id);
			stream.Write (data.ReportTypeId);
			stream.Write (data.Name);
			stream.WriteNullableClass (data.ReportSettings, item => WriteReportTypedSettings(stream, data.ReportTypeId, item));
			stream.WriteNullableCollection (data.ReportColumns ?? new ReadOnlyList<ScheduledReportColumnData>(), WriteReportColumn);
			stream.Write ((byte)data.DataSourceType);
			stream.Write(data.CustomCultureName);
			stream.Write(data.CustomUiCultureName);
			stream.Write(data.CustomTimezoneOlsonId);
		}
		
		/// <summary>
		/// Writes settings as one byte array: null as a null array, RawReportSettings as its stored
		/// bytes, and any other type serialized by the writer registered for reportTypeId. If no
		/// serializer or settings writer is registered, it throws SerializationException naming the
		/// type id, and the fields of the template written before it stay in the stream.
		/// </summary>
		private static void WriteReportTypedSettings (SerializationStream stream, Guid reportTypeId, IReportSettings settings)
		{
			if (settings == null)
			{
				stream.Write (null as byte[]);
				return;
			}

			var raw = settings as RawReportSettings;
			// Raw settings already hold serialized bytes, so they pass through without a
			// serializer lookup; this lets settings of unregistered report types still be written.
			if (raw != null)
			{
				stream.Write (raw.Data);
				return;
			}

			// The serializer is looked up on every call from the shared
			// ReportSerializationController instance by report type id.
			var serializer = ReportSerializationController.Instance.GetSerializer (reportTypeId);
			if (serializer == null)
			{
				throw new SerializationException (string.Format(@"Отчёт типа {0} не зарегистрирован.", reportTypeId));
			}

			var writer = serializer.GetSettingsWriter ();
			if (writer == null)
			{
				throw new SerializationException(string.Format(@"Сериализатор для настрок отчёта типа {0} не зарегистрирован.", reportTypeId));
			}

			// сериализуем во временный буффер
			var tempBuffer = CustomSerializer.Instance?.Serialize(writer, settings);
			// копируем готовый массив байт в поток
			var tempData = tempBuffer?.ToByteArray ();
			// If CustomSerializer.Instance is null, the chain yields null and a null array is
			// written, giving the same bytes as null settings.
			stream.Write(tempData);
		}
		
		private void WriteUpdateReportScheduledTaskRequest (SerializationStream stream, ScheduledReportUpdateTaskRequest data)
		{
			// The layout matches the V1 create request, with the task Id written first.
			stream.Write (data.Id);
			stream.Write (data.Name);
			stream.WriteNullableClass (data.ReportTargets, WriteScheduledReportTargetCollectionDto);
			stream.WriteNullableCollection (data.Templates ?? new ReadOnlyList<ScheduledReportSettingsTemplateData>(), WriteScheduledReportSettingsTemplateData);
			stream.Write ((byte)data.SchedulingPeriod);
			stream.WriteNullableClass(data.TimeSettings, settings => WritePeriodSettings(stream, data.SchedulingPeriod, settings));
			stream.Write ((byte)data.OutputFormat);
			stream.WriteNullableCollection (data.EMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.WriteNullableCollection (data.BlindCopyEMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.Write(data.CustomCultureName);
			stream.Write(data.CustomUiCultureName);
			stream.Write(data.CustomTimezoneOlsonId);
		}
		
		private void WriteScheduledReportTaskDtoCollection (SerializationStream stream, ScheduledReportTaskDtoCollection data)
		{
			// Running tasks come before interrupted tasks, and each list is written empty rather
			// than null when missing.
			stream.WriteNullableCollection(data.RunningTasks ?? new ReadOnlyList<ScheduledReportTaskDto>(), WriteScheduledReportTaskDto);
			stream.WriteNullableCollection(data.InterruptedTasks ?? new ReadOnlyList<ScheduledReportTaskDto>(), WriteScheduledReportTaskDto);
		}
		
		private void WriteScheduledReportTaskDto (SerializationStream stream, ScheduledReportTaskDto data)
		{
			stream.Write (data.Id);
			stream.Write (data.Name);
			// In the V1 DTO AccountId sits right after Name; the V2 DTO moves it after the
			// mail-body fields.
			stream.Write (data.AccountId);			
			stream.WriteNullableClass (data.ReportTargets, WriteScheduledReportTargetCollectionDto);
			stream.WriteNullableCollection (data.Templates ?? new ReadOnlyList<ScheduledReportSettingsTemplateData>(), WriteScheduledReportSettingsTemplateData);
			stream.Write ((byte)data.SchedulingPeriod);
			stream.WriteNullableClass(data.TimeSettings, settings => WritePeriodSettings(stream, data.SchedulingPeriod, settings));
			stream.Write ((byte)data.OutputFormat);
			stream.WriteNullableCollection (data.EMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.WriteNullableCollection (data.BlindCopyEMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.Write(data.CustomCultureName);
			stream.Write(data.CustomUiCultureName);
			stream.Write(data.CustomTimezoneOlsonId);
		}

		/// <summary>
		/// Dispatches on period to the writer for that period's settings class. The cast throws
		/// InvalidCastException if TimeSettings is of a different class than the period implies,
		/// for example Daily with weekly settings. A period value with no case writes nothing.
		/// </summary>
		private static void WritePeriodSettings (SerializationStream stream, SchedulingPeriod period, ISchedulingPeriodSettings timeSettings)
		{
			switch (period)
			{
				case SchedulingPeriod.Never:
					WriteNeverTimeSettings (stream, (SchedulingNeverPeriodSettings)timeSettings);
					break;
				case SchedulingPeriod.OneTime:
					WriteOneTimeSettings (stream, (SchedulingOneTimePeriodSettings)timeSettings);
					break;
				case SchedulingPeriod.Daily:
					WriteDailyTimeSettings(stream, (SchedulingDailyPeriodSettings)timeSettings);
					break;
				case SchedulingPeriod.Weekly:
					WriteWeeklyTimeSettings(stream, (SchedulingWeeklyPeriodSettings)timeSettings);
					break;
				case SchedulingPeriod.Monthly:
					WriteMonthlyTimeSettings(stream, (SchedulingMonthlyPeriodSettings)timeSettings);
					break;
				case SchedulingPeriod.DailyEx:
					WriteDailyExTimeSettings(stream, (SchedulingDailyExPeriodSettings)timeSettings);
					break;
				case SchedulingPeriod.WeeklyEx:
					WriteWeeklyExTimeSettings(stream, (SchedulingWeeklyExPeriodSettings)timeSettings);
					break;
				case SchedulingPeriod.MonthlyEx:
					WriteMonthlyExTimeSettings(stream, (SchedulingMonthlyExPeriodSettings)timeSettings);
					break;
			}
		}

		private void WriteCreateReportScheduledTaskRequestV2(SerializationStream stream, ScheduledReportCreateTaskRequestV2 data)
		{
			stream.Write(data.Name);
			// V2 adds the custom mail body and its flag right after Name; the V2 update request
			// writes MailCustomText and UseMailCustomText in the same positions.
			stream.Write(data.CustomMailBody);
			stream.Write(data.UseCustomMailBody);
			stream.WriteNullableClass(data.ReportTargets, WriteScheduledReportTargetCollectionDto);
			stream.WriteNullableCollection(data.Templates ?? new ReadOnlyList<ScheduledReportSettingsTemplateData>(), WriteScheduledReportSettingsTemplateData);
			stream.Write((byte)data.SchedulingPeriod);
			stream.WriteNullableClass(data.TimeSettings, settings => WritePeriodSettings(stream, data.SchedulingPeriod, settings));
			stream.Write((byte)data.OutputFormat);
			stream.WriteNullableCollection(data.EMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.WriteNullableCollection(data.BlindCopyEMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.Write(data.CustomCultureName);
			stream.Write(data.CustomUiCultureName);
			stream.Write(data.CustomTimezoneOlsonId);
			// The nullable CustomMailTemplateId comes last, after the culture and timezone fields.
			stream.WriteNullable(data.CustomMailTemplateId, stream.Write);
		}

		private void WriteUpdateReportScheduledTaskRequestV2(SerializationStream stream, ScheduledReportUpdateTaskRequestV2 data)
		{
			// Mirrors the V2 create layout with the task Id prepended.
			stream.Write(data.Id);
			stream.Write(data.Name);
			stream.Write(data.MailCustomText);
			stream.Write(data.UseMailCustomText);
			stream.WriteNullableClass(data.ReportTargets, WriteScheduledReportTargetCollectionDto);
			stream.WriteNullableCollection(data.Templates ?? new ReadOnlyList<ScheduledReportSettingsTemplateData>(), WriteScheduledReportSettingsTemplateData);
			stream.Write((byte)data.SchedulingPeriod);
			stream.WriteNullableClass(data.TimeSettings, settings => WritePeriodSettings(stream, data.SchedulingPeriod, settings));
			stream.Write((byte)data.OutputFormat);
			stream.WriteNullableCollection(data.EMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.WriteNullableCollection(data.BlindCopyEMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.Write(data.CustomCultureName);
			stream.Write(data.CustomUiCultureName);
			stream.Write(data.CustomTimezoneOlsonId);
			stream.WriteNullable(data.CustomMailTemplateId, stream.Write);
		}

		private void WriteScheduledReportTaskDtoCollectionV2(SerializationStream stream, ScheduledReportTaskDtoCollectionV2 data)
		{
			// Uses the same running-then-interrupted order as V1, but each item uses the V2 task
			// layout.
			stream.WriteNullableCollection(data.RunningTasks ?? new ReadOnlyList<ScheduledReportTaskDtoV2>(), WriteScheduledReportTaskDtoV2);
			stream.WriteNullableCollection(data.InterruptedTasks ?? new ReadOnlyList<ScheduledReportTaskDtoV2>(), WriteScheduledReportTaskDtoV2);
		}

		private void WriteScheduledReportTaskDtoV2(SerializationStream stream, ScheduledReportTaskDtoV2 data)
		{
			stream.Write(data.Id);
			stream.Write(data.Name);
			stream.Write(data.CustomMailBody);
			stream.Write(data.UseCustomMailBody);
			stream.Write(data.AccountId);
			stream.WriteNullableClass(data.ReportTargets, WriteScheduledReportTargetCollectionDto);
			stream.WriteNullableCollection(data.Templates ?? new ReadOnlyList<ScheduledReportSettingsTemplateData>(), WriteScheduledReportSettingsTemplateData);
			stream.Write((byte)data.SchedulingPeriod);
			stream.WriteNullableClass(data.TimeSettings, settings => WritePeriodSettings(stream, data.SchedulingPeriod, settings));
			stream.Write((byte)data.OutputFormat);
			stream.WriteNullableCollection(data.EMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.WriteNullableCollection(data.BlindCopyEMails ?? new ReadOnlyList<string>(), stream.Write);
			stream.Write(data.CustomCultureName);
			stream.Write(data.CustomUiCultureName);
			stream.Write(data.CustomTimezoneOlsonId);
			// CreatorUid appears only in the V2 DTO layout and sits between the timezone and the
			// mail template id.
			stream.Write(data.CreatorUid);
			stream.WriteNullable(data.CustomMailTemplateId, stream.Write);
		}
		
		private static void WriteNeverTimeSettings (SerializationStream stream, SchedulingNeverPeriodSettings settings)
		{
			// Never and OneTime carry absolute date times; OneTime adds BuildDateTime between the
			// begin and end values.
			stream.Write (settings.BeginDateTime);
			stream.Write (settings.EndDateTime);
		}
		
		private static void WriteOneTimeSettings (SerializationStream stream, SchedulingOneTimePeriodSettings settings)
		{
			stream.Write (settings.BeginDateTime);
			stream.Write (settings.BuildDateTime);
			stream.Write (settings.EndDateTime);
		}

		private static void WriteDailyTimeSettings (SerializationStream stream, SchedulingDailyPeriodSettings settings)
		{
			// Daily stores only the build time of day.
			stream.Write (settings.BuildTime);
		}

		private static void WriteDailyExTimeSettings (SerializationStream stream, SchedulingDailyExPeriodSettings settings)
		{
			stream.Write (settings.BuildTime);
			stream.Write (settings.PeriodBeginTime);
			// Begin and end days are cast to byte, while the weekly BuildDay is written as an int.
			stream.Write ((byte)settings.PeriodBeginDay);
			stream.Write (settings.PeriodEndTime);
			stream.Write ((byte)settings.PeriodEndDay);
		}

		private static void WriteWeeklyTimeSettings (SerializationStream stream, SchedulingWeeklyPeriodSettings settings)
		{
			// The cast to int makes this day take the stream's int encoding rather than one byte.
			stream.Write ((int)settings.BuildDay);
			stream.Write (settings.BuildTime);
		}

		private static void WriteWeeklyExTimeSettings (SerializationStream stream, SchedulingWeeklyExPeriodSettings settings)
		{
			// Build time, period begin and period end are each written as a time of day followed
			// by a day offset from the current Monday, in that order.
			WriteWeeklyExPeriodTime (stream, settings.BuildTime);
			WriteWeeklyExPeriodTime (stream, settings.PeriodBegin);
			WriteWeeklyExPeriodTime (stream, settings.PeriodEnd);
		}

		private static void WriteWeeklyExPeriodTime (SerializationStream stream, WeeklyExPeriodTime time)
		{
			stream.Write (time.TimeOfDay);
			stream.Write (time.DaysOffsetFromCurrentMonday);
		}
		
		private static void WriteMonthlyTimeSettings (SerializationStream stream, SchedulingMonthlyPeriodSettings settings)
		{
			// Monthly and MonthlyEx write identical fields, BuildDay then BuildTime, so only the
			// period byte written earlier tells them apart.
			stream.Write (settings.BuildDay);
			stream.Write (settings.BuildTime);
		}
		
		private static void WriteMonthlyExTimeSettings (SerializationStream stream, SchedulingMonthlyExPeriodSettings settings)
		{
			stream.Write (settings.BuildDay);
			stream.Write (settings.BuildTime);
		}
		
		/// <summary>
		/// Version markers: 1 marks the V1 create and update requests, and 2 marks all three V2
		/// types; the V1 task list carries no marker.
		/// </summary>
		public const int RequestVersion = 1;
		public const int VersionForV2 = 2;
	}
}
