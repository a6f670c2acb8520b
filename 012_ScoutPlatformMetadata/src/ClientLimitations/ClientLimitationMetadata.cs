/*
 * Exposes a fixed set of client limitation settings as typed, nullable properties over a
 * PropertyContainer, with one string key per setting. ClientLimitationMetadataEditor wraps the
 * container in a PropertyContainerEditor and passes each get and set through to it.
 * ClientLimitationMetadataView reads the container directly and has no setters. Both classes name
 * their keys through the internal constants on the view, so each setting maps to the same key on
 * both sides. ToView and ToEditor convert between the two forms by handing over a container: the
 * editor's ToContainer result, or the view's Properties field.
 */
using System;
using Scout.Platform.Library;
using System.Collections.Generic;


namespace Scout.Platform.Metadata.ClientLimitations
{
    /// <summary>
    /// Read-write form of the settings. Each property getter and setter is a single call on _editor
    /// with the matching key from ClientLimitationMetadataView. The CLR type of the property picks
    /// the Boolean, Int32 or TimeSpan accessor.
    /// </summary>
    public sealed class ClientLimitationMetadataEditor
    {
        /// <summary>
        /// The argument may be omitted, in which case null is handed on unchanged to
        /// PropertyContainerEditor; unlike the view, this constructor puts no empty container in
        /// its place.
        /// </summary>
        public ClientLimitationMetadataEditor(PropertyContainer properties = null)
        {
            _editor = new PropertyContainerEditor(properties);
        }

        /// <summary>
        /// Each call asks _editor for its container again and wraps it in a new view; the view
        /// keeps no reference to this editor.
        /// </summary>
        public ClientLimitationMetadataView ToView() => new ClientLimitationMetadataView(_editor.ToContainer());

        public PropertyContainer ToContainer() => _editor.ToContainer();

        /// <summary>
        /// The property name and key differ here: it maps to UseLimitationsKey, whose text is
        /// use_limitations.
        /// </summary>
        public bool? UseClientLimitations
        {
            get => _editor.GetBoolean(ClientLimitationMetadataView.UseLimitationsKey);
            set => _editor.SetBoolean(ClientLimitationMetadataView.UseLimitationsKey, value);
        }

        public bool? ShowOnlyOneTrack
        {
            get => _editor.GetBoolean(ClientLimitationMetadataView.ShowOnlyOneTrackKey);
            set => _editor.SetBoolean(ClientLimitationMetadataView.ShowOnlyOneTrackKey, value);
        }

