/*
 * Backs the report wizard page where the user picks a target type, the targets themselves and a
 * date range, keeping the choices in the shared ReportWizardContext. The tree and selection
 * properties route by the selected type's ReportTargetType to the matching context slot (units,
 * drivers, employee groups or unit groups), so changing the type must re-raise their
 * notifications. For units, a hide-not-licensed toggle swaps the full unit tree for a filtered
 * copy built in the callback of a licence request. Dates are stored in the context but paired with
 * local validity flags so that an empty field counts as invalid. Quick period captions map to
 * functions that fill both dates at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Reports.Targets;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    /// <summary>
    /// Page model for selecting report targets and dates.
    /// </summary>
    public class TargetSelectionPageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Shared wizard state; every target, selection, filter and date value read or written here
        /// lives in this context, so other pages see the same values.
        /// </summary>
        private readonly ReportWizardContext _context;

        /// <summary>
        /// Cached filtered unit tree; null means it has not been built yet. OnNavigated clears it,
        /// and the TargetTreeViewModel getter rebuilds it when the filter is on.
        /// </summary>
        private CheckableTreeItem[] _licensedUnitTreeViewModel;
        private bool _isHideNotLicensedTargets;
        /// <summary>
        /// Maps a period caption, as shown to the user, to a function producing that period's
        /// range. Entries whose function is null are kept but hidden from AvailablePeriodTypes and
        /// ignored by the SelectedPeriodType setter.
        /// </summary>
        private readonly Dictionary<string, Func<DateTimeRange>> _existingPeriods;
        /// <summary>
        /// The context holds non-nullable DateTime values, so a cleared date field is tracked only
        /// by these flags; the context keeps the last value entered.
        /// </summary>
        private bool _isBeginDateTimeValid;
        private bool _isEndDateTimeValid;

        private bool _isMultiselect;

        /// <summary>
        /// Gets list of report target types.
        /// </summary>
        public ObservableCollection<ReportTargetViewModel> AvailableReportTargetTypes => _context.AvailableReportTargetTypes;

        /// <summary>
        /// Gets or sets selected report target type.
        /// </summary>
        public ReportTargetViewModel SelectedReportTargetType
        {
            // Falls back to the first available type when the context has none, so the page shows
            // a type before the user picks one; the fallback is not written back to the context.
            get { return _context.SelectedReportTargetType ?? _context.AvailableReportTargetTypes.FirstOrDefault(); }
            set
            {
                _context.SelectedReportTargetType = value;
                // A null value is still stored and notified, but the multiselect mode then keeps
                // its previous setting.
                if (value != null)
                {
                    var reportTarget = value.TargetInfo;
                    var targetCardinality = reportTarget.ReportTargetCardinality;
                    // Any cardinality other than One lets the tree check several items.
                    if (targetCardinality == ReportTargetCardinality.One)
                    {
                        IsMultiselect = false;
                    }
                    else
                    {
                        IsMultiselect = true;
                    }
                }
                // The tree, the selection and the eye button all depend on the type, so they must
                // be re-read by the view after it changes.
                RaisePropertyChanged(nameof(SelectedReportTargetType));
                RaisePropertyChanged(nameof(TargetTreeViewModel));
                RaisePropertyChanged(nameof(SelectedTargets));
                RaisePropertyChanged(nameof(IsEyeVisible));
            }
        }

        /// <summary>
        /// Gets value indicating whether targets tree filter button should be visible.
        /// </summary>
        public bool IsEyeVisible
        {
            get
            {
                // Reads the context directly rather than SelectedReportTargetType, so with no
                // stored type the button stays hidden even though the getter falls back to the
                // first type.
                var reportType = _context.SelectedReportTargetType;
                return reportType != null && reportType.TargetInfo.ReportTargetType == ReportTargetType.Unit;
            }
        }

        /// <summary>
        /// Gets or sets report targets tree view model items.
        /// </summary>
        public CheckableTreeItem[] TargetTreeViewModel
        {
            get
            {
                if (SelectedReportTargetType == null)
                {
                    return new CheckableTreeItem[0];
                }
                var reportTarget = SelectedReportTargetType.TargetInfo;
                switch (reportTarget.ReportTargetType)
                {
                    case ReportTargetType.Unknown:
                        return new CheckableTreeItem[0];
                    case ReportTargetType.Unit:
                        // The licensed tree is requested only once per navigation, the first time
                        // the filter is on and no cache exists. Until the request's callback
                        // assigns it, this branch returns the still-null cache.
                        if (_isHideNotLicensedTargets && _licensedUnitTreeViewModel == null)
                        {
                            UpdateLicensedForExtensionUnits();
                        }
                        if (!_isHideNotLicensedTargets)
                        {
                            return _context.Units;
                        }
                        return _licensedUnitTreeViewModel;
                    case ReportTargetType.Driver:
                        return _context.Drivers;
                    case ReportTargetType.EmployeeGroup:
                        return _context.EmployeeGroups;
                    case ReportTargetType.UnitsGroup:
                        return _context.UnitGroups;
                    default:
                        return new CheckableTreeItem[0];
                }
            }

            // Writes into the context slot of the current type; for Unknown, unlisted types or a
            // null type the value is dropped, but notifications are still raised.
            set
            {
                if (SelectedReportTargetType != null)
                {
                    var reportTarget = SelectedReportTargetType.TargetInfo;
                    switch (reportTarget.ReportTargetType)
                    {
                        case ReportTargetType.Unknown:
                            break;
                        case ReportTargetType.Unit:
                            _context.Units = value;
                            break;
                        case ReportTargetType.Driver:
                            _context.Drivers = value;
                            break;
                        case ReportTargetType.EmployeeGroup:
                            _context.EmployeeGroups = value;
                            break;
                        case ReportTargetType.UnitsGroup:
                            _context.UnitGroups = value;
                            break;
                    }
                }
                RaisePropertyChanged(nameof(TargetTreeViewModel));
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        /// <summary>
        /// Gets or sets selected report targets tree view model items.
        /// </summary>
        public CheckableTreeItem[] SelectedTargets
        {
            // Mirrors the TargetTreeViewModel getter: each target type has its own selection slot
            // in the context, so switching types keeps each type's selection.
            get
            {
                if (SelectedReportTargetType == null)
                {
                    return new CheckableTreeItem[0];
                }
                var reportTarget = SelectedReportTargetType.TargetInfo;
                switch (reportTarget.ReportTargetType)
                {
                    case ReportTargetType.Unknown:
                        return new CheckableTreeItem[0];
                    case ReportTargetType.Unit:
                        return _context.SelectedUnits;
                    case ReportTargetType.Driver:
                        return _context.SelectedDrivers;
                    case ReportTargetType.EmployeeGroup:
                        return _context.SelectedEmployeesGroups;
                    case ReportTargetType.UnitsGroup:
                        return _context.SelectedUnitGroups;
                    default:
                        return new CheckableTreeItem[0];
                }
            }
            set
            {
                if (SelectedReportTargetType != null)
                {
                    var reportTarget = SelectedReportTargetType.TargetInfo;
                    switch (reportTarget.ReportTargetType)
                    {
                        case ReportTargetType.Unknown:
                            break;
                        case ReportTargetType.Unit:
                            _context.SelectedUnits = value;
                            break;
                        case ReportTargetType.Driver:
                            _context.SelectedDrivers = value;
                            break;
                        case ReportTargetType.EmployeeGroup:
                            _context.SelectedEmployeesGroups = value;
                            break;
                        case ReportTargetType.UnitsGroup:
                            _context.SelectedUnitGroups = value;
                            break;
                    }
                }

                // Recomputes the context's target count after the slot changes, which
                // ReportTargetsCountText then shows.
                _context.UpdateTargetsCount();

                RaisePropertyChanged(nameof(IsValid));
                RaisePropertyChanged(nameof(SelectedTargets));
                RaisePropertyChanged(nameof(ReportTargetsCountText));
            }
        }

        /// <summary>
        /// Gets relevant tool tip for filtering button.
        /// </summary>
        public string FilterButtonTooltip
        {
            // Returns the tooltip for the action the button will perform next: "hide" while all
            // units are shown, "show" while the filter is on.
            get
            {
                if (!_isHideNotLicensedTargets)
                {
                    return Properties.Resources.ReportController_TargetSelector_HideNotLicensedUnitsButtonToolTip;
                }
                return Properties.Resources.ReportController_TargetSelector_ShowNotLicensedUnitsButtonToolTip;
            }
        }

        public string FilterText
        {
            get { return _context.FilterText; }
            set
            {
                _context.FilterText = value;
                RaisePropertyChanged(nameof(FilterText));
            }
        }

        /// <summary>
        /// Gets report target caption with count of selected targets included.
        /// </summary>
        public string ReportTargetsCountText
        {
            get
            {
                // Builds the caption as label plus count in parentheses, for example "<label> (3)"
                // when the context counts three targets.
                return $"{Properties.Resources.ReportController_UnitsSelection_Label} ({_context.TargetsCount})";
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether report targets filter by licensed units is enabled.
        /// </summary>
        public bool IsHideNotLicensedTargets
        {
            get { return _isHideNotLicensedTargets; }
            set
            {
                // The cached licensed tree is kept when the filter is switched off, so switching
                // it back on reuses it without a new request.
                _isHideNotLicensedTargets = value;

                RaisePropertyChanged(nameof(IsHideNotLicensedTargets));
                RaisePropertyChanged(nameof(TargetTreeViewModel));
                RaisePropertyChanged(nameof(FilterButtonTooltip));
            }
        }

        /// <summary>
        /// Gets list of available period types.
        /// </summary>
        public string[] AvailablePeriodTypes => _existingPeriods.Keys.Where(x => _existingPeriods[x] != null).ToArray();

        /// <summary>
        /// Gets or sets selected period type.
        /// </summary>
        public string SelectedPeriodType
        {
            get
            {
                // The shown period type is derived from the current begin and end, so it follows
                // manual date edits rather than the last quick period chosen.
                return PeriodHelper.GetPeriodType(new DateTimeRange(_context.BeginDateTime, _context.EndDateTime));
            }
            set
            {
                // Unknown or null captions change nothing but still raise the notification, so the
                // view re-reads the getter and shows the type matching the current dates.
                if (value != null && _existingPeriods.ContainsKey(value))
                {
                    var func = _existingPeriods[value];
                    if (func == null)
                    {
                        return;
                    }
                    var period = func();
                    // A quick period sets both flags, so it also clears any error left by an
                    // emptied date field.
                    _isBeginDateTimeValid = true;
                    _context.BeginDateTime = period.Begin;
                    _isEndDateTimeValid = true;
                    _context.EndDateTime = period.End;

                    RaisePropertyChanged(nameof(BeginDateTime));
                    RaisePropertyChanged(nameof(EndDateTime));
                    RaisePropertyChanged(nameof(IsValid));
                }
                RaisePropertyChanged(nameof(SelectedPeriodType));
            }
        }

        /// <summary>
        /// Gets or sets begin date time.
        /// </summary>
        public DateTime? BeginDateTime
        {
            get
            {
                if (!_isBeginDateTimeValid)
                {
                    return null;
                }
                return _context.BeginDateTime;
            }
            set
            {
                // Clearing the field only marks the date invalid; the context value stays as it
                // was and the getter returns null.
                _isBeginDateTimeValid = value.HasValue;
                if (value.HasValue)
                {
                    _context.BeginDateTime = value.Value;
                    // Keeps the range ordered by moving the end onto the begin's day at the later
                    // of the two times of day. For example, begin set to day D at 14:00 while the
                    // end is day D-1 at 09:00 gives an end of day D at 14:00. The new end is never
                    // before the begin, so the EndDateTime setter does not call back here again.
                    if (_context.EndDateTime < _context.BeginDateTime)
                    {
                        var timeSpan = _context.BeginDateTime.TimeOfDay > _context.EndDateTime.TimeOfDay ? _context.BeginDateTime.TimeOfDay : _context.EndDateTime.TimeOfDay;
                        EndDateTime = _context.BeginDateTime.Date.Add(timeSpan);
                    }
                }

                RaisePropertyChanged(nameof(SelectedPeriodType));
                RaisePropertyChanged(nameof(BeginDateTime));
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        /// <summary>
        /// Gets or sets end date time.
        /// </summary>
        public DateTime? EndDateTime
        {
            get
            {
                if (!_isEndDateTimeValid)
                {
                    return null;
                }
                return _context.EndDateTime;
            }
            set
            {
                _isEndDateTimeValid = value.HasValue;
                if (value.HasValue)
                {
                    _context.EndDateTime = value.Value;
                    if (_context.BeginDateTime > _context.EndDateTime)
                    {
                        // Mirror of the BeginDateTime rule: the begin moves onto the end's day at
                        // the earlier of the two times of day. For example, end set to day D at
                        // 08:00 with begin on day D+1 at 10:00 gives a begin of day D at 08:00.
                        // That begin is never after the end, so the recursion stops after one
                        // step.
                        var timeSpan = _context.BeginDateTime.TimeOfDay < _context.EndDateTime.TimeOfDay ? _context.BeginDateTime.TimeOfDay : _context.EndDateTime.TimeOfDay;
                        BeginDateTime = _context.EndDateTime.Date.Add(timeSpan);
                    }
                }
                RaisePropertyChanged(nameof(EndDateTime));
                RaisePropertyChanged(nameof(IsValid));
                RaisePropertyChanged(nameof(SelectedPeriodType));
            }
        }

        /// <summary>
        /// The type selector is shown only when there is a real choice, that is more than one
        /// available type.
        /// </summary>
        public bool IsTargetReportTypeSelectionVisible => AvailableReportTargetTypes != null && AvailableReportTargetTypes.Count > 1;

        public override string this[string columnName]
        {
            get
            {
                // Base validation errors take priority; the date messages are only returned when
                // the base reports nothing for the column.
                var baseError = base[columnName];
                if (!string.IsNullOrEmpty(baseError))
                {
                    return baseError;
                }

                // Both date fields share one interval error message, shown whenever their flag is
                // cleared by an empty entry.
                if (columnName == nameof(BeginDateTime) && !_isBeginDateTimeValid)
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeIntervalError;
                }

                if (columnName == nameof(EndDateTime) && !_isEndDateTimeValid)
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeIntervalError;
                }

                return null;
            }
        }

        public TargetSelectionPageViewModel(ReportWizardContext context)
        {
            // Dates start valid because the context already holds values; multiselect stays on
            // until a type with cardinality One is chosen.
            _isBeginDateTimeValid = true;
            _isEndDateTimeValid = true;
            _isMultiselect = true;
            _context = context;

            // A null result from the helper is treated as no quick periods.
            var periods = PeriodHelper.GetExistingPeiods() ?? new Dictionary<QuickPeriodType, Func<DateTimeRange>>();
            _existingPeriods = new Dictionary<string, Func<DateTimeRange>>(periods.Count);
            foreach (var kvp in periods)
            {
                var caption = PeriodHelper.GetPeriodCaptionByType(kvp.Key);
                // Periods without a caption are skipped; if two types share a caption, the later
                // one overwrites the earlier.
                if (caption == null) continue;
                _existingPeriods[caption] = kvp.Value;
            }
        }

        public override void OnInit()
        {
            RaiseAllPropertiesChanged();
        }

        public override void OnNavigated()
        {
            // Each visit starts with the full unit tree and no cached licensed tree, so the
            // licence filter is rebuilt for whatever report is now selected. The fields are set
            // directly because RaiseAllPropertiesChanged below notifies everything.
            _isHideNotLicensedTargets = false;
            _licensedUnitTreeViewModel = null;

            if (SelectedReportTargetType != null)
            {
                var reportTarget = SelectedReportTargetType.TargetInfo;
                var targetCardinality = reportTarget.ReportTargetCardinality;
                // Same cardinality rule as the SelectedReportTargetType setter, applied here
                // because the type may have been set before this page was shown.
                if (targetCardinality == ReportTargetCardinality.One)
                {
                    IsMultiselect = false;
                }
                else
                {
                    IsMultiselect = true;
                }
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// The page can advance only with a target type, at least one selected target and both date
        /// fields filled.
        /// </summary>
        public override bool IsValid => base.IsValid && SelectedReportTargetType != null && SelectedTargets != null && SelectedTargets.Length != 0 && _isBeginDateTimeValid && _isEndDateTimeValid;

        public override Uri Icon
        {
            get { return _context.SelectedReport?.IconUri; }
            // The icon always follows the selected report, so assignments are ignored.
            set { }
        }

        public override bool ApplyPageChanges()
        {
            // There is nothing to commit, because every edit has already been written to the
            // shared context.
            return true;
        }

        /// <summary>
        /// Gets or sets value indicating whether report allows multiselect.
        /// </summary>
        public bool IsMultiselect
        {
            get { return _isMultiselect; }
            set
            {
                _isMultiselect = value;
                RaisePropertyChanged(nameof(IsMultiselect));
            }
        }

        private void UpdateLicensedForExtensionUnits()
        {
            if (_context.SelectedReport == null)
            {
                return;
            }

            // The list is filled inside the response callback and turned into the cache only after
            // all groups are processed.
            var tree = new List<CheckableTreeItem>();
            IsBusy = true;
            UnitsModel.Instance?.RequestUnitsLicensedForReport(_context.SelectedReport.ReportTypeId, (response) =>
            {
                // A failed or empty response caches an empty tree, so the filtered view shows
                // nothing and the request is not repeated on the next read.
                if (response == null || !response.Result || response.Ids == null)
                {
                    IsBusy = false;
                    _licensedUnitTreeViewModel = new CheckableTreeItem[0];
                    RaisePropertyChanged(nameof(TargetTreeViewModel));
                    return;
                }
                // A set gives constant-time lookups for each unit checked in GetLicensedUnit.
                var licensedForExtensionUnits = new HashSet<int>(response.Ids);
                if (_context.Units == null)
                {
                    return;
                }
                foreach (var checkable in _context.Units)
                {
                    var item = GetLicensedUnitGroup(checkable, licensedForExtensionUnits);
                    if (item != null)
                    {
                        tree.Add(item);
                    }
                }

                IsBusy = false;
                // Assigning the cache and raising the notification makes the view re-read
                // TargetTreeViewModel, which now returns this tree.
                _licensedUnitTreeViewModel = tree.ToArray();
                RaisePropertyChanged(nameof(TargetTreeViewModel));
            });
        }

        /// <summary>
        /// Copies a top-level group into a new item with the same text and data, keeping only child
        /// units whose id is licensed. A group is kept even when none of its units are licensed.
        /// For example, a group with units 1, 2 and 3 and licensed ids {2} yields a new group
        /// holding only unit 2's item. Items without data are dropped.
        /// </summary>
        private static CheckableTreeItem GetLicensedUnitGroup(CheckableTreeItem item, HashSet<int> licensedForExtensionUnits)
        {
            if (item?.Data == null)
            {
                return null;
            }

            var licensedGroup = new CheckableTreeItem(item.DisplayText, item.Data, false);
            if (item.Items == null)
            {
                return licensedGroup;
            }

            var licensedUnits = new List<CheckableTreeItem>(item.Items.Count);
            // Children that pass are the original item instances, not copies, so they are shared
            // with the unfiltered tree in the context.
            foreach (var i in item.Items)
            {
                var licensedUnit = GetLicensedUnit(i, licensedForExtensionUnits);
                if (licensedUnit != null)
                {
                    licensedUnits.Add(licensedUnit);
                }
            }

            foreach (var u in licensedUnits)
            {
                licensedGroup.Items?.Add(u);
            }

            return licensedGroup;
        }

        private static CheckableTreeItem GetLicensedUnit(CheckableTreeItem item, HashSet<int> licensedForExtensionUnits)
        {
            // Only items whose data is a UnitViewModel can qualify; any other child, including a
            // nested group, is dropped.
            if (!(item?.Data is UnitViewModel unit))
            {
                return null;
            }

            if (licensedForExtensionUnits != null && licensedForExtensionUnits.Contains(unit.UnitId))
            {
                return item;
            }
            return null;
        }
    }
}
