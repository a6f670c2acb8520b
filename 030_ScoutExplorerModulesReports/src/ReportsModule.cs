/*
 * Connects the reports feature to the explorer shell and keeps its report lists in step with the
 * user's settings. Plug subscribes to the ReportsModel singleton's events and registers three
 * settings, and UnPlug undoes exactly those steps. Start reads server capabilities, initialises
 * ReportsModel, creates the report controller and scheduler view models with their views and
 * launcher buttons, then loads template and appearance settings. From those settings it builds one
 * view model per report type and passes three lists on: all reports with a visible order to the
 * controller, a schedulable subset to the scheduler, and a quick-build subset to ReportsModel.
 * Stop releases all of it, and the event handlers do nothing while the controller is null.
 */
namespace Scout.Explorer.Modules.Reports {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Windows;

    using Scout.Explorer.Modules.Reports.Controller;
    using Scout.Explorer.Modules.Reports.CoreReports;
    using Scout.Explorer.Modules.Reports.ReportScheduler;
    using Scout.Explorer.Modules.Reports.ReportTypeAppearance;
    using Scout.Explorer.Modules.Reports.SchedulerMailContentSettings;
    using Scout.Explorer.Modules.Reports.Targets;
    using Scout.Explorer.Modules.Reports.Templates;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Explorer;
    using Scout.Infrastructure.Client.Explorer.Docking;
    using Scout.Infrastructure.Client.Explorer.Launcher;
    using Scout.Infrastructure.Client.Settings;
    using Scout.Infrastructure.Logging;
    using Scout.Infrastructure.Plugins;
    using Scout.Plugins.Core.Client.Capabilities;
    using Scout.Plugins.Core.Client.Reports;
    using Scout.Plugins.Core.Client.Reports.DataSources;
    using Scout.Plugins.Core.Reports;
    using Scout.Plugins.Core.Reports.Scheduling;
    using Scout.Plugins.Core.Reports.Settings;
    using Scout.Plugins.Core.Reports.Targets;
    using Scout.Platform.Metadata.ClientLimitations;
    using Scout.Platform.Metadata.SupportedServices;

    using Stimulsoft.Base.Localization;
    using Stimulsoft.Report;

    /// <summary>
    /// The plugin host calls Plug/UnPlug and Start/Stop. The view model and view fields are only
    /// set between Start and Stop, so every handler reads them into a local or uses ?. before
    /// touching them.
    /// </summary>
    public class ReportsModule : IPlugin {
        /// <summary>
        /// Both buttons are enabled or disabled together from the scheduler's IsEnabled, and
        /// IsChecked tracks whether the matching view is open.
        /// </summary>
        private LauncherToggleButton _controllerButton;
        private LauncherToggleButton _schedulerButton;

        /// <summary>
        /// Created in Start and set to null in Stop, so model events that arrive outside that
        /// window are dropped by the ?. calls below.
        /// </summary>
        private ReportControllerViewModel _reportController;
        private ReportControllerView _reportControllerView;

        /// <summary>
        /// Has the same lifetime as the controller fields, and its IsEnabled drives both launcher
        /// buttons.
        /// </summary>
        private SchedulerControllerViewModel _reportScheduler;
        private SchedulerControllerView _reportSchedulerView;

        /// <summary>
        /// ReportsModel can raise this off the UI thread, so the update is posted to it. The field
        /// is read inside the lambda, so if Stop ran before the lambda ran, nothing happens.
        /// </summary>
        private void OnReportFinished(object sender, ReportDataEventArgs2 e) {
            ThreadExtensions.BeginInvokeInUiThread(() => {
                _reportController?.UpdateReport(e.Timestamp, e.ReportId, e.Request, e.Data, false);
            });
        }

        /// <summary>
        /// When the event asks for it, the controller view is opened and docked first, and the new
        /// report is then added in the same UI-thread step.
        /// </summary>
        private void OnReportEnqueued(object sender, ReportResponseEventArgs2 e) {
            ThreadExtensions.BeginInvokeInUiThread(() => {
                if(e.OpenReportModuleOnReportStarted) {
                    OpenController();
                }
                _reportController?.CreateReport(e.Tiemstamp, e.Request, e.StartResponse, e.AutoDisplayOnReportfinished);
            });
        }

        /// <summary>
        /// A null argument is rejected before anything is queued, because the lambda reads its
        /// fields later on the UI thread.
        /// </summary>
        private void OnReportStatusChanged(object sender, ReportStatusChangedEventArgs2 e) {
            if (e == null) {
                return;
            }
            ThreadExtensions.BeginInvokeInUiThread(() => {
                _reportController?.UpdateReport(e.ReportId, e.OldStatus, e.NewStatus);
            });
        }

        /// <summary>
        /// Hides the SVG, SVGZ and HTML5 export choices in the Stimulsoft viewer, subscribes to the
        /// four ReportsModel events and registers the three settings. UnPlug must remove each
        /// subscription here, or the model singleton keeps calling into this module.
        /// </summary>
        public void Plug() {
            StiOptions.Viewer.Windows.Exports.ShowSvg = false;
            StiOptions.Viewer.Windows.Exports.ShowSvgz = false;
            StiOptions.Viewer.Windows.Exports.ShowHtml5 = false;

            ReportsModel.Instance.ReportEnqueued2 += OnReportEnqueued;
            ReportsModel.Instance.ReportStatusChanged2 += OnReportStatusChanged;
            ReportsModel.Instance.ReportFinished2 += OnReportFinished;
            ReportsModel.Instance.ReportWizardRequested += OnReportWizardRequested;

            SettingsController.Instance.RegisterSettingsInfo(new ReportTemplatesSettingInfo());
            SettingsController.Instance.RegisterSettingsInfo(new SchedulerMailContentSettingInfo());
            // The appearance setting is registered with IsInDefaultView set to false, which the
            // two other settings do not get.
            SettingsController.Instance.RegisterSettingsInfo(new ReportTypeAppearanceSettingInfo() {
                IsInDefaultView = false
            });

            // Later edits to report visibility or order reach
            // OnReportTypeAppearanceSettingChanged, which rebuilds and redistributes the report
            // lists.
            SettingsController.Instance.RegisterChangeHandler<ReportTypeAppearanceSetting>(OnReportTypeAppearanceSettingChanged);
        }