        /// <summary>
        /// The day, millisecond and minute units of these Int32 settings live only in their names;
        /// the editor passes plain whole numbers with no conversion.
        /// </summary>
        public int? MaxTrackDurationDays
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.MaxTrackDurationDaysKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.MaxTrackDurationDaysKey, value);
        }

        public int? MaxReportWorkload
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.MaxReportWorkloadKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.MaxReportWorkloadKey, value);
        }

        public int? MinWorkloadPerformanceMs
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.MinWorkloadPerformanceMsKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.MinWorkloadPerformanceMsKey, value);
        }

        public int? MaxNormalReportWorkloadMinutes
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.MaxNormalReportWorkloadMinutesKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.MaxNormalReportWorkloadMinutesKey, value);
        }

        public int? MaxSimultaneousReports
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.MaxSimultaneousReportsKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.MaxSimultaneousReportsKey, value);
        }

        /// <summary>
        /// Both the property name and the key text are spelled Quickeports; callers and stored data
        /// must use this exact spelling, since the view's property and key match it.
        /// </summary>
        public int? MaxSimultaneousQuickeports
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.MaxSimultaneousQuickeportsKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.MaxSimultaneousQuickeportsKey, value);
        }

        /// <summary>
        /// The three polling periods and the build timeout go through GetTimeSpan and SetTimeSpan,
        /// so they carry their own unit, unlike the Ms and Days settings around them.
        /// </summary>
        public TimeSpan? ReportPollingPeriodFirst
        {
            get => _editor.GetTimeSpan(ClientLimitationMetadataView.ReportPollingPeriodFirstKey);
            set => _editor.SetTimeSpan(ClientLimitationMetadataView.ReportPollingPeriodFirstKey, value);
        }

        /// <summary>
        /// The view's counterpart for this setting is named ReportPollingPerioSecond; both read the
        /// key reports_polling_period_second.
        /// </summary>
        public TimeSpan? ReportPollingPeriodSecond
        {
            get => _editor.GetTimeSpan(ClientLimitationMetadataView.ReportPollingPeriodSecondKey);
            set => _editor.SetTimeSpan(ClientLimitationMetadataView.ReportPollingPeriodSecondKey, value);
        }

        public TimeSpan? ReportPollingPeriodRegular
        {
            get => _editor.GetTimeSpan(ClientLimitationMetadataView.ReportPollingPeriodRegularKey);
            set => _editor.SetTimeSpan(ClientLimitationMetadataView.ReportPollingPeriodRegularKey, value);
        }

        public TimeSpan? ReportBuildTimeout
        {
            get => _editor.GetTimeSpan(ClientLimitationMetadataView.ReportBuildTimeoutKey);
            set => _editor.SetTimeSpan(ClientLimitationMetadataView.ReportBuildTimeoutKey, value);
        }

        public int? ReportQuickComputingDays
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.ReportQuickComputingDaysKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.ReportQuickComputingDaysKey, value);
        }

        public int? PingPeriodMilliseconds
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.PingPeriodMillisecondsKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.PingPeriodMillisecondsKey, value);
        }

        public int? PingTimeoutMilliseconds
        {
            get => _editor.GetInt32(ClientLimitationMetadataView.PingTimeoutMillisecondsKey);
            set => _editor.SetInt32(ClientLimitationMetadataView.PingTimeoutMillisecondsKey, value);
        }

        /// <summary>
        /// This is the editor's only state; it is readonly, so every property works on the one
        /// PropertyContainerEditor fixed at construction.
        /// </summary>
        private readonly PropertyContainerEditor _editor;
    }

    /// <summary>
    /// Read-only form of the settings. Its getters call PropertyContainer accessors directly on
    /// Properties, and ToEditor hands Properties to a new editor when changes are needed.
    /// </summary>
    public sealed class ClientLimitationMetadataView
    {
        /// <summary>
        /// As a readonly field, it cannot be reassigned after construction, and the constructor
        /// below never leaves it null.
        /// </summary>
        public readonly PropertyContainer Properties;

        public ClientLimitationMetadataView(PropertyContainer properties)
        {
            // A null argument becomes an empty container built with PropertyContainer(null), so
            // every getter below can call Properties without a null check.
            Properties = properties ?? new PropertyContainer(null);
        }

        /// <summary>
        /// Every getter is nullable, so callers must handle null; the view supplies no default
        /// values.
        /// </summary>
        public bool? UseClientLimitations { get { return Properties.GetBoolean(UseLimitationsKey); } }
        public bool? ShowOnlyOneTrack { get { return Properties.GetBoolean(ShowOnlyOneTrackKey); } }
        public int? MaxTrackDurationDays { get { return Properties.GetInt32(MaxTrackDurationDaysKey); } }
        public int? MaxReportWorkload { get { return Properties.GetInt32(MaxReportWorkloadKey); } }
        public int? MinWorkloadPerformanceMs { get { return Properties.GetInt32(MinWorkloadPerformanceMsKey); } }
        public int? MaxNormalReportWorkloadMinutes { get { return Properties.GetInt32(MaxNormalReportWorkloadMinutesKey); } }
        public int? MaxSimultaneousReports { get { return Properties.GetInt32(MaxSimultaneousReportsKey); } }
        public int? MaxSimultaneousQuickeports { get { return Properties.GetInt32(MaxSimultaneousQuickeportsKey); } }
        public TimeSpan? ReportPollingPeriodFirst { get { return Properties.GetTimeSpan(ReportPollingPeriodFirstKey); } }
        public TimeSpan? ReportPollingPerioSecond { get { return Properties.GetTimeSpan(ReportPollingPeriodSecondKey); } }
        public TimeSpan? ReportPollingPeriodRegular { get { return Properties.GetTimeSpan(ReportPollingPeriodRegularKey); } }
        public TimeSpan? ReportBuildTimeout { get { return Properties.GetTimeSpan(ReportBuildTimeoutKey); } }
        public int? ReportQuickComputingDays { get { return Properties.GetInt32(ReportQuickComputingDaysKey); } }
        public int? PingPeriodMilliseconds { get { return Properties.GetInt32(PingPeriodMillisecondsKey); } }
        public int? PingTimeoutMilliseconds { get { return Properties.GetInt32(PingTimeoutMillisecondsKey); } }
        public int? OnlineDataRequestChunkCount { get { return Properties.GetInt32(OnlineDataRequestChunkCountKey); } }

        /// <summary>
        /// Passes Properties itself, not a new container, to the editor constructor.
        /// </summary>
        public ClientLimitationMetadataEditor ToEditor() => new ClientLimitationMetadataEditor(Properties);

        /// <summary>
        /// This is the public name of the settings group, unlike the internal per-setting keys
        /// below, which code outside this assembly cannot use.
        /// </summary>
        public static readonly string Key = "client_limitations";

        /// <summary>
        /// Each key is shared by the matching editor and view property, so changing a string here
        /// changes what both sides read and write. Values stored under the old string would no
        /// longer be reached through these properties.
        /// </summary>
        internal static readonly string UseLimitationsKey = "use_limitations";
        internal static readonly string ShowOnlyOneTrackKey = "show_only_one_track";
        internal static readonly string MaxTrackDurationDaysKey = "max_track_duration_days";
        internal static readonly string MaxReportWorkloadKey = "max_report_workload";
        internal static readonly string MinWorkloadPerformanceMsKey = "min_workload_performance_ms";
        internal static readonly string MaxNormalReportWorkloadMinutesKey = "max_normal_report_workload_minutes";
        internal static readonly string MaxSimultaneousReportsKey = "max_simultaneous_reports";
        internal static readonly string MaxSimultaneousQuickeportsKey = "max_simultaneous_quickeports";
        internal static readonly string ReportPollingPeriodFirstKey = "reports_polling_period_first";
        internal static readonly string ReportPollingPeriodSecondKey = "reports_polling_period_second";
        internal static readonly string ReportPollingPeriodRegularKey = "reports_polling_period_regular";
        internal static readonly string ReportBuildTimeoutKey = "reports_build_timeout";
        internal static readonly string ReportQuickComputingDaysKey = "reports_quick_computing_days";
        internal static readonly string PingPeriodMillisecondsKey = "ping_period_milliseconds";
        internal static readonly string PingTimeoutMillisecondsKey = "ping_timeout_milliseconds";
        /// <summary>
        /// How many unit ids one online data request may carry.
        /// </summary>
        internal static readonly string OnlineDataRequestChunkCountKey = "online_data_request_chunk_count";
    }
}
