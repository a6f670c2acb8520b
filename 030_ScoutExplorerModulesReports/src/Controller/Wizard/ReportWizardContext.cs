/*
 * Holds the whole state of a report-building wizard: the date range, the chosen report type,
 * template, settings and columns, the checkable trees of drivers, units and groups, the output
 * format and e-mail delivery. The constructor either starts with defaults or restores a saved
 * session, building the trees with saved items checked and indexing one quick-build default
 * template per report type. GetRest writes the state back into the same savings shape the
 * constructor reads, and GetReportRequest turns it into a report request. Template additions and
 * removals change the report view models directly and are also tracked per report type, so
 * GetReportTemplatesSetting can tell whether anything must be saved. Assigning
 * SelectedReportTargetType rebuilds the available target list, may clear driver and unit
 * selections, recounts targets and raises SelectedReportTargetTypeChanged.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Explorer.Modules.Reports.CoreReports;
using Scout.Explorer.Modules.Reports.Targets;
using Scout.Explorer.Modules.Reports.Templates;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.DataSources;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Client.DateHelpers;
using System.Collections.ObjectModel;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    /// <summary>
    /// Plain mutable state with no locking; most properties are simple pass-throughs, and the logic
    /// sits in the target-type setter, the constructor and the template tracking.
    /// </summary>
    public class ReportWizardContext
    {
        /// <summary>
        /// Set once from the constructor parameters, but the Templates lists inside these view
        /// models are changed by AddReportTemplates and RemoveReportTemplates.
        /// </summary>
        private readonly CoreReports.ReportTypeViewModel[] _allAvailableReports;
        private Guid[] _visibleReportIds;
        private readonly IReadOnlyList<ReportDataSourceType> _availableDataSourceTypes;
        private DateTime _beginDateTime;
        private DateTime _endDateTime;
        private CoreReports.ReportTypeViewModel _selectedReport;
        private ReportSettingsTemplate _selectedReportTemplate;
        private IReportSettings _selectedReportSettings;
        private ReportColumn[] _selectedReportColumns;
        /// <summary>
        /// Holds the saved session's report type on restore and null on a fresh start; the shown
        /// code only exposes it.
        /// </summary>
        private Guid? _previousReportType;
        private string _selectedReportCultureName;
        private string _selectedReportUiCultureName;
        private string _filterText;
        /// <summary>
        /// Report type id to its quick-build default template; a value may be null when a report
        /// type has neither a quick-build default nor a default template.
        /// </summary>
        private Dictionary<Guid, Templates.ReportTemplateViewModel> _quickBuildDefaultTemplates;
        private ObservableCollection<Targets.ReportTargetViewModel> _availableReportTargetTypes;
        private Targets.ReportTargetViewModel _selectedReportTargetType;
        private EventHandler _selectedReportTargetTypeChanged;
        /// <summary>
        /// Each Selected* array holds the checked items of the matching full tree array below it;
        /// on a fresh start the selected arrays stay null until a caller sets them.
        /// </summary>
        private CheckableTreeItem[] _selectedDrivers;
        private CheckableTreeItem[] _drivers;
        private CheckableTreeItem[] _selectedUnits;
        private CheckableTreeItem[] _units;
        private CheckableTreeItem[] _selectedEmployeesGroups;
        private CheckableTreeItem[] _employeesGroups;
        private CheckableTreeItem[] _selectedUnitGroups;
        private CheckableTreeItem[] _unitGroups;
        /// <summary>
        /// Changed only by UpdateTargetsCount, since the setter is private.
        /// </summary>
        private int _targetsCount;
        private ReportRenderFormat _outputFormat;
        private bool _useEmailDelivery;
        private string[] _eMails;
        private string _newEmail;

        /// <summary>
        /// Report type id to template ids removed this session; AddNewTemplate and RemoveTemplate
        /// keep each id in at most one of this and _addedTemplates, whichever operation came last.
        /// </summary>
        private readonly Dictionary<Guid, HashSet<Guid>> _removedTemplates;
        private readonly Dictionary<Guid, HashSet<Guid>> _addedTemplates;

        public ReportTypeViewModel[] AllAvailableReports => _allAvailableReports;

        public Guid[] VisibleReportIds { get => _visibleReportIds; set => _visibleReportIds = value; }

        public IReadOnlyList<ReportDataSourceType> AvailableDataSourceTypes => _availableDataSourceTypes;

        public DateTime BeginDateTime { get => _beginDateTime; set => _beginDateTime = value; }

        public DateTime EndDateTime { get => _endDateTime; set => _endDateTime = value; }

        public ReportTypeViewModel SelectedReport { get => _selectedReport; set => _selectedReport = value; }

        public ReportSettingsTemplate SelectedReportTemplate { get => _selectedReportTemplate; set => _selectedReportTemplate = value; }

        public IReportSettings SelectedReportSettings { get => _selectedReportSettings; set => _selectedReportSettings = value; }

        public ReportColumn[] SelectedReportColumns { get => _selectedReportColumns; set => _selectedReportColumns = value; }

        public Guid? PreviousReportType { get => _previousReportType; set => _previousReportType = value; }

        public string SelectedReportCultureName { get => _selectedReportCultureName; set => _selectedReportCultureName = value; }

        public string SelectedReportUiCultureName { get => _selectedReportUiCultureName; set => _selectedReportUiCultureName = value; }

        public string FilterText { get => _filterText; set => _filterText = value; }

        public Dictionary<Guid, Templates.ReportTemplateViewModel> QuickBuildDefaultTemplates { get => _quickBuildDefaultTemplates; set => _quickBuildDefaultTemplates = value; }

        public ObservableCollection<Targets.ReportTargetViewModel> AvailableReportTargetTypes { get => _availableReportTargetTypes; set => _availableReportTargetTypes = value; }
        public Targets.ReportTargetViewModel SelectedReportTargetType
        {
            get => _selectedReportTargetType;
            set
            {
                // Captured before the field is overwritten; it is null when no target was
                // selected, so the first assignment never clears the selections.
                var oldCardinality = _selectedReportTargetType?.TargetInfo.ReportTargetCardinality;
                // Rebuilt on every assignment, even of the same value, and expects SelectedReport
                // to be set because its ReportTargets is read directly; unit-group and
                // employee-group targets are left out of this list.
                AvailableReportTargetTypes = new ObservableCollection<Targets.ReportTargetViewModel>(SelectedReport.ReportTargets.Where(type => type.TargetInfo.ReportTargetType != ReportTargetType.UnitsGroup &&
                                                                                                                                                type.TargetInfo.ReportTargetType != ReportTargetType.EmployeeGroup));

                _selectedReportTargetType = value;
                // A null value falls back to the report's first target, which may be a group
                // target even though those are filtered out of AvailableReportTargetTypes.
                if (_selectedReportTargetType == null)
                {
                    if (SelectedReport?.ReportTargets != null)
                        _selectedReportTargetType = SelectedReport.ReportTargets.FirstOrDefault();
                }

                // Example: moving from a target of one cardinality to one of another clears the
                // selections; a null new target against a non-null old cardinality also counts as
                // a change.
                if (oldCardinality != null && _selectedReportTargetType?.TargetInfo.ReportTargetCardinality != oldCardinality)
                {
                    //Сбрасываем выделение если внезапно сменуили водил на юниты
                    SelectedDrivers = DeselectSelectedTreeItems(SelectedDrivers);
                    // Only driver and unit selections are reset here; employee-group and
                    // unit-group selections are kept.
                    SelectedUnits = DeselectSelectedTreeItems(SelectedUnits);

                    // Recount only after clearing, otherwise TargetsCount would still reflect the
                    // old selection.
                    UpdateTargetsCount();
                }

                // Raised on every assignment, whether or not the target actually changed.
                RaiseSelectedReportTargetTypeChanged();
            }
        }

        /// <summary>
        /// Unchecks every item so the tree controls show no selection, and returns an empty array
        /// for the caller to store; a null input also yields an empty array. The sort only fixes
        /// the order in which IsChecked changes.
        /// </summary>
        private static CheckableTreeItem[] DeselectSelectedTreeItems(CheckableTreeItem[] selected)
        {
            if (selected == null)
                return new CheckableTreeItem[0];

            foreach (var item in selected.OrderBy(item => item.DisplayText))
                item.IsChecked = false;

            return new CheckableTreeItem[0];
        }

        public event EventHandler SelectedReportTargetTypeChanged
        {
            add { _selectedReportTargetTypeChanged += value; }
            remove { _selectedReportTargetTypeChanged -= value; }
        }

        private void RaiseSelectedReportTargetTypeChanged()
        {
            // Subscribers receive null rather than EventArgs.Empty.
            _selectedReportTargetTypeChanged?.Invoke(this, null);
        }

        public CheckableTreeItem[] SelectedDrivers { get => _selectedDrivers; set => _selectedDrivers = value; }

        public CheckableTreeItem[] Drivers { get => _drivers; set => _drivers = value; }

        public CheckableTreeItem[] SelectedUnits { get => _selectedUnits; set => _selectedUnits = value; }

        public CheckableTreeItem[] Units { get => _units; set => _units = value; }

        public CheckableTreeItem[] SelectedEmployeesGroups { get => _selectedEmployeesGroups; set => _selectedEmployeesGroups = value; }

        public CheckableTreeItem[] EmployeeGroups { get => _employeesGroups; set => _employeesGroups = value; }

        public CheckableTreeItem[] SelectedUnitGroups { get => _selectedUnitGroups; set => _selectedUnitGroups = value; }

        public CheckableTreeItem[] UnitGroups { get => _unitGroups; set => _unitGroups = value; }

        public int TargetsCount { get => _targetsCount; private set => _targetsCount = value; }

        public ReportRenderFormat OutputFormat { get => _outputFormat; set => _outputFormat = value; }

        public bool UseEmailDelivery { get => _useEmailDelivery; set => _useEmailDelivery = value; }

        public string[] EMails { get => _eMails; set => _eMails = value; }

        public string NewEmail { get => _newEmail; set => _newEmail = value; }

        /// <summary>
        /// Dictionaries are created first, then a null contextParams throws; a null Savings means a
        /// fresh wizard, otherwise the saved session is restored.
        /// </summary>
        public ReportWizardContext(ReportWizardContextParams contextParams)
        {
            _removedTemplates = new Dictionary<Guid, HashSet<Guid>>();
            _addedTemplates = new Dictionary<Guid, HashSet<Guid>>();

            if (contextParams == null)
                throw new ArgumentNullException("contextParams");

            _allAvailableReports = contextParams.Reports;
            _availableReportTargetTypes = new ObservableCollection<Targets.ReportTargetViewModel>();
            _availableDataSourceTypes = contextParams.DataSourceTypes;
            VisibleReportIds = contextParams.VisibleReportIds;

            var savings = contextParams.Savings;
            if (savings == null)
            {
                // Default range is the whole current day, e.g. begin 00:00:00 and end 23:59:59 of
                // today.
                var now = DateTimeHelper.Now.Date;

                _beginDateTime = now;
                _endDateTime = now.Add(new TimeSpan(23, 59, 59));
                // An empty id array means the trees are built with nothing checked.
                _drivers = ReportsCheckableTreeHelper.BuildDriversTree(contextParams.Drivers, new int[0]);
                _employeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(contextParams.EmployeesGroups, new int[0]);

                _units = ReportsCheckableTreeHelper.BuildUnitsTree(contextParams.Units, new int[0]);
                _unitGroups = new CheckableTreeItem[0];

                _previousReportType = null;
                var email = string.Empty;
                var session = ScoutServerConnection.Instance?.CurrentSession;
                var user = ScoutServerConnection.Instance?.CurrentUser;

                // The recipient field is prefilled with the login only for a logged-in non-admin
                // user; admins and missing sessions get an empty string.
                if (session != null && !session.IsAdmin() && user != null)
                {
                    email = user.Login;
                }
                // The null-coalescing operator covers a null Login.
                _newEmail = email ?? string.Empty;
            }
            else
            {
                _previousReportType = savings.SelectedReport;
                // Without a saved range the same whole-day default as a fresh start is used.
                if (savings.Range.HasValue)
                {
                    _beginDateTime = savings.Range.Value.Begin;
                    _endDateTime = savings.Range.Value.End;
                }
                else
                {
                    var now = DateTimeHelper.Now.Date;

                    _beginDateTime = now;
                    _endDateTime = now.Add(new TimeSpan(23, 59, 59));
                }

                // Trees are rebuilt with the saved ids checked and saved groups expanded; the
                // selected arrays are then read back from the built trees instead of taken from
                // the savings.
                _drivers = ReportsCheckableTreeHelper.BuildDriversTreeWithExpanding(
                    contextParams.Drivers, 
                    savings.SelectedDriverIds, 
                    savings.ExpandedDriverGroupIds);

                _selectedDrivers = ReportsCheckableTreeHelper.GetSelectedItems(_drivers);

                _employeesGroups = ReportsCheckableTreeHelper.BuildEmployeesGroupsTree(
                    contextParams.EmployeesGroups,
                    savings.SelectedEmployeesGroupsIds);

                _selectedEmployeesGroups = ReportsCheckableTreeHelper.GetSelectedItems(_employeesGroups);

                _units = ReportsCheckableTreeHelper.BuildUnitsTreeWithExpanding(
                    contextParams.Units, 
                    savings.SelectedUnitIds, 
                    savings.ExpandedUnitGroupIds);

                _selectedUnits = ReportsCheckableTreeHelper.GetSelectedItems(_units);
                // Unit groups are never restored; both arrays start empty.
                _unitGroups = new CheckableTreeItem[0];
                _selectedUnitGroups = new CheckableTreeItem[0];

                // If the saved report type is no longer in the list this is null, and target and
                // template stay unset.
                _selectedReport = _allAvailableReports.FirstOrDefault(r => r.ReportTypeId == savings.SelectedReport);

                if (_selectedReport?.ReportTargets != null)
                {
                    // Goes through the property so AvailableReportTargetTypes is rebuilt; the
                    // target field is still null here, so the cardinality check cannot clear the
                    // freshly restored selections.
                    SelectedReportTargetType = _selectedReport.ReportTargets.FirstOrDefault(t => t.TargetInfo.Equals(savings.SelectedReportTargetType));

                    // Falls back to the report's first template when the saved template id no
                    // longer exists; stays null if the report has no templates.
                    var template = _selectedReport.Templates.Select(t => t.ReportTemplate).FirstOrDefault(t => t.Id == savings.SelectedReportTemplateId);
                    if (template == null)
                        template = _selectedReport.Templates.Select(t => t.ReportTemplate).FirstOrDefault();

                    _selectedReportTemplate = template;
                }

                _selectedReportSettings = savings.SelectedSettings;
                _selectedReportColumns = savings.SelectedColumns;
                _selectedReportCultureName = savings.SelectedReportCultureName;
                _selectedReportUiCultureName = savings.SelectedReportUiCultureName;
                _eMails = savings.Emails;
                _newEmail = savings.NewEmail;
                _useEmailDelivery = savings.UseEmailDelivery;
                _outputFormat = savings.OutputFormat;
            }

            //чтобы не перебирать коллекцию каждый раз - заполним словарь
            _quickBuildDefaultTemplates = new Dictionary<Guid, Templates.ReportTemplateViewModel>(_allAvailableReports.Length);
            // Preference per report type: the first IsQuickBuildDefault template, else the first
            // IsDefault template, else null. Example: templates [custom, default] with no
            // quick-build flag map the type to the default one.
            foreach (var reportType in _allAvailableReports)
            {
                var templates = reportType.Templates;
                var defaultQuick = templates.FirstOrDefault((template => template.IsQuickBuildDefault));
                if (defaultQuick != null)
                {
                    _quickBuildDefaultTemplates[reportType.ReportTypeId] = defaultQuick;
                }
                else
                {
                    var defaultTemplate = templates.FirstOrDefault((template => template.IsDefault));
                    _quickBuildDefaultTemplates[reportType.ReportTypeId] = defaultTemplate;
                }
            }

            // On a fresh start no target type is set yet, so this leaves TargetsCount at 0.
            UpdateTargetsCount();
        }

        /// <summary>
        /// Produces the savings the constructor can restore from. Null selections become empty
        /// arrays, and OfType keeps only driver, unit and employee-group leaves, skipping other
        /// node data. Driver and unit ids are deduplicated; employee-group ids are not.
        /// </summary>
        public WizardSessionSavings GetRest()
        {
            // A missing report becomes Guid.Empty and a missing target becomes a default
            // ReportTargetInfo, so the savings never carry null for those.
            var result = new WizardSessionSavings()
            {
                Range = new DateTimeRange(_beginDateTime, _endDateTime),
                SelectedDriverIds = SelectedDrivers
                    ?.Select(i => i.Data).OfType<DriverViewModel>()
                    .Select(i => i.Id)
                    .Distinct()
                    .ToArray() ?? new int[0],
                SelectedUnitIds = SelectedUnits?
                    .Select(i => i.Data).OfType<UnitViewModel>()
                    .Select(i => i.UnitId)
                    .Distinct()
                    .ToArray() ?? new int[0],
                SelectedEmployeesGroupsIds = SelectedEmployeesGroups?
                    .Select(i => i.Data).OfType<DriversGroupViewModel>()
                    .Select(i => i.Id)
                    .ToArray() ?? new int[0],
                SelectedReport = SelectedReport?.ReportTypeId ?? default,
                SelectedReportTemplateId = SelectedReportTemplate?.Id,
                SelectedReportTargetType = SelectedReportTargetType?.TargetInfo ?? new ReportTargetInfo(),
                SelectedSettings = SelectedReportSettings,
                SelectedColumns = SelectedReportColumns,
                SelectedReportCultureName = SelectedReportCultureName,
                SelectedReportUiCultureName = SelectedReportUiCultureName,
                ExpandedUnitGroupIds = ReportsCheckableTreeHelper.GetExpandedUnitGroupIds(_units),
                ExpandedDriverGroupIds = ReportsCheckableTreeHelper.GetExpandedDriverGroupIds(_drivers),
                Emails = EMails,
                NewEmail = NewEmail,
                UseEmailDelivery = UseEmailDelivery,
                OutputFormat = OutputFormat
            };
            return result;
        }

        /// <summary>
        /// Gathers every non-default template across all report types plus the quick-build default
        /// ids, or null when there is nothing to store.
        /// </summary>
        public ReportTemplatesSetting GetReportTemplatesSetting()
        {
            if (_allAvailableReports == null)
                return null;

            var templates = _allAvailableReports.SelectMany((item => item.Templates)).Where((item => !item.IsDefault)).Select((item => item.ReportTemplate)).ToArray();

            // Example: deleting the last custom template leaves the array empty but marks a
            // change, so a setting with an empty array is still returned and the deletion can be
            // persisted.
            if (templates.Length == 0 && !IsTemplateCollectionChanged())
                return null;


            var quickBuildDefaults = new Dictionary<Guid, Guid>();
            foreach (var templatePair in _quickBuildDefaultTemplates)
            {
                // Report types whose default lookup found nothing are skipped, so the map holds
                // only real template ids.
                if (templatePair.Value != null)
                    quickBuildDefaults.Add(templatePair.Key, templatePair.Value.Id);
            }

            return new ReportTemplatesSetting()
            {
                ReportTemplates = templates,
                QuickBuildDefaultTemplateIds = quickBuildDefaults
            };

        }

        /// <summary>
        /// Returns null until a report is chosen; without a selected target the first available one
        /// is used, and the data source comes from the report's current selection.
        /// </summary>
        public ReportRequestInfo GetReportRequest()
        {
            var report = SelectedReport;
            if (report == null)
                return null;

            var targetType = SelectedReportTargetType ?? AvailableReportTargetTypes.FirstOrDefault();

            return new ReportRequestInfo(
                report.ReportTypeId,
                new Scout.Infrastructure.DateTimeRange(BeginDateTime, EndDateTime),
                ReportsCheckableTreeHelper.GetReportTargets(targetType, SelectedUnits, SelectedDrivers, SelectedEmployeesGroups, SelectedUnitGroups),
                SelectedReportSettings,
                new ReportColumnCollection(SelectedReportColumns),
                ReportDataSourceTypeConverter.Convert(report.CurrentDataSource),
                SelectedReportCultureName,
                SelectedReportUiCultureName
            );
        }

        /// <summary>
        /// Looks the report up by id in _allAvailableReports and returns a copy of its template
        /// list, or an empty array when nothing matches.
        /// </summary>
        public Templates.ReportTemplateViewModel[] GetReportTemplates()
        {
            if (SelectedReport == null)
                return new ReportTemplateViewModel[0];

            var report = _allAvailableReports.FirstOrDefault(grp => (grp.ReportTypeId == SelectedReport.ReportTypeId));

            return report?.Templates.ToArray() ?? new ReportTemplateViewModel[0];
        }

        /// <summary>
        /// Templates whose ReportId matches no known report are skipped and not tracked as changes.
        /// </summary>
        public void AddReportTemplates(Templates.ReportTemplateViewModel[] reportTemplates)
        {
            foreach (var template in reportTemplates)
            {
                var reportTypeId = template.ReportId;
                var templateId = template.Id;
                var report = _allAvailableReports.FirstOrDefault((item => item.ReportTypeId == reportTypeId));
                if (report != null)
                {
                    report.Templates.Add(template);
                    AddNewTemplate(reportTypeId, templateId);
                }
            }
        }

        /// <summary>
        /// Mirror of AddReportTemplates: the template leaves the view model list and is recorded as
        /// removed, unknown report ids are ignored.
        /// </summary>
        public void RemoveReportTemplates(Templates.ReportTemplateViewModel[] reportTemplates)
        {
            foreach (var template in reportTemplates)
            {
                var reportTypeId = template.ReportId;
                var templateId = template.Id;
                var report = _allAvailableReports.FirstOrDefault((item => item.ReportTypeId == reportTypeId));
                if (report != null)
                {
                    report.Templates.Remove(template);
                    RemoveTemplate(reportTypeId, templateId);
                }
            }
        }

        /// <summary>
        /// Keeps the current target when the new report supports it; otherwise the first target is
        /// assigned through the property, which may clear selections and raise the change event. If
        /// the new report has no target list, the old target stays.
        /// </summary>
        public void SetSelectedReport(CoreReports.ReportTypeViewModel selectedReport)
        {
            SelectedReport = selectedReport;
            if (SelectedReport?.ReportTargets != null)
            {
                //если тип уже не подходит
                if (!SelectedReport.ReportTargets.Contains(SelectedReportTargetType))
                    SelectedReportTargetType = SelectedReport.ReportTargets.FirstOrDefault();
            }
        }

        /// <summary>
        /// Records a net addition; an id previously recorded as removed is taken back out of the
        /// removed set.
        /// </summary>
        private void AddNewTemplate(Guid reportTypeId, Guid templateId)
        {
            if (!_addedTemplates.ContainsKey(reportTypeId))
                _addedTemplates.Add(reportTypeId, new HashSet<Guid>());

            if (!_addedTemplates[reportTypeId].Contains(templateId))
                _addedTemplates[reportTypeId].Add(templateId);

            //если до этого шаблон удалили - то его и добавлять не надо - 
            //считаем это 0-ым изменением набора. Будем считать что эталонный набор уже загружен с сервера
            if (_removedTemplates.ContainsKey(reportTypeId) && _removedTemplates[reportTypeId].Contains(templateId))
                _removedTemplates[reportTypeId].Remove(templateId);
        }

        /// <summary>
        /// Records a net removal; an id previously recorded as added is taken out of the added set,
        /// but stays in the removed set.
        /// </summary>
        private void RemoveTemplate(Guid reportTypeId, Guid templateId)
        {
            if (!_removedTemplates.ContainsKey(reportTypeId))
                _removedTemplates.Add(reportTypeId, new HashSet<Guid>());
            if (!_removedTemplates[reportTypeId].Contains(templateId))
                _removedTemplates[reportTypeId].Add(templateId);

            //если до этого его добавили, то получается что шаблон добавили и тут же удалили - и его добавлять не надо
            if (_addedTemplates.ContainsKey(reportTypeId) && _addedTemplates[reportTypeId].Contains(templateId))
                _addedTemplates[reportTypeId].Remove(templateId);
        }

        /// <summary>
        /// True when either tracking map holds at least one id for any report type.
        /// </summary>
        private bool IsTemplateCollectionChanged()
        {
            return _removedTemplates.Values.Any(templateIds => templateIds.Count > 0) ||
                _addedTemplates.Values.Any(templateIds => templateIds.Count > 0);
        }

        /// <summary>
        /// Counts using the selection array that matches the current target type; with no target or
        /// another target type the previous count is kept.
        /// </summary>
        public void UpdateTargetsCount()
        {
            if (SelectedReportTargetType != null)
            {
                if (SelectedReportTargetType.TargetInfo.ReportTargetType == ReportTargetType.Driver)
                {
                    TargetsCount = ReportsCheckableTreeHelper.GetReportTargetsCount(SelectedReportTargetType, SelectedDrivers);
                }
                else if (SelectedReportTargetType.TargetInfo.ReportTargetType == ReportTargetType.Unit)
                {
                    TargetsCount = ReportsCheckableTreeHelper.GetReportTargetsCount(SelectedReportTargetType, SelectedUnits);
                }
                else if (SelectedReportTargetType.TargetInfo.ReportTargetType == ReportTargetType.UnitsGroup)
                {
                    TargetsCount = ReportsCheckableTreeHelper.GetReportTargetsCount(SelectedReportTargetType, SelectedUnitGroups);
                }
                else if (SelectedReportTargetType.TargetInfo.ReportTargetType == ReportTargetType.EmployeeGroup)
                {
                    TargetsCount = ReportsCheckableTreeHelper.GetReportTargetsCount(SelectedReportTargetType, SelectedEmployeesGroups);
                }
            }
        }
    }
}