        /// <summary>
        /// Mirrors Plug step for step. Settings are unregistered by their Id constants instead of
        /// by the info objects Plug created.
        /// </summary>
        public void UnPlug() {
            ReportsModel.Instance.ReportEnqueued2 -= OnReportEnqueued;
            ReportsModel.Instance.ReportStatusChanged2 -= OnReportStatusChanged;
            ReportsModel.Instance.ReportFinished2 -= OnReportFinished;
            ReportsModel.Instance.ReportWizardRequested -= OnReportWizardRequested;

            SettingsController.Instance.UnregisterSettingsInfo(ReportTemplatesSetting.Id);
            SettingsController.Instance.UnregisterSettingsInfo(SchedulerMailContentSetting.Id);
            SettingsController.Instance.UnregisterSettingsInfo(ReportTypeAppearanceSetting.Id);

            SettingsController.Instance.UnregisterChangeHandler<ReportTypeAppearanceSetting>(OnReportTypeAppearanceSettingChanged);
        }

        /// <summary>
        /// Waits on the capability task through Result, so Start blocks until the server answers. A
        /// failed task surfaces here as an AggregateException and Start stops.
        /// </summary>
        private static ClientLimitationMetadataView GetLimitationsSync() => new ClientLimitationMetadataView(CapabilityModel.Instance.GetCapabilitiesAsync(ClientLimitationMetadataView.Key).Result);
        /// <summary>
        /// Reads the supported-services capability key with the same synchronous wait.
        /// </summary>
        private static SupportedServicesMetadataView GetSupportedServicesSync() => new SupportedServicesMetadataView(CapabilityModel.Instance.GetCapabilitiesAsync(SupportedServicesMetadataView.Key).Result);

        /// <summary>
        /// Callback for the settings load in Start. It builds every report view model, drops
        /// appearance entries whose report type was not built (saving only if one was dropped),
        /// then passes the lists on. The original array, not the pruned one, is used for ordering,
        /// so a stale entry can still raise the highest order number.
        /// </summary>
        private void InitBySettings(ReportTemplatesSetting templatesSetting, ReportTypeAppearanceSetting appearanceSetting) {
            ReportTypeViewModel[] allReports = GetAllReportTypeViewModels(templatesSetting, appearanceSetting);
            // A missing appearance setting becomes an empty array. GetVisibleAndOrderedReports
            // then numbers every report 1, 2, 3… in descriptor order, which gives the same order
            // as the null it receives from OnReportTypeAppearanceSettingChanged.
            ReportTypeAppearanceItem[] reportTypeAppearances = appearanceSetting == null ? new ReportTypeAppearanceItem[0] : appearanceSetting.ReportTypeAppearances;
            CleanNotActualAppiarances(allReports, reportTypeAppearances);
            UpdateReportsInControllersAndModel(allReports, reportTypeAppearances);
        }

