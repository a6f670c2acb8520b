/*
 * Backs the target selection page of the scheduler wizard and keeps no selection state of its own:
 * every property reads and writes the shared SchedulerWizardContext. The chosen report target type
 * is the hub. The tree, the selected items and the search hint each switch on its ReportTargetType
 * to pick the matching context slot, and its cardinality sets IsMultiselect. Changing the type or
 * the selection raises notifications for the dependent properties, so bindings and IsValid
 * refresh. When the wizard moves on, ApplyPageChanges hands the choice to the context through
 * ApplyTargetSelection.
 */
using System;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Explorer.Modules.Reports.Targets;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public class TargetSelectionPageViewModel : WizardPageViewModelBase
    {
        readonly SchedulerWizardContext _context;

        public ReportTargetViewModel[] AvailableReportTargetTypes
        {
            get { return _context.AvailableReportTargetTypes; }
        }

        /// <summary>
        /// Starts true, so several items can be checked until a type with One cardinality is
        /// selected.
        /// </summary>
        private bool _isMultiselect = true;

        public ReportTargetViewModel SelectedReportTargetType
        {
            // With no stored choice, this falls back to the first available type. It yields null
            // only when the list is null or empty. Example: types [A, B] with nothing stored gives
            // A.
            get { return _context.AvailableReportTargetTypes != null && _context.AvailableReportTargetTypes.Length > 0 ? _context.SelectedReportTargetType ?? _context.AvailableReportTargetTypes[0] : null; }
            set
            {
                _context.SelectedReportTargetType = value;
                if (value != null)
                {
                    ReportTargetInfo targetInfo = value.TargetInfo;
                    // Only One cardinality turns off multiselect; every other cardinality lets
                    // more than one item be checked.
                    switch (targetInfo.ReportTargetCardinality)
                    {
                        case ReportTargetCardinality.One:
                            IsMultiselect = false;
                            break;
                        default:
                            IsMultiselect = true;
                            break;
                    }
                }
                // The tree, the selection, the count text and validity all derive from the
                // selected type, so each one is re-announced here.
                RaisePropertyChanged(() => SelectedReportTargetType);
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => TargetTreeViewModel);
                RaisePropertyChanged(() => SelectedTargets);
                RaisePropertyChanged(() => ReportTargetsCountText);
            }
        }

        /// <summary>
        /// Returns the context tree that matches the target type. Unknown and any unlisted type,
        /// such as Company, get a fresh empty array.
        /// </summary>
        public CheckableTreeItem[] TargetTreeViewModel
        {
            get
            {
                if (SelectedReportTargetType == null)
                {
                    return new CheckableTreeItem[0];
                }

                ReportTargetInfo targetInfo = SelectedReportTargetType.TargetInfo;
                switch (targetInfo.ReportTargetType)
                {
                    case ReportTargetType.Unknown:
                        return new CheckableTreeItem[0];
                    case ReportTargetType.Unit:
                        return _context.UnitGroups;
                    case ReportTargetType.Driver:
                        return _context.DriverGroups;
                    case ReportTargetType.Employee:
                        return _context.EmployeesGroups;
                    case ReportTargetType.ScopeUnitGroup:
                        return _context.ScopesUnitsGroups;
                    default:
                        return new CheckableTreeItem[0];
                }
            }
            set
            {
                // For Unknown or unlisted types the value is dropped, but notifications are still
                // raised.
                if (SelectedReportTargetType != null)
                {
                    ReportTargetInfo targetInfo = SelectedReportTargetType.TargetInfo;
                    switch (targetInfo.ReportTargetType)
                    {
                        case ReportTargetType.Unknown:
                            break;
                        case ReportTargetType.Unit:
                            _context.UnitGroups = value;
                            break;
                        case ReportTargetType.Driver:
                            _context.DriverGroups = value;
                            break;
                        case ReportTargetType.Employee:
                            _context.EmployeesGroups = value;
                            break;
                        case ReportTargetType.ScopeUnitGroup:
                            _context.ScopesUnitsGroups = value;
                            break;
                    }
                }
                RaisePropertyChanged(() => TargetTreeViewModel);
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// Placeholder for the tree's search box. Only Unit, Driver and Company have text; every
        /// other case yields an empty string.
        /// </summary>
        public string TargetSearchEmptyText
        {
            get
            {
                if (SelectedReportTargetType != null)
                {
                    ReportTargetInfo targetInfo = SelectedReportTargetType.TargetInfo;
                    switch (targetInfo.ReportTargetType)
                    {
                        case ReportTargetType.Unit:
                            return Resources.ReportWizard_TargetsTree_SearchDriversUnitsText;
                        case ReportTargetType.Driver:
                            return Resources.ReportWizard_TargetsTree_SearchDriversDriversText;
                        case ReportTargetType.Company:
                            return Resources.ReportWizard_TargetsTree_SearchDriversCompanyText;
                        default:
                            return string.Empty;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same type-to-slot mapping as TargetTreeViewModel, but over the checked items.
        /// </summary>
        public CheckableTreeItem[] SelectedTargets
        {
            get
            {
                if (SelectedReportTargetType == null)
                {
                    return new CheckableTreeItem[0];
                }

                ReportTargetInfo targetInfo = SelectedReportTargetType.TargetInfo;
                switch (targetInfo.ReportTargetType)
                {
                    case ReportTargetType.Unknown:
                        return new CheckableTreeItem[0];
                    case ReportTargetType.Unit:
                        return _context.SelectedUnits;
                    case ReportTargetType.Driver:
                        return _context.SelectedDrivers;
                    case ReportTargetType.Employee:
                        return _context.SelectedEmployeesGroups;
                    case ReportTargetType.ScopeUnitGroup:
                        return _context.SelectedScopesUnitsGroup;
                    default:
                        return new CheckableTreeItem[0];
                }
            }
            set
            {
                if (SelectedReportTargetType != null)
                {
                    ReportTargetInfo targetInfo = SelectedReportTargetType.TargetInfo;
                    switch (targetInfo.ReportTargetType)
                    {
                        case ReportTargetType.Unknown:
                            break;
                        case ReportTargetType.Unit:
                            _context.SelectedUnits = value;
                            break;
                        case ReportTargetType.Driver:
                            _context.SelectedDrivers = value;
                            break;
                        case ReportTargetType.Employee:
                            _context.SelectedEmployeesGroups = value;
                            break;
                        case ReportTargetType.ScopeUnitGroup:
                            _context.SelectedScopesUnitsGroup = value;
                            break;
                    }
                }
                // The count is refreshed before ReportTargetsCountText is raised, so the text
                // shows the new total.
                _context.UpdateTargetsCount();
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => SelectedTargets);
                RaisePropertyChanged(() => ReportTargetsCountText);
            }
        }

        public string ReportTargetsCountText
        {
            // Example: with a label "Units" and a count of 3, this yields "Units (3)".
            get { return string.Format("{0} ({1})", Resources.ReportController_UnitsSelection_Label, _context.TargetsCount); }
        }

        public bool IsTargetReportTypeSelectionVisible
        {
            // The type selector is shown only when there are at least two types to choose from.
            get { return AvailableReportTargetTypes != null && AvailableReportTargetTypes.Length > 1; }
        }

        public string Name
        {
            get { return _context.TaskName; }
            set
            {
                // An unchanged name raises no notifications.
                if (_context.TaskName == value)
                {
                    return;
                }

                _context.TaskName = value;
                RaisePropertyChanged(() => Name);
                RaisePropertyChanged(() => IsValid);
            }
        }

        public bool IsMultiselect
        {
            get { return _isMultiselect; }
            // Raises the notification even when the value is unchanged.
            set
            {
                _isMultiselect = value;
                RaisePropertyChanged(() => IsMultiselect);
            }
        }

        public TargetSelectionPageViewModel(SchedulerWizardContext context)
        {
            _context = context;
        }

        public override void OnNavigated()
        {
            // Re-reads every binding from the context each time the page is shown.
            RaiseAllPropertiesChanged();
        }

        public sealed override void OnInit()
        {
            RaiseAllPropertiesChanged();
            // Re-assigning the stored type runs the setter, which sets IsMultiselect from its
            // cardinality. If the stored type is null, the setter skips that step and
            // IsMultiselect keeps its value, while the getter still falls back to the first
            // available type.
            SelectedReportTargetType = _context.SelectedReportTargetType;
        }

        public override bool IsValid
        {
            // Needs a name, a type and at least one checked target. A type whose selection maps to
            // the empty array, such as Company, can never pass.
            get { return !string.IsNullOrEmpty(Name) && SelectedReportTargetType != null && SelectedTargets != null && SelectedTargets.Length > 0; }
        }

        public sealed override bool ApplyPageChanges()
        {
            // Returns true unconditionally, so the workflow's NavigateNext always goes past this
            // page once called. Validity is reported through IsValid instead.
            _context.ApplyTargetSelection();
            return true;
        }

        public override string this[string columnName]
        {
            get
            {
                // Only the Name field is checked; every other column reports no error.
                if (columnName == "Name" && string.IsNullOrEmpty(Name))
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }
                return null;
            }
        }
    }
}
