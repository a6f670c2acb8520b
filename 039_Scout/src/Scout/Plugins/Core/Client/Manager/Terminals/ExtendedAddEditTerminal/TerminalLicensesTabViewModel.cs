/*
 * Builds the licenses tab of a terminal editor. When the current account is an admin or has
 * extended functionality mode on, the constructor blocks while it loads all terminal licenses and,
 * in one batch, their assigned scopes. It wraps each license in an item view model with a short
 * scope summary. Device type changes are passed to every item for validation. GetBindingActions
 * then compares each item's binding state at load with its current state to produce bind or unbind
 * requests for the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AsyncHelpers;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.Manager.Licensing;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    public class TerminalLicensesTabViewModel : ViewModelBase
    {
        /// <summary>
        /// Called once per license while the scope text is built; if it is null or returns null,
        /// every scope text is empty.
        /// </summary>
        private readonly Func<ScopeDto[]> _getScopes;

        private ObservableCollection<TerminalLicenseTabItemViewModel> _licenses;
        private TerminalLicenseTabItemViewModel _selectedLicense;
        private string _busyTitle;
        private bool _isTabEnabled;

        public TerminalLicensesTabViewModel(DeviceId deviceId, Func<ScopeDto[]> getScopes)
        {
            Licenses = new ObservableCollection<TerminalLicenseTabItemViewModel>();
            _getScopes = getScopes;

            // A null CurrentAccountInfo makes both checks false, so the tab stays disabled and
            // Licenses stays the empty collection created above.
            IsTabEnabled = (ScopesModel.Instance.CurrentAccountInfo?.IsAdmin ?? false) || (ScopesModel.Instance.CurrentAccountInfo?.IsExtendedFunctionalityModeEnabled ?? false);

            if (IsTabEnabled)
            {
                // Runs synchronously inside the constructor, so construction waits for both
                // license service calls.
                InitializeGridView(deviceId);
            }
        }

        public ObservableCollection<TerminalLicenseTabItemViewModel> Licenses
        {
            get
            {
                return _licenses;
            }
            set
            {
                _licenses = value;

                RaisePropertyChanged(nameof(Licenses));
            }
        }

        public TerminalLicenseTabItemViewModel SelectedLicense
        {
            get
            {
                return _selectedLicense;
            }
            set
            {
                _selectedLicense = value;

                RaisePropertyChanged(nameof(SelectedLicense));
            }
        }

        public string BusyTitle
        {
            get
            {
                return _busyTitle;
            }
            set
            {
                _busyTitle = value;

                RaisePropertyChanged(nameof(BusyTitle));
            }
        }

        public bool IsTabEnabled
        {
            get
            {
                return _isTabEnabled;
            }
            set
            {
                _isTabEnabled = value;

                RaisePropertyChanged(nameof(IsTabEnabled));
            }
        }

        public void OnDeviceTypeChanged(Guid deviceType)
        {
            foreach (var license in Licenses)
            {
                // The null-conditional call skips null entries in the collection.
                license?.ValidateByDeviceType(deviceType);
            }
        }

        private void InitializeGridView(DeviceId deviceId)
        {
            try
            {
                // Blocks on the async call. Any failure here or below goes to the catch, and
                // Licenses keeps its previous value.
                var allLicenses = LicenseService.GetInstance().GetTerminalLicenses().ConfigureAwait(false).GetAwaiter().GetResult();
                // Taken before Licenses is replaced so the selection can be found again by id. On
                // the constructor path SelectedLicense is still null, so nothing is restored.
                var oldSelectionId = SelectedLicense?.LicenseId;
                if (allLicenses != null)
                {
                    List<TerminalLicenseTabItemViewModel> list = new List<TerminalLicenseTabItemViewModel>(allLicenses.Length);

                    var allLicensesIds = allLicenses.Select(x => x.BindingId).ToArray();
                    // Fetches the scopes for every license in one request instead of one call per
                    // license.
                    var assignedScopes = LicenseService.GetInstance().GetAssignedScopesForMany(new Core.ObjectOperations.ObjectGuidsRequest(allLicensesIds)).ConfigureAwait(false).GetAwaiter().GetResult();
                    var assignedScopesDictionary = new Dictionary<Guid, AssignedScopesBindingItem>((int)(assignedScopes?.Items?.Length ?? 0));

                    foreach (var binding in (assignedScopes?.Items ?? new AssignedScopesBindingItem[0]))
                    {
                        // Assigning through the indexer rather than Add means a repeated BindingId
                        // keeps the last item instead of throwing.
                        assignedScopesDictionary[binding.BindingId] = binding;
                    }

                    foreach (var item in allLicenses)
                    {
                        if (item != null)
                        {
                            AssignedScopesBindingItem binding = null;
                            _ = assignedScopesDictionary.TryGetValue(item.BindingId, out binding);

                            // A license with no matching binding gets an empty array, which yields
                            // empty scope text.
                            int[] scope = binding?.AssignedScopes ?? new int[0];
                            var model = new TerminalLicenseTabItemViewModel(item, deviceId, GetScopesText(scope));

                            list.Add(model);
                        }
                    }

                    Licenses = new ObservableCollection<TerminalLicenseTabItemViewModel>(list);
                }
                else
                {
                    Licenses = new ObservableCollection<TerminalLicenseTabItemViewModel>();
                }

                TerminalLicenseTabItemViewModel oldSelection = null;

                if (Licenses.Any())
                {
                    // If the old id is no longer present, FirstOrDefault returns null and the
                    // selection is cleared.
                    oldSelection = oldSelectionId != null
                        ? Licenses.FirstOrDefault(u => u.LicenseId == oldSelectionId)
                        : null;
                }

                SelectedLicense = oldSelection;

                // IsBusy is reset on both the success path and the failure path.
                IsBusy = false;
            }
            catch (Exception exception)
            {
                IsBusy = false;
                ExceptionPolicy.Instance.HandleException(exception);
            }
        }

        /// <summary>
        /// Shows the first scope's name plus a count of the others. For example, ids [5, 7, 9] with
        /// scope 5 named "North" give "North (+2)", and [5] alone gives "North". If the first id is
        /// not among the known scopes, a single id gives null and several ids give " (+2)".
        /// </summary>
        private string GetScopesText(int[] scopeIds)
        {
            var allScopes = _getScopes?.Invoke();

            if (scopeIds == null || scopeIds.Length == 0 || allScopes == null)
            {
                return string.Empty;
            }

            var firstScope = allScopes.FirstOrDefault(x => x.ScopeId == scopeIds[0]);

            if (scopeIds.Length <= 1)
            {
                return firstScope?.Name;
            }

            return $"{firstScope?.Name} (+{scopeIds.Length - 1})";
        }

        public IReadOnlyCollection<TerminalLicenseBindingActionRequest> GetBindingActions(DeviceId deviceId)
        {
            var licenses = Licenses;
            // Returning null here is distinct from returning an empty collection, which means no
            // changes.
            if (licenses == null)
            {
                return null;
            }

            var bindingActions = new List<TerminalLicenseBindingActionRequest>();
            foreach (var license in licenses)
            {
                if (license == null)
                {
                    continue;
                }

                // The two checks exclude each other, so each license adds at most one request, and
                // a license whose state is unchanged adds none.
                if (license.IsBindedToTerminalAtInit && !license.IsBindedToTerminalNow)
                {
                    var response = new TerminalLicenseBindingActionRequest(license.BindingId, license.Extensions, deviceId, BindingActionType.NeedUnbind);
                    bindingActions.Add(response);
                }

                if (!license.IsBindedToTerminalAtInit && license.IsBindedToTerminalNow)
                {
                    var response = new TerminalLicenseBindingActionRequest(license.BindingId, license.Extensions, deviceId, BindingActionType.NeedBind);
                    bindingActions.Add(response);
                }
            }

            // Wrapped as read-only so callers cannot change the computed list.
            return new System.Collections.ObjectModel.ReadOnlyCollection<TerminalLicenseBindingActionRequest>(bindingActions);
        }

    }
}