        /// <summary>
        /// Builds one view model per report descriptor that has a description and a registered
        /// editor. Descriptors that fail either check are skipped. An exception is logged and skips
        /// only that report. Because these skips happen here, CleanNotActualAppiarances treats a
        /// report type without an editor as gone.
        /// </summary>
        private ReportTypeViewModel[] GetAllReportTypeViewModels(ReportTemplatesSetting templatesSetting, ReportTypeAppearanceSetting appearanceSetting) {
            IReportDescriptor[] reports = ReportDescriptionController.Instance.GetAllReports();
            List<ReportTypeViewModel> reportTypeViewModels = new List<ReportTypeViewModel>();

            // Indexes appearances by report type id. If the setting lists a type twice, the later
            // entry wins.
            Dictionary<Guid, ReportTypeAppearanceItem> appearanceSettingsDictionary = new Dictionary<Guid, ReportTypeAppearanceItem>();
            if (appearanceSetting != null && appearanceSetting.ReportTypeAppearances != null) {
                foreach (ReportTypeAppearanceItem appearance in appearanceSetting.ReportTypeAppearances) {
                    if (appearance != null) {
                        appearanceSettingsDictionary[appearance.ReportTypeId] = appearance;
                    }
                }
            }

            foreach (IReportDescriptor report in reports) {

                if (report == null) {
                    continue;
                }
                try {
                    ReportDescription description = report.GetReportDescription();

                    if (description == null) {
                        continue;
                    }

                    IReportEditor editor = ReportViewController.Instance.GetEditor(description.ReportTypeId);
                    if (editor == null) {
                        continue;
                    }
                    // The built-in default template always comes first and is flagged as default.
                    // The user's templates for this type follow, sorted by name, so "Weekly" and
                    // "Daily" give [default, Daily, Weekly].
                    ReportSettingsTemplate defaultTemplate = report.GetReportDefaultTemplate();

                    List<ReportTemplateViewModel> templates = new List<ReportTemplateViewModel>();
                    templates.Add(new ReportTemplateViewModel(defaultTemplate, true));

                    if (templatesSetting != null && templatesSetting.ReportTemplates != null && templatesSetting.ReportTemplates.Length > 0) {
                        templates.AddRange(
                            templatesSetting.ReportTemplates.Where(item => item != null && item.ReportTypeId == description.ReportTypeId)
                                .Select(template => new ReportTemplateViewModel(template, false))
                                .OrderBy(template => template.Name)
                        );
                    }

                    // Lets the quick-build flags be set by id. If two templates share an Id, only
                    // the later one can receive the flag.
                    Dictionary<Guid, ReportTemplateViewModel> templateViewModelsById = new Dictionary<Guid, ReportTemplateViewModel>(templates.Count);

                    foreach (ReportTemplateViewModel templateViewModel in templates) {
                        if (templateViewModel == null) {
                            continue;
                        }
                        templateViewModelsById[templateViewModel.Id] = templateViewModel;
                    }

                    // Only the values of this map are used. Any template of this report whose Id
                    // appears among them is flagged, whatever key it is stored under. Ids that
                    // belong to other report types find no match here.
                    if (templatesSetting != null && templatesSetting.QuickBuildDefaultTemplateIds != null) {
                        foreach (KeyValuePair<Guid, Guid> templateKey in templatesSetting.QuickBuildDefaultTemplateIds) {
                            Guid templateId = templateKey.Value;
                            if (templateViewModelsById.ContainsKey(templateId)) {
                                templateViewModelsById[templateId].IsQuickBuildDefault = true;
                            }
                        }
                    }

                    // Wraps each declared target, then adds the connection targets derived from
                    // Export and Archive. Without a target collection the report gets an empty
                    // target list.
                    ReportTargetInfoCollection reportTargetInfoCollection = report.GetReportTargetInfo();
                    List<ReportTargetViewModel> availableTargets = new List<ReportTargetViewModel>();
                    if (reportTargetInfoCollection != null) {
                        foreach (ReportTargetInfo reportTarget in reportTargetInfoCollection.Targets ?? new ReportTargetInfo[0]) {
                            availableTargets.Add(new ReportTargetViewModel(reportTarget));
                        }

                        if (reportTargetInfoCollection.Targets.Contains(new ReportTargetInfo(ReportTargetType.Export, ReportTargetCardinality.Many))) {
                            // An Export target with Many cardinality also makes Hadoop file
                            // system connections available, and an Archive target with Many
                            // cardinality makes archive connections available. No other pairing
                            // adds a target.
                            availableTargets.Add(new ReportTargetViewModel(new ReportTargetInfo(ReportTargetType.HadoopFileSystemConnection, ReportTargetCardinality.Many)));
                        }
                        if (reportTargetInfoCollection.Targets.Contains(new ReportTargetInfo(ReportTargetType.Archive, ReportTargetCardinality.Many))) {
                            availableTargets.Add(new ReportTargetViewModel(new ReportTargetInfo(ReportTargetType.ArchiveConnection, ReportTargetCardinality.Many)));
                        }
                    }

                    // Without an appearance entry the current data source stays Unknown.
                    ReportDataSourceType currentDataSource = ReportDataSourceType.Unknown;
                    ReportTypeAppearanceItem appearance;
                    if (appearanceSettingsDictionary.TryGetValue(description.ReportTypeId, out appearance)) {
                        if (appearance != null) {
                            currentDataSource = appearance.ReportDataSourceType;
                        }
                    }

                    // Targets and data source types are passed from the descriptor. The view model
                    // is what the controller, scheduler and ReportsModel lists are all built from.
                    ReportTypeViewModel reportTypeViewMode
                        = new ReportTypeViewModel(report, editor, templates, availableTargets, report.GetAvailableSourceTypes(), currentDataSource);

                    reportTypeViewModels.Add(reportTypeViewMode);
                }
                catch(Exception ex) {
                    LogManager.ExceptionLog.ErrorException(ex);
                }
            }

            return reportTypeViewModels.ToArray();
        }

