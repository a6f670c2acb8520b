/*
 * Holds the whole state of a report-scheduling wizard: the target type, the selected units,
 * drivers, employee groups or scope unit groups, the chosen report templates, the schedule, the
 * output format, the recipients and the mail-body choice. Each public constructor first runs the
 * private one, which builds the template tree, the sorted target-type list and the default mail
 * settings. One public constructor then restores an existing scheduled task for editing, and the
 * other restores a saved SchedulerWizardState. Selections are restored by rebuilding each
 * checkable tree through ReportsCheckableTreeHelper with the stored ids and reading the selected
 * items back. GetState, GetReportCreateTaskRequest and GetReportTask turn the current selection
 * into a state object, a create request or a task DTO.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Scout.Explorer.Modules.Reports.CoreReports;
using Scout.Explorer.Modules.Reports.Targets;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Properties;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public class SchedulerWizardContext
    {
        /// <summary>
        /// Set only on the task path; GetReportTask takes its Id, so a context built from a wizard
        /// state produces task id 0.
        /// </summary>
        private ScheduledReportTaskDtoV2 _editedReportTask = null;

        public string TaskName { get; set; }

        /// <summary>
        /// Filled once in the private constructor with the distinct target types of all report
        /// types, sorted by Comparison.
        /// </summary>
        public ReportTargetViewModel[] AvailableReportTargetTypes { get; set; }
        /// <summary>
        /// Decides which selection tree feeds the target count and the requests, and which
        /// templates are offered; it starts as the first sorted type, or null when none exist.
        /// </summary>
        public ReportTargetViewModel SelectedReportTargetType { get; set; }

        /// <summary>
        /// Source data from which DriverGroups is rebuilt each time a selection is restored.
        /// </summary>
        private readonly DriversGroupViewModel[] _driverGroups;
        /// <summary>
        /// DriverGroups is the displayed tree, while SelectedDrivers is what GetState maps to
        /// DriverViewModel ids and what the target helpers read.
        /// </summary>
        public CheckableTreeItem[] DriverGroups { get; set; }
        public CheckableTreeItem[] SelectedDrivers { get; set; }

        /// <summary>
        /// Employee groups share the driver group view model type, but they are built and read with
        /// the employee-group helpers.
        /// </summary>
        private readonly DriversGroupViewModel[] _employeesGroups;
        public CheckableTreeItem[] EmployeesGroups { get; set; }
        public CheckableTreeItem[] SelectedEmployeesGroups { get; set; }

        /// <summary>
        /// Units use the same pattern: _unitGroups is rebuilt into UnitGroups, and SelectedUnits is
        /// read as UnitViewModel items.
        /// </summary>
        private readonly UnitGroupViewModel[] _unitGroups;
        public CheckableTreeItem[] UnitGroups { get; set; }
        public CheckableTreeItem[] SelectedUnits { get; set; }

        /// <summary>
        /// Scope unit groups follow the same pattern; their selection is read with the compaction
        /// helper, and GetState maps it to ScopeId values.
        /// </summary>
        private readonly ScopeUnitsCountViewModel[] _scopesUnitsGroups;
        public CheckableTreeItem[] ScopesUnitsGroups { get; set; }
        public CheckableTreeItem[] SelectedScopesUnitsGroup { get; set; }

        /// <summary>
        /// One top-level item per report type, with that type's templates as children; it is built
        /// once and never rebuilt.
        /// </summary>
        public CheckableTreeItem[] Templates { get; set; }
        /// <summary>
        /// Subset of the top-level items in Templates whose report type supports
        /// SelectedReportTargetType; it is recomputed on init and by ApplyTargetSelection.
        /// </summary>
        public CheckableTreeItem[] FilteredReportTemplates { get; set; }
        public CheckableTreeItem[] _selectedTemplates = null;
        /// <summary>
        /// Only items whose Data is a ScheduledReportTemplateViewModel take effect here; GetState
        /// and GetSelectedTemplates skip all other items.
        /// </summary>
        public CheckableTreeItem[] SelectedTemplates
        {
            get { return _selectedTemplates; }
            set { _selectedTemplates = value; }
        }

        /// <summary>
        /// Tells GetTimeSettings which settings class the schedule needs, so it can tell whether
        /// the current TimeSettings must be replaced.
        /// </summary>
        public SchedulingPeriod SchedulingPeriod { get; set; }

        /// <summary>
        /// On restore this holds the result of Clone on the source settings, not the source object
        /// itself.
        /// </summary>
        public ISchedulingPeriodSettings TimeSettings { get; set; }

        public string[] EMails { get; set; }
        public string[] BlindCopyEmails { get; set; }

        /// <summary>
        /// Written only by UpdateTargetsCount; it stays 0 until a supported target type has been
        /// counted.
        /// </summary>
        public int TargetsCount { get; private set; }

        public ReportRenderFormat OutputFormat { get; set; }


        private readonly IReadOnlyList<ReportDataSourceType> _availableDataSourceTypes;
        public IReadOnlyList<ReportDataSourceType> AvailableDataSourceTypes { get { return _availableDataSourceTypes; } }


        #region Report Scheduler Mail Content Template

        /// <summary>
        /// Enumerated by GetSchedulerReportTemplateSetting without a null check, so it must be set
        /// before that method is called.
        /// </summary>
        public MailContentTemplateViewModel[] AvailableReportSchedulerTemplateViewModels { get; set; }

        /// <summary>
        /// Id of the chosen mail content template; it is passed unchanged into both the create
        /// request and the task DTO.
        /// </summary>
        public Guid? SelectedTemplateGuid { get; set; }

        /// <summary>
        /// Sent only when UseStandardMailBody is false; otherwise both request builders pass null
        /// for the body.
        /// </summary>
        public string MailBody { get; set; }
        /// <summary>
        /// On the state path this comes from the current user's time zone; on the task path it is
        /// replaced by the task's own value.
        /// </summary>
        public string CustomTimezoneOlsonId { get; set; }

        public bool UseStandardMailBody { get; set; }

        /// <summary>
        /// True only after a task that has a ReportTask has been loaded; the state path sets it to
        /// false.
        /// </summary>
        public bool IsEditingTask { get; set; }

        #endregion

        /// <summary>
        /// Editing constructor; it passes a null default mail template, so the mail settings start
        /// with the standard body until InitWizardFrom(task) overwrites them. Note that
        /// availableReports sits in a different position in the private constructor's parameter
        /// list.
        /// </summary>
        public SchedulerWizardContext(
            UnitGroupViewModel[] unitGroups,
            DriversGroupViewModel[] driverGroups,
            DriversGroupViewModel[] employeesGroups,
            ScopeUnitsCountViewModel[] scopesUnitsGroups,
            ReportTypeViewModel[] availableReports,
            IReadOnlyList<ReportDataSourceType> availableDataSourceTypes,
            MailContentTemplateViewModel[] availableMailContentTemplateViewModels,
            TaskItemViewModel task)
            : this(unitGroups, driverGroups, availableReports, employeesGroups, scopesUnitsGroups, availableDataSourceTypes, availableMailContentTemplateViewModels, null)
        {
            // The count is computed after init, because it depends on SelectedReportTargetType and
            // the Selected arrays that init fills. When the task or its ReportTask is null, only
            // SchedulingPeriod is set, and no selection tree is built.
            InitWizardFrom(task);
            UpdateTargetsCount();
        }

        public SchedulerWizardContext(
            UnitGroupViewModel[] unitGroups,
            DriversGroupViewModel[] driverGroups,
            ReportTypeViewModel[] availableReports,
            DriversGroupViewModel[] employeesGroups,
            ScopeUnitsCountViewModel[] scopesUnitsGroups,
            IReadOnlyList<ReportDataSourceType> availableDataSourceTypes,
            MailContentTemplateViewModel[] availableMailContentTemplateViewModels,
            MailContentTemplateViewModel defaultMailTemplateViewModel,
            SchedulerWizardState state)
            : this(unitGroups, driverGroups, availableReports, employeesGroups, scopesUnitsGroups, availableDataSourceTypes, availableMailContentTemplateViewModels, defaultMailTemplateViewModel)
        {
            // Restores selections from a saved state, or builds empty trees when the state is
            // null, then recounts the targets.
            InitWizardFrom(state);
            UpdateTargetsCount();
        }

        /// <summary>
        /// Shared setup for both public constructors; it runs before either InitWizardFrom
        /// overload, so the template tree and the target types exist when the selections are
        /// restored.
        /// </summary>
        private SchedulerWizardContext(UnitGroupViewModel[] unitGroups,
            DriversGroupViewModel[] driverGroups,
            ReportTypeViewModel[] availableReports,
            DriversGroupViewModel[] employeesGroups,
            ScopeUnitsCountViewModel[] scopesUnitsGroups,
            IReadOnlyList<ReportDataSourceType> availableDataSourceTypes,
            MailContentTemplateViewModel[] availableMailContentTemplateViewModels,
            MailContentTemplateViewModel defaultMailTemplateViewModel)
        {
            _driverGroups = driverGroups;
            _unitGroups = unitGroups;
            var availableReportTypeViewModels = availableReports;
            _employeesGroups = employeesGroups;
            _scopesUnitsGroups = scopesUnitsGroups;

            _availableDataSourceTypes = availableDataSourceTypes;
            // Templates is built before the target types, and InitWizardFrom later filters it by
            // the selected type.
            Templates = BuildScheduledReportTemplatesTree(availableReportTypeViewModels);

            AvailableReportTargetTypes = GetAvailableReportTargetTypes(availableReportTypeViewModels);
            // Because the list is already sorted, this picks the highest-ranked type under
            // Comparison; it is null when no report has targets.
            SelectedReportTargetType = AvailableReportTargetTypes.FirstOrDefault();

            // This placeholder period is replaced by InitWizardFrom, which falls back to DailyEx
            // when it has nothing to restore.
            SchedulingPeriod = default(SchedulingPeriod);
            OutputFormat = ReportRenderFormat.Pdf;

            AvailableReportSchedulerTemplateViewModels = availableMailContentTemplateViewModels;
            SelectedTemplateGuid = defaultMailTemplateViewModel?.Id;
            // The standard body is used unless a default template exists and has UseCustomMailBody
            // set to true. With a null template, the lifted comparison gives null == true, which
            // is false, so the standard body is chosen.
            UseStandardMailBody = !(defaultMailTemplateViewModel?.UseCustomMailBody == true);
            // The standard case takes the localized resource text, and the custom case takes the
            // template's own body.
            MailBody = UseStandardMailBody ? Resources.Reports_EmailBody : defaultMailTemplateViewModel?.CustomMailBody;
        }

        /// <summary>
        /// Collects every non-standard template as settings data and records the default template's
        /// id. When several templates are marked default, the last one in the array wins. A
        /// standard template can still be the default, even though it is left out of the list.
        /// </summary>
        public SchedulerMailContentSettings.SchedulerMailContentSetting GetSchedulerReportTemplateSetting()
        {
            List<SchedulerMailContentSettings.SchedulerMailContentTemplate> templateList = new List<SchedulerMailContentSettings.SchedulerMailContentTemplate>();
            // An empty nullable, so DefaultTemplateId stays null when no template is marked
            // default.
            Guid? defaultTemplateId = new Guid?();

            foreach (MailContentTemplateViewModel mailContentTemplate in AvailableReportSchedulerTemplateViewModels)
            {
                if (!mailContentTemplate.IsStandard)
                {
                    templateList.Add(mailContentTemplate.GetTemplateFromViewModel());
                }
                if (mailContentTemplate.IsDefault)
                {
                    defaultTemplateId = mailContentTemplate.Id;
                }
            }

            SchedulerMailContentSettings.SchedulerMailContentSetting templateSetting = new SchedulerMailContentSettings.SchedulerMailContentSetting()
            {
                MailTemplates = templateList.ToArray(),
                DefaultTemplateId = defaultTemplateId
            };

            return templateSetting;
        }

        /// <summary>
        /// Builds the report/template tree. Each report node carries a view model with no template
        /// but with the report's target set, and FilterReportTemplates tests that set. Each
        /// non-null template becomes a child node carrying the report's data sources and its
        /// current data source. A null input yields an empty array.
        /// </summary>
        private static CheckableTreeItem[] BuildScheduledReportTemplatesTree(ReportTypeViewModel[] availableReports)
        {
            if (availableReports == null)
                return new CheckableTreeItem[0];

            var reports = new List<CheckableTreeItem>();
            foreach (var reportTypeViewModel in availableReports)
            {
                // The HashSet removes duplicate target infos; the parent and all of its children
                // then share one read-only wrapper around it.
                var reportTargets = new HashSet<ReportTargetInfo>();
                foreach (var reportTarget in reportTypeViewModel.ReportTargets)
                {
                    if (reportTarget != null)
                        reportTargets.Add(reportTarget.TargetInfo);
                }
                var readReportTargets = new ReadOnlySet<ReportTargetInfo>(reportTargets);

                var reportViewModel = new ScheduledReportTemplateViewModel(null, false, readReportTargets, null, default(ReportDataSourceType));
                var reportTreeItem = new CheckableTreeItem(reportTypeViewModel.Title, reportViewModel, false);
                // A report type with a visible tool tip is shown disabled with that text, but its
                // template children are still added.
                if (reportTypeViewModel.ReportTypeToolTipVisible)
                {
                    reportTreeItem.ToolTipText = reportTypeViewModel.ReportTypeToolTip;
                    reportTreeItem.IsEnabled = false;
                }

                if (reportTypeViewModel.Templates != null)
                    foreach (var reportViewModelTemplate in reportTypeViewModel.Templates)
                    {
                        if (reportViewModelTemplate?.ReportTemplate != null)
                        {
                            var templateViewModel = new ScheduledReportTemplateViewModel(reportViewModelTemplate.ReportTemplate, reportViewModelTemplate.IsDefault, readReportTargets, reportTypeViewModel.DataSourceTypes, reportTypeViewModel.CurrentDataSource);
                            var templateTreeItem = new CheckableTreeItem(templateViewModel.Name, templateViewModel, false);

                            reportTreeItem.Items.Add(templateTreeItem);
                        }
                    }

                reports.Add(reportTreeItem);
            }
            // Each top-level item is explicitly set unchecked before the array is returned.
            foreach (var report in reports)
            {
                report.IsChecked = false;
            }
            return reports.ToArray();
        }

        /// <summary>
        /// Snapshots the current selection into a SchedulerWizardState that InitWizardFrom(state)
        /// can later restore.
        /// </summary>
        public SchedulerWizardState GetState()
        {
            // Without a selected type, the state records UnitsGroup with Many cardinality.
            var reportTargetInfo = (SelectedReportTargetType != null ? SelectedReportTargetType.TargetInfo : new ReportTargetInfo(ReportTargetType.UnitsGroup, ReportTargetCardinality.Many));
            // Only items whose Data is of the matching type count, so group nodes mixed into the
            // selection are skipped, and Distinct removes repeated ids. For example, a group node
            // plus drivers 5, 5 and 7 gives [5, 7]. A null selection gives an empty array.
            var driverIds = SelectedDrivers?.Select(item => item.Data).OfType<DriverViewModel>().Select(unit => unit.Id).Distinct().ToArray() ?? new int[0];
            var unitIds = SelectedUnits?.Select(item => item.Data).OfType<UnitViewModel>().Select(unit => unit.UnitId).Distinct().ToArray() ?? new int[0];
            var employeesGroupsIds = SelectedEmployeesGroups?.Select(item => item.Data).OfType<DriversGroupViewModel>().Select(driverGroup => driverGroup.Id).Distinct().ToArray() ?? new int[0];
            var scopesUnitsGroupIds = SelectedScopesUnitsGroup?.Select(item => item.Data).OfType<ScopeUnitsCountViewModel>().Select(scopeCount => scopeCount.ScopeId).Distinct().ToArray() ?? new int[0];
            // Selected items with non-template data are filtered out below with OfType.
            var templates = SelectedTemplates ?? new CheckableTreeItem[0];
            var renderFormat = OutputFormat;

            // The recipient lists are copied with ToArray, so later changes to the arrays in this
            // context do not reach the state.
            var state = new SchedulerWizardState
            {
                ReportTargetInfo = reportTargetInfo,
                SelectedDriverIds = driverIds,
                SelectedUnitIds = unitIds,
                SelectedEmployeesGroups = employeesGroupsIds,
                SelectedScopesUnitsGroups = scopesUnitsGroupIds,
                SelectedTimeSettings = this.TimeSettings,
                SelectedReportTemplates = templates.Select(x => x.Data).OfType<ScheduledReportTemplateViewModel>().ToArray(),
                SelectedRenderFormat = renderFormat,
                EMails = (this.EMails ?? new string[0]).ToArray(),
                HiddenEmails = (this.BlindCopyEmails ?? new string[0]).ToArray(),
                MailBody = MailBody,
                UseStandardMailBody = UseStandardMailBody,
                SelectedTemplateGuid = SelectedTemplateGuid
            };
            return state;
        }

        /// <summary>
        /// Gathers the target types of all report types, keyed by TargetInfo.GetHashCode(). When
        /// several targets share a hash, only the first one seen is kept, even across report types.
        /// Reports with null or empty target lists and null targets are skipped.
        /// </summary>
        private ReportTargetViewModel[] GetAvailableReportTargetTypes(ReportTypeViewModel[] availableReports)
        {
            if (availableReports == null || availableReports.Length == 0)
            {
                return new ReportTargetViewModel[0];
            }

            var targets = new Dictionary<int, ReportTargetViewModel>();
            foreach (var reportTypeViewModel in availableReports)
            {
                if (reportTypeViewModel?.ReportTargets == null || reportTypeViewModel.ReportTargets.Count == 0)
                    continue;

                foreach (var target in reportTypeViewModel.ReportTargets)
                {
                    if (target == null)
                        continue;
                    if (!targets.ContainsKey(target.TargetInfo.GetHashCode()))
                    {
                        targets.Add(target.TargetInfo.GetHashCode(), target);
                    }
                }
            }

            // Dictionary order is not relied on; the values are put in order by Comparison.
            var list = targets.Values.ToList();
            list.Sort(Comparison);
            return list.ToArray();
        }

        /// <summary>
        /// Ranks target types for display: UnitsGroup first, then ScopesUnits, then Driver, then
        /// EmployeeGroup, with PlatformOnly placed after the others. A pair with the same type and
        /// cardinality compares equal, and when either side is Unknown the first argument is
        /// reported as smaller.
        /// </summary>
        private int Comparison(ReportTargetViewModel target1, ReportTargetViewModel target2)
        {
            var info1 = target1.TargetInfo;
            var info2 = target2.TargetInfo;

            if (info1.ReportTargetType == ReportTargetType.Unknown || info2.ReportTargetType == ReportTargetType.Unknown)
                return -1;

            if (info1.ReportTargetType == info2.ReportTargetType && info1.ReportTargetCardinality == info2.ReportTargetCardinality)
                return 0;

            // A UnitsGroup beats every other type in either argument position; these two checks
            // make the top rank symmetric.
            if (info1.ReportTargetType == ReportTargetType.UnitsGroup && info2.ReportTargetType != ReportTargetType.UnitsGroup)
                return -1;
            if (info1.ReportTargetType != ReportTargetType.UnitsGroup && info2.ReportTargetType == ReportTargetType.UnitsGroup)
                return 1;

            // This is reached only when neither side is UnitsGroup, so ScopesUnits sorts ahead of
            // everything that remains.
            if (info1.ReportTargetType == ReportTargetType.ScopesUnits && info2.ReportTargetType != ReportTargetType.ScopesUnits)
                return -1;

            if (info1.ReportTargetType == ReportTargetType.Driver && info2.ReportTargetType == ReportTargetType.EmployeeGroup)
                return -1;

            // A Driver loses to UnitsGroup and ScopesUnits; the check for UnitsGroup is already
            // settled by the earlier branches.
            if (info1.ReportTargetType == ReportTargetType.Driver && (info2.ReportTargetType == ReportTargetType.UnitsGroup || info2.ReportTargetType == ReportTargetType.ScopesUnits))
                return 1;

            // EmployeeGroup sorts after Driver, UnitsGroup and ScopesUnits.
            if (info1.ReportTargetType == ReportTargetType.EmployeeGroup && (info2.ReportTargetType == ReportTargetType.Driver || info2.ReportTargetType == ReportTargetType.UnitsGroup || info2.ReportTargetType == ReportTargetType.ScopesUnits))
                return 1;

            if (info1.ReportTargetType == info2.ReportTargetType)
                return (byte)info2.ReportTargetCardinality - (byte)info2.ReportTargetCardinality;

            // PlatformOnly sorts after any type not handled by the earlier branches.
            if (info1.ReportTargetType == ReportTargetType.PlatformOnly)
                return 1;
            if (info2.ReportTargetType == ReportTargetType.PlatformOnly)
                return -1;

            // Any remaining pair of different types is treated as equal.
            return 0;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void InitWizardFrom(SchedulerWizardState rest)
        {
            // On this path the time zone always comes from the current user; it is null when there
            // is no connection or no user.
            CustomTimezoneOlsonId = ScoutServerConnection.Instance?.CurrentUser?.TimeZoneOlsonId;
            if (rest == null)
            {
                DriverGroups = ReportsCheckableTreeHelper.BuildDriversTree(_driverGroups, new int[0]);
                UnitGroups = ReportsCheckableTreeHelper.BuildUnitsTree(_unitGroups, new int[0]);
                EmployeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(_employeesGroups, new int[0]);
                // The scope tree takes two id arrays; only the first carries the stored selection
                // here, unlike the ScopesUnits restore in SetSelectedReportTargets.
                ScopesUnitsGroups = ReportsCheckableTreeHelper.BuildUnitGroupsTree(_scopesUnitsGroups, new int[0], new int[0]);
                SchedulingPeriod = SchedulingPeriod.DailyEx;
                OutputFormat = ReportRenderFormat.Pdf;
                return;
            }

            DriverGroups = ReportsCheckableTreeHelper.BuildDriversTree(_driverGroups, rest.SelectedDriverIds);
            SelectedDrivers = ReportsCheckableTreeHelper.GetSelectedItems(DriverGroups);

            UnitGroups = ReportsCheckableTreeHelper.BuildUnitsTree(_unitGroups, rest.SelectedUnitIds);
            SelectedUnits = ReportsCheckableTreeHelper.GetSelectedItems(UnitGroups);

            EmployeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(_employeesGroups, rest.SelectedEmployeesGroups);
            // Employee groups are read with the flat helper and scope groups with the compaction
            // helper; GetState and UpdateTargetsCount consume these same arrays.
            SelectedEmployeesGroups = ReportsCheckableTreeHelper.GetFlatSelectedItems(EmployeesGroups);

            ScopesUnitsGroups = ReportsCheckableTreeHelper.BuildUnitGroupsTree(_scopesUnitsGroups, rest.SelectedScopesUnitsGroups, new int[0]);
            SelectedScopesUnitsGroup = ReportsCheckableTreeHelper.GetSelectedItemsWithCompaction(ScopesUnitsGroups, true);

            // A null stored setting leaves TimeSettings and SchedulingPeriod untouched.
            InitTimeSettings(rest.SelectedTimeSettings);

            // The type is matched with Equals. If the stored type is no longer available, the
            // result is null and the filter below returns every template.
            SelectedReportTargetType = AvailableReportTargetTypes.FirstOrDefault(t => t.TargetInfo.Equals(rest.ReportTargetInfo));

            FilteredReportTemplates = FilterReportTemplates(Templates, SelectedReportTargetType);
            // Template child nodes are indexed by template Id, and a later duplicate Id overwrites
            // an earlier one. Only nodes under the filtered reports are indexed.
            var templateItemsById = new Dictionary<Guid, CheckableTreeItem>();
            foreach (var templates in FilteredReportTemplates)
            {
                if (templates?.Items != null)
                {
                    foreach (var templateItem in templates.Items)
                    {
                        if (templateItem.Data is ScheduledReportTemplateViewModel reportViewModel)
                            templateItemsById[reportViewModel.Id] = templateItem;
                    }
                }
            }

            //проставляем все галочки, чтобы они выглядили так, как было до редактирования
            var items = new List<CheckableTreeItem>();
            // Stored templates that are not found among the filtered nodes are dropped without
            // notice. The data source is restored only when the stored template has one.
            if (rest.SelectedReportTemplates != null)
            {
                foreach (var template in rest.SelectedReportTemplates)
                {
                    if (template == null)
                        continue;

                    if (templateItemsById.TryGetValue(template.Id, out var checkableItem))
                    {
                        checkableItem.IsChecked = true;
                        if (checkableItem.Data is ScheduledReportTemplateViewModel reportViewModel && template.CurrentDataSource != null)
                            reportViewModel.SetDataSource(template.CurrentDataSource.DataSourceType);
                        items.Add(checkableItem);
                    }
                }
            }

            // Only nodes that were matched and checked end up in the selection.
            SelectedTemplates = items.ToArray();

            UseStandardMailBody = rest.UseStandardMailBody;
            // With the standard body, the stored text is ignored and the resource text is shown.
            MailBody = UseStandardMailBody ? Resources.Reports_EmailBody : rest.MailBody;
            SelectedTemplateGuid = rest.SelectedTemplateGuid;

            OutputFormat = rest.SelectedRenderFormat;

            EMails = rest.EMails ?? new string[0];
            BlindCopyEmails = rest.HiddenEmails ?? new string[0];

            // A context restored from a state counts as a new task, not as an edit.
            IsEditingTask = false;

            SelectedTemplateGuid = rest.SelectedTemplateGuid;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void InitWizardFrom(TaskItemViewModel task)
        {
            // Without a task body there is nothing to restore, so only the default period is set.
            if (task?.ReportTask == null)
            {
                SchedulingPeriod = SchedulingPeriod.DailyEx;
                return;
            }

            TaskName = task.Title;
            // Kept so that GetReportTask reuses this task's Id.
            _editedReportTask = task.ReportTask;

            // The DTO's target info is cast to ReportTargetInfo and matched against the available
            // types; null means no match.
            SelectedReportTargetType = GetSelectedReportTargetType(_editedReportTask.ReportTargets);
            // This call also fills the Selected arrays and recomputes TargetsCount when ids and a
            // type are present.
            SetSelectedReportTargets(_editedReportTask.ReportTargets);

            FilteredReportTemplates = FilterReportTemplates(Templates, SelectedReportTargetType);

            // Same Id index as the state path; each template's data source is applied to its
            // matching node.
            var templateItemsById = new Dictionary<Guid, CheckableTreeItem>();
            foreach (var templates in FilteredReportTemplates)
            {
                if (templates?.Items != null)
                {
                    foreach (var templateItem in templates.Items)
                    {
                        if (templateItem.Data is ScheduledReportTemplateViewModel reportViewModel)
                            templateItemsById[reportViewModel.Id] = templateItem;
                    }
                }
            }


            //проставляем все галочки, чтобы они выглядили так, как было до редактирования:
            var items = new List<CheckableTreeItem>();
            if (_editedReportTask.Templates != null)
            {
                foreach (var template in _editedReportTask.Templates)
                {
                    if (template == null)
                        continue;

                    if (templateItemsById.TryGetValue(template.Id, out var checkableItem))
                    {
                        // Checking the node makes the tree show the selection the task was saved
                        // with.
                        checkableItem.IsChecked = true;
                        (checkableItem.Data as ScheduledReportTemplateViewModel)?.SetDataSource(template.DataSourceType);
                        items.Add(checkableItem);
                    }
                }
            }
            // Only templates found under the filtered reports are kept.
            SelectedTemplates = items.ToArray();

            IsEditingTask = true;
            // The body is copied even when the standard body is in use; the request builders send
            // null in that case anyway.
            MailBody = _editedReportTask.CustomMailBody;
            UseStandardMailBody = !_editedReportTask.UseCustomMailBody;

            // The settings are cloned, and the period follows their concrete type.
            InitTimeSettings(_editedReportTask.TimeSettings);
            OutputFormat = task.ReportTask.OutputFormat;
            // The addresses are copied into new arrays; a null list becomes an empty array.
            EMails = _editedReportTask.EMails != null ? new List<string>(_editedReportTask.EMails).ToArray() : new string[0];
            BlindCopyEmails = _editedReportTask.BlindCopyEMails != null ? new List<string>(_editedReportTask.BlindCopyEMails).ToArray() : new string[0];
            SelectedTemplateGuid = _editedReportTask.CustomMailTemplateId;
            // Overrides the time zone with the task's own value, even when that value is null.
            CustomTimezoneOlsonId = _editedReportTask.CustomTimezoneOlsonId;
        }

        /// <summary>
        /// Stores a clone of the settings and derives SchedulingPeriod from their concrete class.
        /// An unrecognized class maps to Never, and null leaves both values unchanged.
        /// </summary>
        private void InitTimeSettings(ISchedulingPeriodSettings timeSettings)
        {
            if (timeSettings == null)
                return;

            TimeSettings = timeSettings.Clone();

            if (timeSettings is SchedulingDailyPeriodSettings)
            {
                SchedulingPeriod = SchedulingPeriod.Daily;
            }
            else if (timeSettings is SchedulingWeeklyPeriodSettings)
            {
                SchedulingPeriod = SchedulingPeriod.Weekly;
            }
            else if (timeSettings is SchedulingMonthlyPeriodSettings)
            {
                SchedulingPeriod = SchedulingPeriod.Monthly;
            }
            else if (timeSettings is SchedulingOneTimePeriodSettings)
            {
                SchedulingPeriod = SchedulingPeriod.OneTime;
            }
            else if (timeSettings is SchedulingDailyExPeriodSettings)
            {
                SchedulingPeriod = SchedulingPeriod.DailyEx;
            }
            else if (timeSettings is SchedulingWeeklyExPeriodSettings)
            {
                SchedulingPeriod = SchedulingPeriod.WeeklyEx;
            }
            else if (timeSettings is SchedulingMonthlyExPeriodSettings)
            {
                SchedulingPeriod = SchedulingPeriod.MonthlyEx;
            }
            else
            {
                SchedulingPeriod = SchedulingPeriod.Never;
            }
        }

        /// <summary>
        /// Returns null when the task has no targets or when no available type equals its target
        /// info.
        /// </summary>
        private ReportTargetViewModel GetSelectedReportTargetType(ScheduledReportTargetCollectionDto reportTargets)
        {
            if (reportTargets == null)
                return null;

            return AvailableReportTargetTypes.FirstOrDefault(rtt => rtt.TargetInfo.Equals((ReportTargetInfo)reportTargets.ReportTargetInfo));
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private void SetSelectedReportTargets(ScheduledReportTargetCollectionDto reportTargets)
        {
            if (reportTargets?.TargetIds == null || SelectedReportTargetType == null)
            {
                UnitGroups = ReportsCheckableTreeHelper.BuildUnitsTree(_unitGroups, new int[0]);
                DriverGroups = ReportsCheckableTreeHelper.BuildDriversTree(_driverGroups, new int[0]);
                EmployeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(_employeesGroups, new int[0]);
                ScopesUnitsGroups = ReportsCheckableTreeHelper.BuildUnitGroupsTree(_scopesUnitsGroups, new int[0], new int[0]);
                return;
            }

            var info = SelectedReportTargetType.TargetInfo;
            switch (info.ReportTargetType)
            {
                case ReportTargetType.UnitsGroup:
                    // The ids are copied into a new array before being passed to the tree builder.
                    UnitGroups = ReportsCheckableTreeHelper.BuildUnitsTree(_unitGroups, new List<int>(reportTargets.TargetIds).ToArray());
                    DriverGroups = ReportsCheckableTreeHelper.BuildDriversTree(_driverGroups, new int[0]);
                    EmployeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(_employeesGroups, new int[0]);
                    ScopesUnitsGroups = ReportsCheckableTreeHelper.BuildUnitGroupsTree(_scopesUnitsGroups, new int[0], new int[0]);
                    break;
                case ReportTargetType.Driver:
                    UnitGroups = ReportsCheckableTreeHelper.BuildUnitsTree(_unitGroups, new int[0]);
                    DriverGroups = ReportsCheckableTreeHelper.BuildDriversTree(_driverGroups, new List<int>(reportTargets.TargetIds).ToArray());
                    EmployeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(_employeesGroups, new int[0]);
                    ScopesUnitsGroups = ReportsCheckableTreeHelper.BuildUnitGroupsTree(_scopesUnitsGroups, new int[0], new int[0]);
                    break;
                case ReportTargetType.EmployeeGroup:
                    EmployeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(_employeesGroups, new List<int>(reportTargets.TargetIds).ToArray());
                    DriverGroups = ReportsCheckableTreeHelper.BuildDriversTree(_driverGroups, new int[0]);
                    UnitGroups = ReportsCheckableTreeHelper.BuildUnitsTree(_unitGroups, new int[0]);
                    ScopesUnitsGroups = ReportsCheckableTreeHelper.BuildUnitGroupsTree(_scopesUnitsGroups, new int[0], new int[0]);
                    break;
                case ReportTargetType.ScopesUnits:
                    var scopeIds = new List<int>(reportTargets.TargetIds).ToArray();
                    // For scope unit groups the same ids are passed as both id arguments, unlike
                    // the empty second argument on the state path.
                    ScopesUnitsGroups = ReportsCheckableTreeHelper.BuildUnitGroupsTree(_scopesUnitsGroups, scopeIds, scopeIds);
                    EmployeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(_employeesGroups, new int[0]);
                    DriverGroups = ReportsCheckableTreeHelper.BuildDriversTree(_driverGroups, new int[0]);
                    UnitGroups = ReportsCheckableTreeHelper.BuildUnitsTree(_unitGroups, new int[0]);
                    break;
            }
            // Every Selected array is read back from its tree, so the trees built empty yield
            // empty selections.
            SelectedUnits = ReportsCheckableTreeHelper.GetSelectedItems(UnitGroups);
            SelectedDrivers = ReportsCheckableTreeHelper.GetSelectedItems(DriverGroups);
            SelectedEmployeesGroups = ReportsCheckableTreeHelper.GetFlatSelectedItems(EmployeesGroups);
            SelectedScopesUnitsGroup = ReportsCheckableTreeHelper.GetSelectedItemsWithCompaction(ScopesUnitsGroups, true);
            // Counted here and again by the constructor after init; both passes read the same
            // arrays.
            UpdateTargetsCount();
        }

        /// <summary>
        /// Turns the selected nodes into template data. Nodes without a template view model, or
        /// whose view model returns null data, are skipped; a null selection gives an empty array.
        /// </summary>
        private ScheduledReportSettingsTemplateData[] GetSelectedTemplates()
        {
            if (SelectedTemplates == null)
                return new ScheduledReportSettingsTemplateData[0];

            var result = new List<ScheduledReportSettingsTemplateData>();
            foreach (var item in SelectedTemplates)
            {
                var viewModel = item.Data as ScheduledReportTemplateViewModel;

                var template = viewModel?.GetTemplateData();
                if (template != null)
                    result.Add(template);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Keeps the top-level report nodes whose target set contains the selected target info;
        /// their children are not filtered one by one. A null target returns the input array
        /// itself, and null or empty input gives an empty array.
        /// </summary>
        private static CheckableTreeItem[] FilterReportTemplates(CheckableTreeItem[] templates, ReportTargetViewModel selectedReportTarget)
        {
            if (templates == null || templates.Length == 0)
                return new CheckableTreeItem[0];

            if (selectedReportTarget == null)
                return templates;

            var filtered = new List<CheckableTreeItem>(templates.Length);
            foreach (var template in templates)
            {
                var targets = (template?.Data as ScheduledReportTemplateViewModel)?.Targets;
                if (targets != null && targets.Contains(selectedReportTarget.TargetInfo))
                    filtered.Add(template);
            }
            return filtered.ToArray();
        }

        /// <summary>
        /// Builds a create request from the current selection. The target helper picks the
        /// selection list that matches SelectedReportTargetType, and the result is converted into
        /// the DTO collection.
        /// </summary>
        public ScheduledReportCreateTaskRequestV2 GetReportCreateTaskRequest()
        {
            var reportTargets = ConvertToScheduledReportTargetCollection(ReportsCheckableTreeHelper.GetReportTargets(SelectedReportTargetType, SelectedUnits, SelectedDrivers, SelectedEmployeesGroups, SelectedScopesUnitsGroup));

            var templates = new ReadOnlyList<ScheduledReportSettingsTemplateData>(GetSelectedTemplates());

            var isUserMailBody = !UseStandardMailBody;
            // A standard body is sent as null, with the flag false.
            var mailBody = isUserMailBody ? MailBody : null;

            var user = ScoutServerConnection.Instance?.CurrentUser;

            // Null recipient arrays are passed as null, not as empty lists. The cultures come from
            // the current user and are null without a connection.
            return new ScheduledReportCreateTaskRequestV2(TaskName, mailBody, isUserMailBody, reportTargets, templates, SchedulingPeriod, TimeSettings, OutputFormat, EMails != null ? new ReadOnlyList<string>(EMails) : null, BlindCopyEmails != null ? new ReadOnlyList<string>(BlindCopyEmails) : null, user?.CultureName, user?.UiCultureName, CustomTimezoneOlsonId, SelectedTemplateGuid);
        }

        /// <summary>
        /// Same as GetReportCreateTaskRequest, but adds the edited task's Id (0 for a new task) and
        /// the session user id (0 without a session).
        /// </summary>
        public ScheduledReportTaskDtoV2 GetReportTask()
        {
            var reportTargets = ConvertToScheduledReportTargetCollection(ReportsCheckableTreeHelper.GetReportTargets(SelectedReportTargetType, SelectedUnits, SelectedDrivers, SelectedEmployeesGroups, SelectedScopesUnitsGroup));

            var templates = new ReadOnlyList<ScheduledReportSettingsTemplateData>(GetSelectedTemplates());

            var isUserMailBody = !UseStandardMailBody;
            var mailBody = isUserMailBody ? MailBody : null;

            var user = ScoutServerConnection.Instance?.CurrentUser;
            var sessionUserId = ScoutServerConnection.Instance?.CurrentSession?.UserId ?? 0;

            return new ScheduledReportTaskDtoV2(_editedReportTask?.Id ?? 0, TaskName, mailBody, isUserMailBody, sessionUserId, reportTargets, templates, SchedulingPeriod, TimeSettings, OutputFormat, EMails != null ? new ReadOnlyList<string>(EMails) : null, BlindCopyEmails != null ? new ReadOnlyList<string>(BlindCopyEmails) : null, user?.CultureName, user?.UiCultureName, CustomTimezoneOlsonId, SelectedTemplateGuid);
        }

        /// <summary>
        /// Both info and its ReportTargetInfo are dereferenced, so the helper must return a
        /// non-null collection.
        /// </summary>
        private static ScheduledReportTargetCollectionDto ConvertToScheduledReportTargetCollection(ReportTargetCollection info)
        {
            var reportTargetInfoDto = ConvertToScheduledReportTargetInfo(info.ReportTargetInfo);
            var collection = new ReadOnlyList<int>(info.TargetIds);
            return new ScheduledReportTargetCollectionDto(reportTargetInfoDto, collection);
        }

        private static ScheduledReportTargetInfo ConvertToScheduledReportTargetInfo(ReportTargetInfo info)
        {
            return new ScheduledReportTargetInfo(info.ReportTargetType, info.ReportTargetCardinality);
        }

        /// <summary>
        /// Recomputes TargetsCount from the Selected array that matches the current target type.
        /// With a null type, or a type other than these four, the previous count is kept.
        /// </summary>
        public void UpdateTargetsCount()
        {
            if (this.SelectedReportTargetType != null)
            {
                if (this.SelectedReportTargetType.TargetInfo.ReportTargetType == ReportTargetType.Driver)
                {
                    TargetsCount = ReportsCheckableTreeHelper.GetReportTargetsCount(this.SelectedReportTargetType, this.SelectedDrivers);
                }

                if (this.SelectedReportTargetType.TargetInfo.ReportTargetType == ReportTargetType.UnitsGroup)
                {
                    TargetsCount = ReportsCheckableTreeHelper.GetReportTargetsCount(this.SelectedReportTargetType, this.SelectedUnits);
                }

                if (this.SelectedReportTargetType.TargetInfo.ReportTargetType == ReportTargetType.EmployeeGroup)
                {
                    TargetsCount = ReportsCheckableTreeHelper.GetReportTargetsCount(this.SelectedReportTargetType, this.SelectedEmployeesGroups);
                }

                if (this.SelectedReportTargetType.TargetInfo.ReportTargetType == ReportTargetType.ScopesUnits)
                {
                    TargetsCount = ReportsCheckableTreeHelper.GetReportTargetsCount(this.SelectedReportTargetType, this.SelectedScopesUnitsGroup);
                }
            }
        }

        /// <summary>
        /// Returns the current TimeSettings when its class already matches SchedulingPeriod;
        /// otherwise it returns new default settings for that period. At most one branch can match,
        /// because SchedulingPeriod has a single value.
        /// </summary>
        private ISchedulingPeriodSettings GetTimeSettings()
        {
            var result = TimeSettings;
            ISchedulingPeriodSettings emptyTimeSettings = result;

            // For Never and OneTime, the range runs from today at 00:00 to today at 23:59:59,
            // since tomorrowStart is set to today. OneTime builds at the next midnight.
            var today = DateTimeHelper.Now.Date;
            var tomorrow = today.AddDays(1);
            var tomorrowStart = today;
            var tomorrowEnd = tomorrowStart.AddDays(1).AddSeconds(-1);

            // Default build time for the periodic schedules: 03:00.
            var time = TimeSpan.FromHours(3);

            if (this.SchedulingPeriod == SchedulingPeriod.Never && !(result is SchedulingNeverPeriodSettings))
            {
                emptyTimeSettings = new SchedulingNeverPeriodSettings()
                {
                    BeginDateTime = tomorrowStart,
                    EndDateTime = tomorrowEnd
                };
            }

            if (this.SchedulingPeriod == SchedulingPeriod.OneTime && !(result is SchedulingOneTimePeriodSettings))
            {
                emptyTimeSettings = new SchedulingOneTimePeriodSettings()
                {
                    BeginDateTime = tomorrowStart,
                    BuildDateTime = tomorrow,
                    EndDateTime = tomorrowEnd
                };
            }

            if (this.SchedulingPeriod == SchedulingPeriod.Daily && !(result is SchedulingDailyPeriodSettings))
            {
                emptyTimeSettings = new SchedulingDailyPeriodSettings()
                {
                    BuildTime = time
                };
            }
            if (this.SchedulingPeriod == SchedulingPeriod.Weekly && !(result is SchedulingWeeklyPeriodSettings))
            {
                // The weekly default builds on Saturday at 03:00, and the monthly default on day 1
                // at 03:00.
                emptyTimeSettings = new SchedulingWeeklyPeriodSettings()
                {
                    BuildDay = DayOfWeek.Saturday,
                    BuildTime = time
                };
            }
            if (this.SchedulingPeriod == SchedulingPeriod.Monthly && !(result is SchedulingMonthlyPeriodSettings))
            {
                emptyTimeSettings = new SchedulingMonthlyPeriodSettings()
                {
                    BuildDay = 1,
                    BuildTime = time
                };
            }

            if (this.SchedulingPeriod == SchedulingPeriod.DailyEx && !(result is SchedulingDailyExPeriodSettings))
            {
                // The DailyEx default builds at 03:00 and covers today from 00:00 to 23:59:59.
                emptyTimeSettings = new SchedulingDailyExPeriodSettings(time, TimeSpan.FromHours(0), DailyExPeriodDay.Today, new TimeSpan(0, 23, 59, 59), DailyExPeriodDay.Today);
            }

            if (this.SchedulingPeriod == SchedulingPeriod.WeeklyEx && !(result is SchedulingWeeklyExPeriodSettings))
            {
                emptyTimeSettings = new SchedulingWeeklyExPeriodSettings(new WeeklyExPeriodTime(time, 5), new WeeklyExPeriodTime(TimeSpan.FromHours(0), -7), new WeeklyExPeriodTime(new TimeSpan(0, 23, 59, 59), -1));
            }

            if (this.SchedulingPeriod == SchedulingPeriod.MonthlyEx && !(result is SchedulingMonthlyExPeriodSettings))
            {
                // The MonthlyEx default uses day 1 and the 03:00 build time.
                emptyTimeSettings = new SchedulingMonthlyExPeriodSettings(1, time);
            }

            // If no branch replaced it, the current TimeSettings is returned unchanged, which can
            // be null.
            return emptyTimeSettings;
        }

        /// <summary>
        /// Call this after SelectedReportTargetType changes. It refilters the reports and removes
        /// from SelectedTemplates the nodes whose template is no longer offered. For example, if
        /// templates A and B are selected and only A's report supports the new type, only A
        /// remains. Nodes that are removed are not unchecked here.
        /// </summary>
        public void ApplyTargetSelection()
        {
            FilteredReportTemplates = SchedulerWizardContext.FilterReportTemplates(Templates, SelectedReportTargetType);

            // These are the Ids of all template nodes still visible under the filtered reports.
            var allViewModels = new HashSet<Guid>();
            foreach (var templates in FilteredReportTemplates ?? new CheckableTreeItem[0])
            {
                if (templates?.Items != null)
                {
                    foreach (var item in templates.Items)
                    {
                        if (item?.Data is ScheduledReportTemplateViewModel reportViewModel)
                            allViewModels.Add(reportViewModel.Id);
                    }
                }
            }

            var selectedItems = new List<CheckableTreeItem>(allViewModels.Count);
            foreach (var item in SelectedTemplates ?? new CheckableTreeItem[0])
            {
                if (item?.Data is ScheduledReportTemplateViewModel reportViewModel && allViewModels.Contains(reportViewModel.Id))
                    selectedItems.Add(item);
            }
            SelectedTemplates = selectedItems.ToArray();
        }

        /// <summary>
        /// Call this after SchedulingPeriod changes, so that TimeSettings is replaced by defaults
        /// of the matching class when its current class no longer fits.
        /// </summary>
        public void ApplayTimeSelection()
        {
            TimeSettings = GetTimeSettings();
        }
    }
}
