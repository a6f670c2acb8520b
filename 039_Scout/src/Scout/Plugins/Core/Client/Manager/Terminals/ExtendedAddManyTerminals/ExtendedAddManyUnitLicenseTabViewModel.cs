/*
 * Turns raw ExtensionLicense records into row view models, filling in each row's company name from
 * a lookup. It decides whether the tab is enabled from the admin flag or the access level. The
 * owning editor calls ValidateLicensesCanBound with the number of units being added so that each
 * row can recheck its capacity. It then calls GetBindingActionsForUnits to turn the rows the user
 * has checked into bind requests.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
    public class ExtendedAddManyUnitLicenseTabViewModel : ViewModelBase
    {
        private ObservableCollection<ExtensionLicenseItemViewModel> _licenses;

        private bool _isTabEnabled;

        public ExtendedAddManyUnitLicenseTabViewModel(ExtensionLicense[] extensionLicenses,
            IReadOnlyDictionary<int, string> companyNames, bool isAdmin, int? accessType)
        {
            // && binds tighter than ||, so admins always get the tab. Other users need a non-null
            // access type of at least 3 after the byte cast, so a null accessType disables it.
            IsTabEnabled = isAdmin || accessType.HasValue && (byte)accessType.Value >= 3;

            // A null array yields an empty collection rather than null, so the grid and later
            // calls still have something to iterate.
            if (extensionLicenses == null)
            {
                Licenses = new ObservableCollection<ExtensionLicenseItemViewModel>();
                return;
            }

            List<ExtensionLicenseItemViewModel> licenses = new List<ExtensionLicenseItemViewModel>();
            foreach (ExtensionLicense license in extensionLicenses)
            {
                if (license == null)
                {
                    // Null entries are skipped, so the row count can be smaller than the array
                    // length.
                    continue;
                }

                // A missing id or a null dictionary leaves an empty name. The row shows "---" only
                // when the name passed in is null.
                string companyName = string.Empty;
                if (companyNames != null && companyNames.ContainsKey(license.CompanyId))
                {
                    companyName = companyNames[license.CompanyId];
                }

                ExtensionLicenseItemViewModel licenseViewModel = new ExtensionLicenseItemViewModel(license, companyName);
                licenses.Add(licenseViewModel);
            }
            Licenses = new ObservableCollection<ExtensionLicenseItemViewModel>(licenses);
        }

        public ObservableCollection<ExtensionLicenseItemViewModel> Licenses
        {
            get { return _licenses; }

            set
            {
                _licenses = value;
                RaisePropertyChanged("Licenses");
            }
        }

        public bool IsTabEnabled
        {
            get { return _isTabEnabled; }

            set
            {
                _isTabEnabled = value;
                RaisePropertyChanged("IsTabEnabled");
            }
        }

        /// <summary>
        /// Rechecks every row against the pending unit count. A row that can no longer take that
        /// many units is unchecked. With a count of 0 the method returns early and leaves each
        /// row's last validation in place.
        /// </summary>
        public void ValidateLicensesCanBound(int unitsCount)
        {
            ObservableCollection<ExtensionLicenseItemViewModel> licenses = Licenses;
            if (licenses == null || unitsCount == 0)
            {
                return;
            }

            foreach (ExtensionLicenseItemViewModel license in licenses)
            {
                license.ValidateBound(unitsCount);
            }
        }

        /// <summary>
        /// Returns null rather than an empty collection when there are no rows or no units.
        /// Otherwise it creates one NeedBind request per checked row per unit. For example, 2
        /// checked licenses and 3 units give 6 requests, grouped by license and in unit order.
        /// </summary>
        public IReadOnlyCollection<UnitLicenseBindingActionRequest> GetBindingActionsForUnits(
            IReadOnlyList<int> unitIds)
        {
            ObservableCollection<ExtensionLicenseItemViewModel> licenses = Licenses;
            if (licenses == null || unitIds == null || unitIds.Count == 0)
            {
                return null;
            }

            List<UnitLicenseBindingActionRequest> bindings = new List<UnitLicenseBindingActionRequest>();

            foreach (ExtensionLicenseItemViewModel license in licenses)
            {
                if (license == null || !license.IsBindedNow)
                {
                    continue;
                }

                foreach (int unitId in unitIds)
                {
                    UnitLicenseBindingActionRequest binding = new UnitLicenseBindingActionRequest(license.BindingId,
                        license.Extensions, unitId, BindingActionType.NeedBind);
                    bindings.Add(binding);
                }
            }

            return new ReadOnlyCollection<UnitLicenseBindingActionRequest>(bindings);
        }
    }
}