        /// <summary>
        /// Passes the reports on in a fixed order: controller, then scheduler, then ReportsModel.
        /// The controller receives every report plus the ids of the visible ones in display order.
        /// If the controller or the scheduler is null, the method returns early, and ReportsModel
        /// is not updated either.
        /// </summary>
        private void UpdateReportsInControllersAndModel(ReportTypeViewModel[] reports, ReportTypeAppearanceItem[] reportTypeAppearances) {
            ReportTypeViewModel[] visibleAndOrderedReports = GetVisibleAndOrderedReports(reports, reportTypeAppearances) ?? new ReportTypeViewModel[0];

            // Null entries are skipped, so this id list may be shorter than the ordered report
            // array.
            List<Guid> visibleAndOrderedReportTypes = new List<Guid>(visibleAndOrderedReports.Length);
            foreach (ReportTypeViewModel visibleAndOrderedReport in visibleAndOrderedReports) {
                if (visibleAndOrderedReport == null) {
                    continue;
                }
                visibleAndOrderedReportTypes.Add(visibleAndOrderedReport.ReportTypeId);
            }

            ReportControllerViewModel reportController = _reportController;
            if (reportController == null) {
                return;
            }
            reportController.SetReports(reports, visibleAndOrderedReportTypes.ToArray());

            SchedulerControllerViewModel reportScheduler = _reportScheduler;
            if (reportScheduler == null) {
                return;
            }

            // A report reaches the scheduler only if its descriptor allows scheduling and at least
            // one template survives. The default template is kept only when quick build is also
            // allowed. Example: schedulable but not quick-buildable with [default, A] gives [A];
            // with only [default], the report is left out.
            List<ReportTypeViewModel> schedulerReports = new List<ReportTypeViewModel>();
            foreach (ReportTypeViewModel visibleAndOrderedReport in visibleAndOrderedReports) {
                if (visibleAndOrderedReport == null) {
                    continue;
                }

                try {
                    IReportDescriptor reportDescriptor = visibleAndOrderedReport.ReportDescriptor;
                    if (reportDescriptor == null) {
                        continue;
                    }

                    bool availableForQuickBuild = reportDescriptor.IsAvailalbleForQuickBuild();
                    bool availableForScheduling = reportDescriptor.IsAvailalbleForScheduling();

                    List<ReportTemplateViewModel> availableTemplates = new List<ReportTemplateViewModel>();
                    ObservableCollection<ReportTemplateViewModel> originalTemplates = visibleAndOrderedReport.Templates;
                    if (availableForScheduling && originalTemplates != null) {
                        foreach (ReportTemplateViewModel template in originalTemplates) {
                            if (template == null) {
                                continue;
                            }
                            if (template.IsDefault && !availableForQuickBuild) {
                                continue;
                            }
                            availableTemplates.Add(template);
                        }
                    }

                    if (availableTemplates.Count == 0) {
                        continue;
                    }

                    // A new view model is built, sharing the original's template objects, targets
                    // and data source, so the scheduler sees the filtered template list only.
                    IReportEditor editor = ReportViewController.Instance.GetEditor(visibleAndOrderedReport.ReportTypeId);
                    ReportTypeViewModel schedulerReport
                        = new ReportTypeViewModel(visibleAndOrderedReport.ReportDescriptor, editor, 
                            availableTemplates, visibleAndOrderedReport.ReportTargets, 
                            visibleAndOrderedReport.DataSourceTypes, visibleAndOrderedReport.CurrentDataSource);

                    schedulerReports.Add(schedulerReport);
                }
                catch(Exception ex) {
                    LogManager.ExceptionLog.ErrorException(ex);
                }
            }
            reportScheduler.SetReports(schedulerReports.ToArray());

            // Quick-build list for ReportsModel. Scheduling permission is not checked here, but
            // the descriptor must declare an Export target of any cardinality. The same
            // default-template rule applies.
            List<ReportTypeViewModel> visibleAndOrderedReportsForQuickBuildModel = new List<ReportTypeViewModel>();
            foreach(ReportTypeViewModel originalReport in visibleAndOrderedReports) {
                if(originalReport == null) {
                    continue;
                }
                try {
                    IReportDescriptor reportDescriptor = originalReport.ReportDescriptor;
                    if(reportDescriptor == null) {
                        continue;
                    }
                    bool availableForQuickBuild = reportDescriptor.IsAvailalbleForQuickBuild();

                    // The descriptor's own targets are read again, so the derived connection
                    // targets added in GetAllReportTypeViewModels never satisfy the Export check.
                    ReportTargetInfoCollection targetInfoCollection = reportDescriptor.GetReportTargetInfo();
                    if(targetInfoCollection == null || targetInfoCollection.Targets == null) {
                        continue;
                    }

                    bool exportTargetAvailable = false;
                    foreach(ReportTargetInfo reportTargetInfo in targetInfoCollection.Targets) {
                        if(reportTargetInfo.ReportTargetType == ReportTargetType.Export) {
                            exportTargetAvailable = true;
                            break;
                        }
                    }
                    if(!exportTargetAvailable) {
                        continue;
                    }

                    List<ReportTemplateViewModel> availableTemplates = new List<ReportTemplateViewModel>();
                    ObservableCollection<ReportTemplateViewModel> originalTemplates = originalReport.Templates;
                    if(originalTemplates == null) {
                        continue;
                    }
                    // Records whether the built-in default is also the quick-build default. Such a
                    // report is only offered when quick build is allowed.
                    bool containsDefaultForQuickBuild = false;
                    foreach(ReportTemplateViewModel template in originalTemplates) {
                        if(template == null) {
                            continue;
                        }
                        if(template.IsDefault && template.IsQuickBuildDefault) {
                            containsDefaultForQuickBuild = true;
                        }
                        if(template.IsDefault && !availableForQuickBuild) {
                            continue;
                        }
                        availableTemplates.Add(template);
                    }

                    if(availableTemplates.Count == 0) {
                        continue;
                    }

                    // Example: not quick-buildable, templates [default flagged as quick-build
                    // default, A]. The filter leaves [A], but this check still drops the report.
                    if(!availableForQuickBuild && containsDefaultForQuickBuild) {
                        continue;
                    }

                    IReportEditor editor = ReportViewController.Instance.GetEditor(originalReport.ReportTypeId);
                    ReportTypeViewModel availableReport
                        = new ReportTypeViewModel(originalReport.ReportDescriptor, editor, availableTemplates, 
                            originalReport.ReportTargets, originalReport.DataSourceTypes, originalReport.CurrentDataSource);
                    visibleAndOrderedReportsForQuickBuildModel.Add(availableReport);
                }
                catch(Exception ex) {
                    LogManager.ExceptionLog.ErrorException(ex);
                }
            }
            // ReportsModel gets the full, unfiltered list as well as the quick-build subset.
            UpdateReportsInReportsModel(reports, visibleAndOrderedReportsForQuickBuildModel.ToArray());
        }

        /// <summary>
        /// Converts both lists into ReportTypeInfo and hands them to ReportsModel as read-only
        /// lists. Entries without a descriptor, or whose conversion returns null, are left out of
        /// each list.
        /// </summary>
        private void UpdateReportsInReportsModel(ReportTypeViewModel[] allReports, ReportTypeViewModel[] quickBuildReportTypeViewModels) {
            List<ReportTypeInfo> allReportInfos = new List<ReportTypeInfo>();
            foreach (ReportTypeViewModel reportTypeViewModel in allReports ?? new ReportTypeViewModel[0]) {
                if (reportTypeViewModel == null || reportTypeViewModel.ReportDescriptor == null) {
                    continue;
                }
                ReportTypeInfo reportTypeInfo = ConvertToReportTypeInfo(reportTypeViewModel);
                if (reportTypeInfo == null) {
                    continue;
                }
                allReportInfos.Add(reportTypeInfo);
            }

            List<ReportTypeInfo> visibleReportInfos = new List<ReportTypeInfo>();
            // The second list passed to the model is built from the quick-build subset, not from
            // the controller's visible list.
            foreach (ReportTypeViewModel reportTypeViewModel in quickBuildReportTypeViewModels ?? new ReportTypeViewModel[0]) {
                if (reportTypeViewModel == null || reportTypeViewModel.ReportDescriptor == null) {
                    continue;
                }
                ReportTypeInfo reportTypeInfo = ConvertToReportTypeInfo(reportTypeViewModel);
                if (reportTypeInfo == null) {
                    continue;
                }
                visibleReportInfos.Add(reportTypeInfo);
            }

            ReportsModel.Instance.UpdateReportTypeInfos(new ReadOnlyList<ReportTypeInfo>(allReportInfos), new ReadOnlyList<ReportTypeInfo>(visibleReportInfos));
        }

