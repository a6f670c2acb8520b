/*
 * Runs a wizard page where the user picks report templates from a checkable tree, a scheduling
 * period and an output format, and keeps all three choices in the shared SchedulerWizardContext.
 * The constructor sets one boolean flag per period and per format from the context's current
 * values. Each flag setter writes its option back to the context when set true, and IsValid checks
 * the context rather than the flags. OnNavigated subscribes to IsChecked changes on the tree's
 * second-level items, so each check rebuilds SelectedTemplates through UpdateSelection.
 * ApplyPageChanges calls the context's ApplayTimeSelection and removes those subscriptions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public class ReportsPageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Shared wizard state: the page reads templates, period and format from it and writes the
        /// template selection, period and format back to it.
        /// </summary>
        private readonly SchedulerWizardContext _context;

        /// <summary>
        /// Computed once in the constructor; the private setter raises no change notification, so
        /// the value stays fixed for this instance.
        /// </summary>
        private bool _isDataSourceSelectionVisible;
        /// <summary>
        /// More than one data source type is available
        /// </summary>
        public bool IsDataSourceSelectionVisible
        {
            get
            {
                return _isDataSourceSelectionVisible;
            }
            private set
            {
                _isDataSourceSelectionVisible = value;
            }
        }
        /// <summary>
        /// The tree binds to the context's filtered templates; UpdateSelection and the handler
        /// wiring walk this same array's roots and their direct children.
        /// </summary>
        public CheckableTreeItem[] Templates { get { return _context.FilteredReportTemplates; } }
        public CheckableTreeItem[] SelectedTemplates
        {
            get { return _context.SelectedTemplates; }
            // Stores the array in the context, then raises IsValid and SelectedTemplates; a null
            // or empty array makes the page invalid.
            set
            {
                _context.SelectedTemplates = value;
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => SelectedTemplates);
            }
        }

        /// <summary>
        /// Localized text from the module resources, looked up on each read.
        /// </summary>
        public string SearchEmptyText
        {
            get { return Resources.ReportWizard_TemplatesTree_SearchEmptyText; }
        }

        /// <summary>
        /// Called from the constructor with the context's stored period. Setting the matching flag
        /// true writes that same period back, so the context value does not change. For example,
        /// Weekly clears all eight flags and then raises IsWeeklyTimeSettings.
        /// </summary>
        private void InitTimeSettings(SchedulingPeriod schedulingPeriod)
        {
            // Clear every flag before raising the matching one. Setting a flag to false never
            // writes to the context, so this reset leaves _context.SchedulingPeriod untouched. A
            // period with no case here (such as Unknown) leaves every flag false.
            IsNeverTimeSettings =
                IsOneTimeSettings =
                    IsDailyTimeSettings =
                        IsWeeklyTimeSettings =
                            IsMonthlyTimeSettings =
                                IsDailyExTimeSettings =
                                    IsWeeklyExTimeSettings =
                                        IsMonthlyExTimeSettings = false;

            // Find out the selected checkbox and save the time settings in the context
            switch (schedulingPeriod)
            {
                case SchedulingPeriod.Never:
                    IsNeverTimeSettings = true;
                    break;
                case SchedulingPeriod.OneTime:
                    IsOneTimeSettings = true;
                    break;
                case SchedulingPeriod.Daily:
                    IsDailyTimeSettings = true;
                    break;
                case SchedulingPeriod.Weekly:
                    IsWeeklyTimeSettings = true;
                    break;
                case SchedulingPeriod.Monthly:
                    IsMonthlyTimeSettings = true;
                    break;
                case SchedulingPeriod.DailyEx:
                    IsDailyExTimeSettings = true;
                    break;
                case SchedulingPeriod.WeeklyEx:
                    IsWeeklyExTimeSettings = true;
                    break;
                case SchedulingPeriod.MonthlyEx:
                    IsMonthlyExTimeSettings = true;
                    break;
            }
        }

        #region Time

        private bool _isNeverTimeSettings;
        public bool IsNeverTimeSettings
        {
            get { return _isNeverTimeSettings; }
            // Setting true writes the period to the context before the equality check, so the
            // context is updated even when the flag was already true. Setting false only clears
            // the local flag, and the context keeps its last period until another flag is set
            // true. Notifications fire only when the flag actually changes. The other seven period
            // flags follow the same pattern with their own period.
            set
            {
                if (value)
                    _context.SchedulingPeriod = SchedulingPeriod.Never;
                if (_isNeverTimeSettings == value)
                    return;
                _isNeverTimeSettings = value;
                RaisePropertyChanged(() => IsNeverTimeSettings);
                RaisePropertyChanged(() => IsValid);
            }
        }

        private bool _isOneTimeSettings;
        public bool IsOneTimeSettings
        {
            get { return _isOneTimeSettings; }
            set
            {
                if (value)
                    _context.SchedulingPeriod = SchedulingPeriod.OneTime;
                if (_isOneTimeSettings == value)
                    return;
                _isOneTimeSettings = value;
                RaisePropertyChanged(() => IsOneTimeSettings);
                RaisePropertyChanged(() => IsValid);
            }
        }

        private bool _isDailyTimeSettings;
        public bool IsDailyTimeSettings
        {
            get { return _isDailyTimeSettings; }
            set
            {
                if (value)
                    _context.SchedulingPeriod = SchedulingPeriod.Daily;
                if (_isDailyTimeSettings == value)
                    return;
                _isDailyTimeSettings = value;
                RaisePropertyChanged(() => IsDailyTimeSettings);
                RaisePropertyChanged(() => IsValid);
            }
        }


        private bool _isWeeklyTimeSettings;
        public bool IsWeeklyTimeSettings
        {
            get { return _isWeeklyTimeSettings; }
            set
            {
                if (value)
                    _context.SchedulingPeriod = SchedulingPeriod.Weekly;
                if (_isWeeklyTimeSettings == value)
                    return;
                _isWeeklyTimeSettings = value;
                RaisePropertyChanged(() => IsWeeklyTimeSettings);
                RaisePropertyChanged(() => IsValid);
            }
        }

        private bool _isMonthlyTimeSettings;
        public bool IsMonthlyTimeSettings
        {
            get { return _isMonthlyTimeSettings; }
            set
            {
                if (value)
                    _context.SchedulingPeriod = SchedulingPeriod.Monthly;
                if (_isMonthlyTimeSettings == value)
                    return;
                _isMonthlyTimeSettings = value;
                RaisePropertyChanged(() => IsMonthlyTimeSettings);
                RaisePropertyChanged(() => IsValid);
            }
        }

        private bool _isMonthlyExTimeSettings;
        public bool IsMonthlyExTimeSettings
        {
            get { return _isMonthlyExTimeSettings; }
            set
            {
                if (value)
                    _context.SchedulingPeriod = SchedulingPeriod.MonthlyEx;
                if (_isMonthlyExTimeSettings == value)
                    return;
                _isMonthlyExTimeSettings = value;
                RaisePropertyChanged(() => IsMonthlyExTimeSettings);
                RaisePropertyChanged(() => IsValid);
            }
        }

        private bool _isDailyExTimeSettings;
        public bool IsDailyExTimeSettings
        {
            get { return _isDailyExTimeSettings; }
            set
            {
                if (value)
                    _context.SchedulingPeriod = SchedulingPeriod.DailyEx;
                if (_isDailyExTimeSettings == value)
                    return;
                _isDailyExTimeSettings = value;
                RaisePropertyChanged(() => IsDailyExTimeSettings);
                RaisePropertyChanged(() => IsValid);
            }
        }

        private bool _isWeeklyExTimeSettings;
        public bool IsWeeklyExTimeSettings
        {
            get { return _isWeeklyExTimeSettings; }
            set
            {
                if (value)
                    _context.SchedulingPeriod = SchedulingPeriod.WeeklyEx;
                if (_isWeeklyExTimeSettings == value)
                    return;
                _isWeeklyExTimeSettings = value;
                RaisePropertyChanged(() => IsWeeklyExTimeSettings);
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// Unknown means no period chosen yet. This works only because the flag setters never reset
        /// the context to Unknown.
        /// </summary>
        private bool IsAnyTimeSettingsSelected()
        {
            return _context.SchedulingPeriod != SchedulingPeriod.Unknown;
        }
        #endregion

        #region Output Format

        /// <summary>
        /// Resets the four format flags and then sets the matching one, as InitTimeSettings does
        /// for periods; clearing a flag writes nothing to the context. A format with no case, such
        /// as None, leaves all four flags false, and IsValid then fails until a format flag is set
        /// true.
        /// </summary>
        private void InitOutputFormat(ReportRenderFormat reportFormat)
        {
            IsPdfOutputFormat =
                IsCsvOutputFormat =
                    IsExcelOutputFormat =
                      IsJsonOutputFormat = false;

            // Find out the selected checkbox and save the output format in the context
            switch (reportFormat)
            {
                case ReportRenderFormat.Pdf:
                    IsPdfOutputFormat = true;
                    break;
                case ReportRenderFormat.Csv:
                    IsCsvOutputFormat = true;
                    break;
                case ReportRenderFormat.Xlsx:
                    IsExcelOutputFormat = true;
                    break;
                case ReportRenderFormat.Json:
                    IsJsonOutputFormat = true;
                    break;
            }
        }

        private bool _isPdfOutputFormat;
        public bool IsPdfOutputFormat
        {
            get { return _isPdfOutputFormat; }
            // Uses the same write-before-compare rule as the period flags, but signals validity
            // through RaiseIsValidChanged instead of raising IsValid directly.
            set
            {
                if (value)
                    _context.OutputFormat = ReportRenderFormat.Pdf;
                if (_isPdfOutputFormat == value)
                    return;
                _isPdfOutputFormat = value;
                RaisePropertyChanged(() => IsPdfOutputFormat);
                RaiseIsValidChanged();
            }
        }

        private bool _isCsvOutputFormat;
        public bool IsCsvOutputFormat
        {
            get { return _isCsvOutputFormat; }
            set
            {
                if (value)
                    _context.OutputFormat = ReportRenderFormat.Csv;
                if (_isCsvOutputFormat == value)
                    return;
                _isCsvOutputFormat = value;
                RaisePropertyChanged(() => IsCsvOutputFormat);
                RaiseIsValidChanged();
            }
        }

        private bool _isExcelOutputFormat;
        public bool IsExcelOutputFormat
        {
            get { return _isExcelOutputFormat; }
            set
            {
                if (value)
                    _context.OutputFormat = ReportRenderFormat.Xlsx;
                if (_isExcelOutputFormat == value)
                    return;
                _isExcelOutputFormat = value;
                RaisePropertyChanged(() => IsExcelOutputFormat);
                RaiseIsValidChanged();
            }
        }

        private bool _isJsonOutputFormat;
        public bool IsJsonOutputFormat
        {
            get { return _isJsonOutputFormat; }
            set
            {
                if (value)
                    _context.OutputFormat = ReportRenderFormat.Json;
                if (_isJsonOutputFormat == value)
                    return;
                _isJsonOutputFormat = value;
                RaisePropertyChanged(() => IsJsonOutputFormat);
                RaiseIsValidChanged();
            }
        }

        private bool IsAnyOutputFormatSelected()
        {
            // None means no format chosen. Any other format satisfies IsValid.
            return _context.OutputFormat != ReportRenderFormat.None;
        }

        #endregion

        /// <summary>
        /// IsDataSourceSelectionVisible is true only when more than one type is available: a count
        /// of 2 shows the selector, while 1 or a null list hides it. The two Init calls must run
        /// after _context is assigned because the flag setters write to it.
        /// </summary>
        public ReportsPageViewModel(SchedulerWizardContext context)
        {
            _context = context;
            var availableDataSourceTypes = context != null ? context.AvailableDataSourceTypes : null;
            IsDataSourceSelectionVisible = availableDataSourceTypes != null && availableDataSourceTypes.Count > 1;
            InitTimeSettings(_context.SchedulingPeriod);
            InitOutputFormat(_context.OutputFormat);
        }
        /// <summary>
        /// Refreshes every binding so the page shows the context values as they stand at
        /// initialization.
        /// </summary>
        public sealed override void OnInit()
        {
            base.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Refreshes bindings, then hooks IsChecked changes on the direct children of each root;
        /// the roots themselves and any deeper levels are not hooked. Removing the handler before
        /// adding it keeps one subscription per item when the page is navigated to repeatedly, so
        /// UpdateSelection runs once per check. Null roots, child lists and items are skipped.
        /// </summary>
        public sealed override void OnNavigated()
        {
            base.RaiseAllPropertiesChanged();
            var templates = _context.FilteredReportTemplates;
            if (templates != null)
            {
                foreach (var root in templates)
                {
                    if (root == null)
                        continue;
                    var children = root.Items;
                    if (children == null)
                        continue;
                    foreach (var item in children)
                    {
                        if (item == null)
                            continue;
                        item.PropertyChanged -= ItemOnPropertyChanged;
                        item.PropertyChanged += ItemOnPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores every property except IsChecked. Each check or uncheck rebuilds the whole
        /// selection instead of adding or removing a single item.
        /// </summary>
        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs == null || propertyChangedEventArgs.PropertyName != "IsChecked") return;

            UpdateSelection();
        }

        /// <summary>
        /// Reads the period and format from the context, not from the local flags, so clearing a
        /// flag to false does not by itself make the page invalid. Example: a Daily period, Pdf
        /// format and one selected template pass when base.IsValid holds, while an empty template
        /// array fails.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && 
                      SelectedTemplates != null && SelectedTemplates.Length != 0 &&
                      IsAnyTimeSettingsSelected() && 
                      IsAnyOutputFormatSelected();
            }
        }

        /// <summary>
        /// Collects the direct children of the filtered roots whose IsChecked is exactly true;
        /// false and null values are left out. Example: root A with a1 checked and a2 unchecked,
        /// plus root B with no children, gives [a1]. The result replaces the context's selection
        /// through the SelectedTemplates setter, so checked items outside the filtered list are not
        /// kept.
        /// </summary>
        public void UpdateSelection()
        {
            var roots = Templates;
            List<CheckableTreeItem> selectedItems = new List<CheckableTreeItem>();
            if (roots != null)
            {
                foreach (var root in roots)
                {
                    if (root == null)
                        continue;
                    var children = root.Items;
                    if (children == null)
                        continue;
                    foreach (var item in children)
                    {
                        if (item == null)
                            continue;
                        if (item.IsChecked == true)
                            selectedItems.Add(item);
                    }
                }
            }
            SelectedTemplates = selectedItems.ToArray();
        }

        /// <summary>
        /// Calls the context's ApplayTimeSelection first, then unhooks the handlers from the
        /// current filtered items. After that, check changes no longer rewrite SelectedTemplates
        /// until OnNavigated hooks them again. The method returns true regardless of anything
        /// checked here.
        /// </summary>
        public sealed override bool ApplyPageChanges()
        {
            _context.ApplayTimeSelection();

            // Detach event from items
            var roots = _context.FilteredReportTemplates;
            if (roots != null)
            {
                foreach (var root in roots)
                {
                    if (root == null)
                        continue;
                    var children = root.Items;
                    if (children == null)
                        continue;
                    foreach (var item in children)
                    {
                        if (item == null)
                            continue;
                        item.PropertyChanged -= ItemOnPropertyChanged;
                    }
                }
            }
            return true;
        }
    }
}
