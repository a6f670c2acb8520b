/*
 * Builds the license rows for a unit's extension licenses tab in two asynchronous steps. The first
 * step walks the scope's parent chain to collect portal companies and fetches their extension
 * licenses. The second step asks which of those license bindings already include the unit. Each
 * license becomes a row that records its initial bound state. IsBusy stays true from Refresh until
 * the second response has been turned into rows. Later, GetBindingActions compares each row's
 * initial and current state to build bind or unbind requests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AsyncHelpers;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    public class ExtensionLicensesTabViewModel : ViewModelBase
    {
        public ExtensionLicensesTabViewModel(int unitId, IScopeInfo scopeInfo, bool isAdmin, int? accessType)
        {
            // Editing is allowed for admins, or when the access type, cast to PositionRole, is
            // Editor or higher in enum order. A null access type without admin rights disables the
            // tab.
            IsTabEnabled = isAdmin || (accessType != null && (PositionRole)accessType >= PositionRole.Editor);

            // Starts as an empty collection, so bindings and GetBindingActions see a list before
            // the asynchronous load replaces it.
            Licenses = new ObservableCollection<ExtensionLicenseTabItemViewModel>();

            Refresh(scopeInfo, unitId);
        }

        #region Properties

        public ObservableCollection<ExtensionLicenseTabItemViewModel> Licenses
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

        public bool CanUnitsBeLicensed
        {
            get
            {
                return _canUnitsBeLicensed;
            }

            private set
            {
                _canUnitsBeLicensed = value;
                RaisePropertyChanged(nameof(CanUnitsBeLicensed));
            }
        }

        public bool CanEmployeesBeLicensed
        {
            get
            {
                return _canEmployeesBeLicensed;
            }

            private set
            {
                _canEmployeesBeLicensed = value;
                RaisePropertyChanged(nameof(CanEmployeesBeLicensed));
            }
        }

        public ExtensionLicenseTabItemViewModel SelectedLicense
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

        #endregion

        #region Fields

        private ObservableCollection<ExtensionLicenseTabItemViewModel> _licenses;

        private bool _canUnitsBeLicensed;

        private bool _canEmployeesBeLicensed;

        private ExtensionLicenseTabItemViewModel _selectedLicense;

        private bool _isTabEnabled;

        #endregion

        #region Public methods

        public void Refresh(IScopeInfo scopeInfo, int unitId)
        {
            // If setup throws synchronously, the catch below clears IsBusy. Otherwise Callback
            // clears it after the second response has been processed.
            IsBusy = true;

            try
            {
                ReceiveLicensesForCompanies(scopeInfo, unitId, Callback);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                ExceptionPolicy.Instance.HandleException(ex);
            }
        }

        private void ReceiveLicensesForCompanies(IScopeInfo baseCompanyScope, int unitId, Action callback)
        {
            // With no callback, nothing is requested and Licenses keeps its current contents.
            if (callback == null)
            {
                return;
            }

            var companyIds = new List<int>();
            var companyInfos = new Dictionary<int, CompanyInfo>();

            // Walks from the given scope up through GetParentScopeInfo until no parent is left.
            // Only portal-company scopes that have a CompanyId contribute. For example, a chain of
            // three scopes in which only the top two are portal companies with ids yields two
            // company ids.
            var temp = baseCompanyScope;
            while (temp != null)
            {
                if (temp.IsPortalCompany)
                {
                    if (temp.CompanyId.HasValue)
                    {
                        // A scope without a role is treated as Partners.
                        var role = temp.RoleId == null ? PositionRole.Partners : (PositionRole)temp.RoleId;

                        var companyInfo = new CompanyInfo(temp.Id, temp.Name, role);
                        // Keyed by the scope Id. If a scope with the same Id appears again, it
                        // overwrites the earlier entry.
                        companyInfos[temp.Id] = companyInfo;

                        companyIds.Add(temp.CompanyId.Value);
                    }
                }

                temp = temp.GetParentScopeInfo();
            }

            // All collected ids go into one request. If no portal company was found, the array is
            // empty.
            var getLicensesRequest = new ObjectIdsRequest(companyIds.ToArray());

            LicenseService.GetInstance().GetCompanyExtensionLicenses(getLicensesRequest)
                .ContinueWithUi(
                extensionLicenses =>
                {
                    // Binding ids of the non-null licenses are gathered so that a single second
                    // request can ask which of these bindings include the unit.
                    var bindingIds = new List<Guid>();

                    if (extensionLicenses != null)
                    {
                        foreach (var extensionLicense in extensionLicenses)
                        {
                            if (extensionLicense == null)
                            {
                                continue;
                            }

                            bindingIds.Add(extensionLicense.BindingId);
                        }
                    }

                    ObjectGuidsRequest request = new ObjectGuidsRequest(bindingIds.ToArray());

                    LicenseService.GetInstance().GetBindingsWithUnit(request, unitId)
                        .ContinueWithUi(
                        bindedLicenses =>
                        {
                            var licenseTabItems = new List<ExtensionLicenseTabItemViewModel>();

                            if (extensionLicenses != null)
                            {
                                foreach (var extensionLicense in extensionLicenses)
                                {
                                    if (extensionLicense == null)
                                    {
                                        continue;
                                    }

                                    CompanyInfo companyInfo;
                                    // Licenses whose CompanyId has no entry in companyInfos
                                    // produce no row.
                                    companyInfos.TryGetValue(extensionLicense.CompanyId, out companyInfo);

                                    if (companyInfo == null)
                                    {
                                        continue;
                                    }

                                    // This sets the row's initial bound state, which
                                    // GetBindingActions later compares against. If the second
                                    // response is null, every row starts unbound.
                                    var isBinded = bindedLicenses != null && bindedLicenses.Contains(extensionLicense.BindingId);

                                    var licenseTabItem = new ExtensionLicenseTabItemViewModel(extensionLicense, companyInfo.CompanyName, isBinded, companyInfo.GetRole());
                                    licenseTabItems.Add(licenseTabItem);
                                }
                            }

                            // Each flag is an OR across all rows, and the loop stops once both are
                            // true. For example, with rows licensing employees only and then units
                            // only, both flags are true after the second row.
                            bool canUnitsBeLicensed = false;
                            bool canEmployeesBeLicensed = false;

                            foreach (var licenseTabItem in licenseTabItems)
                            {
                                if (licenseTabItem == null)
                                {
                                    continue;
                                }

                                canEmployeesBeLicensed |= licenseTabItem.IsLicensingEmployees;

                                canUnitsBeLicensed |= licenseTabItem.IsLicensingUnits;

                                if (canEmployeesBeLicensed && canUnitsBeLicensed)
                                {
                                    break;
                                }
                            }

                            CanEmployeesBeLicensed = canEmployeesBeLicensed;
                            CanUnitsBeLicensed = canUnitsBeLicensed;

                            // Replacing the whole collection raises a single Licenses change
                            // notification instead of one notification per item.
                            Licenses = new ObservableCollection<ExtensionLicenseTabItemViewModel>(licenseTabItems);

                            // Runs last, after the flags and rows are published, so IsBusy clears
                            // only once the data is in place.
                            callback();
                        });
                });
        }

        /// <summary>
        /// Each row yields at most one request. A row bound at init but now unchecked gives
        /// NeedUnbind, a row unbound at init but now checked gives NeedBind, and an unchanged row
        /// gives nothing. Null rows are skipped. A null Licenses returns null rather than an empty
        /// collection.
        /// </summary>
        public IReadOnlyCollection<UnitLicenseBindingActionRequest> GetBindingActions(int unitId)
        {
            var licenses = Licenses;
            if (licenses == null)
            {
                return null;
            }

            List<UnitLicenseBindingActionRequest> result = new List<UnitLicenseBindingActionRequest>();
            foreach (var license in licenses)
            {
                if (license == null)
                {
                    continue;
                }

                if (license.IsBindedAtInit && !license.IsBindedNow)
                {
                    var actionRequest = new UnitLicenseBindingActionRequest(license.BindingId, license.Extensions, unitId, BindingActionType.NeedUnbind);
                    result.Add(actionRequest);
                }

                if (!license.IsBindedAtInit && license.IsBindedNow)
                {
                    var actionRequest = new UnitLicenseBindingActionRequest(license.BindingId, license.Extensions, unitId, BindingActionType.NeedBind);
                    result.Add(actionRequest);
                }
            }

            // Returned as a read-only wrapper so callers cannot add to or remove from the action
            // list.
            return new ReadOnlyCollection<UnitLicenseBindingActionRequest>(result);
        }

        #endregion

        #region Helpers

        private void Callback()
        {
            IsBusy = false;
        }

        #region Nested classes

        /// <summary>
        /// Holds the name and role captured for a portal-company scope during the walk. The name
        /// and role are passed into every row created for that company's licenses.
        /// </summary>
        private class CompanyInfo
        {
            private int _companyId;

            private PositionRole _role;

            public CompanyInfo(int id, string companyName, PositionRole role)
            {
                _companyId = id;
                CompanyName = companyName;
                _role = role;
            }

            public int GetCompanyId()
            {
                return _companyId;
            }

            public string CompanyName { get; private set; }

            public PositionRole GetRole()
            {
                return _role;
            }
        }

        #endregion

        #endregion
    }
}