        /// <summary>
        /// Converts the templates in list order. If several templates carry the IsDefault or
        /// IsQuickBuildDefault flag, the last one wins. If none does, that id stays null. A
        /// template that cannot be converted cannot supply either id.
        /// </summary>
        private ReportTypeInfo ConvertToReportTypeInfo(ReportTypeViewModel reportTypeViewModel) {
            if (reportTypeViewModel == null) {
                return null;
            }
            List<ReportSettingsTemplateInfo> templateInfos = new List<ReportSettingsTemplateInfo>();
            Guid? defaultTemplateId = null;
            Guid? defaultQuickBuildTemplateId = null;
            foreach (ReportTemplateViewModel templateViewModel in reportTypeViewModel.Templates ?? new ObservableCollection<ReportTemplateViewModel>()) {
                if (templateViewModel == null) {
                    continue;
                }
                ReportSettingsTemplateInfo templateInfo = ConvertToReportTemplateInfo(templateViewModel);
                if (templateInfo == null) {
                    continue;
                }
                if (templateViewModel.IsQuickBuildDefault) {
                    // The quick-build id is read from the converted info, while the default id
                    // below is read from the view model.
                    defaultQuickBuildTemplateId = templateInfo.Id;
                }
                if (templateViewModel.IsDefault) {
                    defaultTemplateId = templateViewModel.Id;
                }
                templateInfos.Add(templateInfo);
            }

            // The view model's data source enum is mapped to the model's type through
            // ReportDataSourceTypeConverter.
            return new ReportTypeInfo(reportTypeViewModel.ReportTypeId, reportTypeViewModel.Title, reportTypeViewModel.Description,
                ReportDataSourceTypeConverter.Convert(reportTypeViewModel.CurrentDataSource), 
                new ReadOnlyList<ReportSettingsTemplateInfo>(templateInfos), defaultTemplateId, defaultQuickBuildTemplateId);
        }

        /// <summary>
        /// Returns null when there is no view model or it holds no template. Otherwise it copies
        /// the template's settings, columns and culture, UI culture and time zone overrides into
        /// the info and returns its Clone().
        /// </summary>
        private ReportSettingsTemplateInfo ConvertToReportTemplateInfo(ReportTemplateViewModel templateViewModel) {
            ReportSettingsTemplate template = templateViewModel?.ReportTemplate;
            if (template == null) {
                return null;
            }

            return new ReportSettingsTemplateInfo(template.Id, template.ReportTypeId, template.Name,
                template.ReportSettings, template.ReportColumns,
                template.CustomCultureName, template.CustomUiCultureName, template.CustomTimezoneOlsonId).Clone();
        }

        /// <summary>
        /// Rebuilds all report view models from the current templates setting and the new
        /// appearance setting, then redistributes them. Unlike InitBySettings it does not prune
        /// stale appearance entries. A null setting leads to null appearances, which makes every
        /// report visible in descriptor order.
        /// </summary>
        private void OnReportTypeAppearanceSettingChanged(ReportTypeAppearanceSetting appearanceSetting) {
            SettingsController.Instance.GetSettings<ReportTemplatesSetting>(templateSetting => {
                ReportTypeViewModel[] allReports = GetAllReportTypeViewModels(templateSetting, appearanceSetting);
                UpdateReportsInControllersAndModel(allReports, appearanceSetting == null ? null : appearanceSetting.ReportTypeAppearances);
            });
        }

        /// <summary>
        /// Pairs a report with its stored appearance, or with one created on the fly, so the list
        /// can be sorted by OrderNumber.
        /// </summary>
        private class AppearancedReport {
            public ReportTypeAppearanceItem Appearance { get; set; }
            public ReportTypeViewModel Report { get; set; }
        }

        /// <summary>
        /// Only IsEnabled changes are handled. The scheduler's state is copied to the scheduler
        /// button and the controller button alike, and all other property changes are ignored.
        /// </summary>
        private void OnReportSchedulerPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if(e == null) {
                return;
            }
            if(e.PropertyName == nameof(SchedulerControllerViewModel.IsEnabled)) {
                SchedulerControllerViewModel reportScheduler = _reportScheduler;
                if(reportScheduler == null) {
                    return;
                }
                LauncherToggleButton schedulerButton = _schedulerButton;
                if(schedulerButton != null) {
                    schedulerButton.IsEnabled = reportScheduler.IsEnabled;
                }
                LauncherToggleButton controllerButton = _controllerButton;
                if(controllerButton != null) {
                    controllerButton.IsEnabled = reportScheduler.IsEnabled;
                }
            }
        }

        public void Start() {
            // The capability reads block on their tasks (see GetLimitationsSync); the server's limits
            // set how reports are polled and whether the wizard offers another delivery for a heavy
            // report.
            ClientLimitationMetadataView limitations = GetLimitationsSync();
            SupportedServicesMetadataView supportedServices = GetSupportedServicesSync();
            // UseClientLimitations is nullable, so a missing value counts as false.
            bool useLimitations = limitations.UseClientLimitations == true;
            // Computing-server use and parallel chunking are enabled only when the server reports
            // true. The polling periods, build timeout and quick computing days are passed on
            // unchanged.
            ReportsModel.Init(supportedServices.UseComputingServer == true,
                limitations.ReportPollingPeriodFirst,
                limitations.ReportPollingPerioSecond,
                limitations.ReportPollingPeriodRegular,
                limitations.ReportBuildTimeout,
                null,
                limitations.ReportQuickComputingDays,
                supportedServices.AllowParallelChunkingReportRequesting == true);

            // The build time of a report can only be estimated when the server names its performance.
            int? performanceMs = limitations.MinWorkloadPerformanceMs;
            // A null or non-positive performance turns estimation off: null > 0 is false in C#, so
            // 250 gives (true, 250) and null gives (false, 0). The workload maximum is passed only
            // when limitations apply, otherwise null.
            _reportController = new ReportControllerViewModel(useLimitations && performanceMs > 0, performanceMs ?? 0,
                useLimitations ? limitations.MaxNormalReportWorkloadMinutes : null);
            // These subscriptions are removed in Stop before the controller is closed.
            _reportController.ReportTemplatesChanged += OnReportTemplatesChanged;
            _reportController.Closed += OnControllerClosedByUser;
            _reportControllerView = new ReportControllerView { Model = _reportController };

            _reportScheduler = new SchedulerControllerViewModel();
            _reportScheduler.Closed += OnSchedulerClosedByUser;
            // Keeps the launcher buttons' enabled state in step with the scheduler.
            _reportScheduler.PropertyChanged += OnReportSchedulerPropertyChanged;
            _reportSchedulerView = new SchedulerControllerView { Model = _reportScheduler };

            // The buttons are registered before any view can be opened, because OpenController and
            // OpenScheduler set their IsChecked.
            InitLauncherButtons();
            SetupStimulsoft();

            // Settings are loaded last because UpdateReportsInControllersAndModel returns early
            // while either view model is still null.
            SettingsController.Instance.GetSettings<ReportTemplatesSetting, ReportTypeAppearanceSetting>(InitBySettings);
            // The scheduler's existing tasks are fetched through ReportsModel and delivered to
            // SetReportTasks.
            RequestSchedulerTasks();
        }

        /// <summary>
        /// Tears down in reverse of Start: buttons first, then the controller, the scheduler, their
        /// views, and finally the interaction handlers of each report editor. The fields are
        /// cleared last within each block.
        /// </summary>
        public void Stop() {
            UnInitLauncherButtons();

            ReportControllerViewModel reportController = _reportController;
            if(reportController != null) {
                reportController.ClearReports();
                reportController.ReportTemplatesChanged -= OnReportTemplatesChanged;
                reportController.Closed -= OnControllerClosedByUser;
                reportController.Close();
                // CloseController reads _reportController, so it must run before the field is set
                // to null, or the view would stay docked.
                CloseController();
                _reportController = null;
            }

            ReportControllerView reportControllerView = _reportControllerView;
            if(reportControllerView != null) {
                reportControllerView.Model = null;
                _reportControllerView = null;
            }

            SchedulerControllerViewModel reportScheduler = _reportScheduler;
            if(reportScheduler != null) {
                // Undocking happens before unsubscribing and clearing the field, for the same
                // reason as the controller block.
                CloseScheduler();
                reportScheduler.Closed -= OnSchedulerClosedByUser;
                reportScheduler.PropertyChanged -= OnReportSchedulerPropertyChanged;
                _reportScheduler = null;
            }

            SchedulerControllerView reportSchedulerView = _reportSchedulerView;
            if(reportSchedulerView != null) {
                reportSchedulerView.Model = null;
                _reportSchedulerView = null;
            }

            // Clears state held by each report editor's interaction handler, as listed by
            // GetAllInteractionHandlers.
            foreach(IReportInteractionHandler handler in GetAllInteractionHandlers()) {
                handler.Clear();
            }
        }

        /// <summary>
        /// The controller button goes into the Debugging launcher group and the scheduler button
        /// into the Administrations group. Images are loaded from the assembly's resources.
        /// Checking a button opens its view and unchecking closes it.
        /// </summary>
        private void InitLauncherButtons() {
            _controllerButton = new LauncherToggleButton(new Uri("/Scout.Explorer.Modules.Reports;component/Resources/Images/graph_icon.png", UriKind.Relative), LauncherGroup.Debugging,
                Properties.Resources.ReportController_Title);
            _controllerButton.Checked += OnControllerButtonChecked;
            _controllerButton.Unchecked += OnControllerButtonUnchecked;
            ViewController.Instance.RegisterLauncherItem(_controllerButton);

            _schedulerButton = new LauncherToggleButton(new Uri("/Scout.Explorer.Modules.Reports;component/Resources/Images/Scheduler-Icon-32.png", UriKind.Relative), LauncherGroup.Administrations,
                Properties.Resources.ReportScheduler_Title);
            _schedulerButton.Checked += OnSchedulerButtonChecked;
            _schedulerButton.Unchecked += OnSchedulerButtonUnchecked;
            ViewController.Instance.RegisterLauncherItem(_schedulerButton);
        }

        private void UnInitLauncherButtons() {
            LauncherToggleButton controllerButton = _controllerButton;
            if(controllerButton != null) {
                controllerButton.Checked -= OnControllerButtonChecked;
                controllerButton.Unchecked -= OnControllerButtonUnchecked;
                ViewController.Instance.UnRegisterLauncherItem(controllerButton);
            }
            LauncherToggleButton schedulerButton = _schedulerButton;
            if(schedulerButton != null) {
                schedulerButton.Checked -= OnSchedulerButtonChecked;
                schedulerButton.Unchecked -= OnSchedulerButtonUnchecked;
                ViewController.Instance.UnRegisterLauncherItem(schedulerButton);
            }
        }

        private void OnControllerButtonUnchecked(object sender, EventArgs e) {
            CloseController();
        }

        private void OnControllerButtonChecked(object sender, EventArgs e) {
            OpenController();
        }

        private void OnSchedulerButtonUnchecked(object sender, EventArgs e) {
            CloseScheduler();
        }

        private void OnSchedulerButtonChecked(object sender, EventArgs e) {
            OpenScheduler();
        }

        /// <summary>
        /// Chooses the Stimulsoft localization from the UI culture. Only the exact names "de-DE"
        /// and "de" select German, so "de-AT" falls back to English. The real culture name is still
        /// passed to StiLocalization afterwards.
        /// </summary>
        private void SetupStimulsoft() {
            if(CultureInfo.CurrentUICulture.Name == "de-DE" || CultureInfo.CurrentUICulture.Name == "de") {
                StiConfig.LoadLocalization(typeof(ReportsModule).Assembly.GetManifestResourceStream("Scout.Explorer.Modules.Reports.Loc_De.xml"));
                StiLocalization.Language = "LocDe";
                StiSettings.Set("Localization", "Folder", "de-DE");
            }
            else {
                StiConfig.LoadLocalization(typeof(ReportsModule).Assembly.GetManifestResourceStream("Scout.Explorer.Modules.Reports.Loc_En.xml"));
                StiLocalization.Language = "LocEn";
                StiSettings.Set("Localization", "Folder", "en-US");
            }
            StiLocalization.CultureName = CultureInfo.CurrentUICulture.Name;
            // Excel and HTML export use image resolution, and PDF export uses WYSIWYG rendering.
            StiOptions.Export.Excel.UseImageResolution = true;
            StiOptions.Export.Html.UseImageResolution = true;
            StiOptions.Export.Pdf.UseWysiwygRender = true;
        }

        private void OnControllerClosedByUser(object sender, EventArgs e) {
            OnControllerClosed();
        }

        /// <summary>
        /// Only resets the visible flag and unchecks the button, without calling Undock. It is used
        /// both after the user closes the view and at the end of CloseController.
        /// </summary>
        private void OnControllerClosed() {
            ReportControllerViewModel reportController = _reportController;
            if(reportController != null) {
                reportController.IsVisible = false;
            }
            LauncherToggleButton controllerButton = _controllerButton;
            if(controllerButton != null) {
                controllerButton.IsChecked = false;
            }
        }

        /// <summary>
        /// Undocks only while the view is visible. If unchecking the button raises Unchecked and
        /// comes back here, IsVisible is already false, so the view is not undocked twice.
        /// </summary>
        private void CloseController() {
            ReportControllerViewModel reportController = _reportController;
            if(reportController == null) {
                return;
            }
            if(reportController.IsVisible) {
                ViewController.Instance.Undock(_reportController);
            }
            OnControllerClosed();
        }

        /// <summary>
        /// A hidden view is invalidated and docked. An open one is only activated. IsVisible is set
        /// before the button is checked, so a nested Checked call finds the view visible and does
        /// not dock it again.
        /// </summary>
        private void OpenController() {
            ReportControllerViewModel reportController = _reportController;
            if(reportController == null) {
                return;
            }
            if(!reportController.IsVisible) {
                reportController.Invalidate();
                ViewController.Instance.Dock(reportController, _reportControllerView);
            }
            reportController.IsVisible = true;
            LauncherToggleButton controllerButton = _controllerButton;
            if(controllerButton != null) {
                controllerButton.IsChecked = true;
            }
            ViewController.Instance.Activate(reportController);
        }

        /// <summary>
        /// Uses the same descriptor, description and editor checks as GetAllReportTypeViewModels,
        /// but has no per-report exception handling. Editors without a handler add nothing.
        /// </summary>
        private IEnumerable<IReportInteractionHandler> GetAllInteractionHandlers() {
            IReportDescriptor[] reports = ReportDescriptionController.Instance.GetAllReports();
            List<IReportInteractionHandler> reportInteractionHandlers = new List<IReportInteractionHandler>();

            foreach(IReportDescriptor report in reports) {
                if(report == null) {
                    continue;
                }
                ReportDescription description = report.GetReportDescription();
                if(description == null) {
                    continue;
                }
                IReportEditor editor = ReportViewController.Instance.GetEditor(description.ReportTypeId);
                if(editor == null) {
                    continue;
                }
                IReportInteractionHandler interactionHandler = editor.GetInteractionHandler();
                if(interactionHandler != null) {
                    reportInteractionHandlers.Add(interactionHandler);
                }
            }

            return reportInteractionHandlers.ToArray();
        }

        private void OnSchedulerClosedByUser(object sender, EventArgs e) {
            OnSchedulerClosed();
        }

        private void OnSchedulerClosed() {
            SchedulerControllerViewModel reportScheduler = _reportScheduler;
            if(reportScheduler != null) {
                reportScheduler.IsVisible = false;
            }
            LauncherToggleButton schedulerButton = _schedulerButton;
            if(schedulerButton != null) {
                schedulerButton.IsChecked = false;
            }
        }

        /// <summary>
        /// Unlike CloseController, this undocks without checking IsVisible first.
        /// </summary>
        private void CloseScheduler() {
            SchedulerControllerViewModel reportScheduler = _reportScheduler;
            if(reportScheduler != null) {
                ViewController.Instance.Undock(reportScheduler);
            }
            OnSchedulerClosed();
        }

        /// <summary>
        /// Docks only when hidden and, unlike OpenController, does not activate the view. The
        /// button is checked even when the scheduler is null.
        /// </summary>
        private void OpenScheduler() {
            SchedulerControllerViewModel reportScheduler = _reportScheduler;
            if(reportScheduler != null) {
                if(!reportScheduler.IsVisible) {
                    ViewController.Instance.Dock(reportScheduler, _reportSchedulerView);
                }
                reportScheduler.IsVisible = true;
            }
            LauncherToggleButton schedulerButton = _schedulerButton;
            if(schedulerButton != null) {
                schedulerButton.IsChecked = true;
            }
        }


        /// <summary>
        /// Reapplies the view models from the event, together with the current appearance setting,
        /// to all three targets, then saves the templates setting. If the event carries no
        /// templates setting, nothing is updated or saved.
        /// </summary>
        private void OnReportTemplatesChanged(object sender, ReportTemplatesEventArgs e) {
            if (e == null) {
                return;
            }

            if (e.ReportTemplatesSetting != null) {
                SettingsController.Instance.GetSettings<ReportTypeAppearanceSetting>(appearanceSetting => {
                    UpdateReportsInControllersAndModel(e.ReportTypeViewModels, appearanceSetting == null ? null : appearanceSetting.ReportTypeAppearances);
                });
                SettingsController.Instance.SaveSettings(new[] {
                    e.ReportTemplatesSetting
                });
            }
        }

        /// <summary>
        /// Does nothing if the scheduler has not been created yet.
        /// </summary>
        private void RequestSchedulerTasks() {
            SchedulerControllerViewModel schedulerController = _reportScheduler;
            if(schedulerController == null) {
                return;
            }
            ReportsModel.Instance.RequestReportTasks(schedulerController.SetReportTasks);
        }

        /// <summary>
        /// Forwards the wizard request straight to the controller, without the UI-thread posting
        /// the report events get. Requests before Start or after Stop are dropped.
        /// </summary>
        private void OnReportWizardRequested(object sender, ReportWizardRequestEventArgs reportWizardRequestEventArgs) {
            ReportControllerViewModel reportController = _reportController;
            reportController?.BuildReport(reportWizardRequestEventArgs.WizardRequest);
        }

        /// <summary>
        /// Keeps only the non-null appearance entries whose report type was built. Example: five
        /// entries, one null and one for a missing type, leave three; 3 &lt; 5, so a new setting
        /// holding those three is saved. Nothing is saved when no entry was dropped.
        /// </summary>
        private void CleanNotActualAppiarances(ReportTypeViewModel[] allReports, ReportTypeAppearanceItem[] reportTypeAppearances) {
            if (allReports == null || reportTypeAppearances == null) {
                return;
            }

            HashSet<Guid> allReportTypes = new HashSet<Guid>();
            foreach (ReportTypeViewModel report in allReports) {
                if (report == null) {
                    continue;
                }
                allReportTypes.Add(report.ReportTypeId);
            }
            List<ReportTypeAppearanceItem> cleanedAppearences = new List<ReportTypeAppearanceItem>(reportTypeAppearances.Length);
            foreach (ReportTypeAppearanceItem appearance in reportTypeAppearances) {
                if (appearance != null && allReportTypes.Contains(appearance.ReportTypeId)) {
                    cleanedAppearences.Add(appearance);
                }
            }

            if (cleanedAppearences.Count < reportTypeAppearances.Length) {
                ReportTypeAppearanceSetting setting = new ReportTypeAppearanceSetting() {
                    ReportTypeAppearances = cleanedAppearences.ToArray()
                };
                SettingsController.Instance.SaveSetting(setting);
            }
        }

        /// <summary>
        /// Returns null for null input and the input unchanged for null appearances. Otherwise it
        /// drops reports whose stored appearance is hidden, numbers reports without one after the
        /// highest stored order, and sorts. Example: A order 2, B order 5 hidden, C and D unstored
        /// gives max 5, C=6, D=7, result A, C, D.
        /// </summary>
        private ReportTypeViewModel[] GetVisibleAndOrderedReports(ReportTypeViewModel[] allReports, ReportTypeAppearanceItem[] reportTypeAppearances) {
            if (allReports == null) {
                return null;
            }

            if (reportTypeAppearances == null) {
                return allReports;
            }

            int maxOrder = 0;
            Dictionary<Guid, ReportTypeAppearanceItem> appearancesByGuid = new Dictionary<Guid, ReportTypeAppearanceItem>();
            foreach (ReportTypeAppearanceItem apperance in reportTypeAppearances) {
                if (apperance == null) {
                    continue;
                }
                appearancesByGuid[apperance.ReportTypeId] = apperance;
                if (apperance.OrderNumber > maxOrder) {
                    maxOrder = apperance.OrderNumber;
                }
            }

            List<AppearancedReport> appearancedReports = new List<AppearancedReport>();
            // Order numbers created here are used only for sorting this call and are never saved.
            int nextOrderNumber = maxOrder;
            foreach (ReportTypeViewModel report in allReports) {
                if (report == null) {
                    continue;
                }

                ReportTypeAppearanceItem reportAppearance;
                if (appearancesByGuid.TryGetValue(report.ReportTypeId, out reportAppearance) && reportAppearance != null) {
                    if (!reportAppearance.IsVisible) {
                        continue;
                    }
                    appearancedReports.Add(new AppearancedReport {
                        Appearance = reportAppearance,
                        Report = report
                    });
                }
                else {
                    nextOrderNumber++;
                    ReportTypeAppearanceItem newReportAppearance =
                        new ReportTypeAppearanceItem(report.ReportTypeId, true, nextOrderNumber, report.CurrentDataSource);
                    appearancedReports.Add(new AppearancedReport {
                        Appearance = newReportAppearance,
                        Report = report
                    });
                }
            }

            // List.Sort is not stable, so reports with equal order numbers may come out in either
            // order.
            appearancedReports.Sort(((x, y) => Comparer<int>.Default.Compare(x.Appearance.OrderNumber, y.Appearance.OrderNumber)));

            List<ReportTypeViewModel> visibleAndOrderedReports = new List<ReportTypeViewModel>();
            foreach (AppearancedReport appearancedReportViewModel in appearancedReports) {
                visibleAndOrderedReports.Add(appearancedReportViewModel.Report);
            }

            return visibleAndOrderedReports.ToArray();
        }
    }
}
