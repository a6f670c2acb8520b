/*
 * Backs the extensions license editor. It loads extension descriptions from an
 * IExtensionsInfoProvider and wraps each in a UnitConfigurationExtensionViewModel row. It keeps
 * two flags saying whether any checked row needs unit or employee licensing, recomputed when
 * Extensions is replaced or a row raises IsChecked; these flags gate editing of the two counts and
 * zero them when off. SearchText filters the rows into VisibleExtensions, and
 * GetExtensionsLicenseConfiguration turns the checked rows and gated counts back into a
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;

namespace Scout.CoreLicenses.Client.Configuration.ExtensionConfiruration
{
    public class ExtensionsLicenseConfigurationViewModel : ViewModelBase
    {
        private int _unitsMaxCount;
        private bool _isReadOnly;
        private bool _requiresUnitLicensing;
        private int _employeesMaxCount;
        private ObservableCollection<UnitConfigurationExtensionViewModel> _extensions;
        private bool _requiresEmployeeLicensing;
        private ObservableCollection<UnitConfigurationExtensionViewModel> _visibleExtensions;
        private string _searchText;
        /// <summary>
        /// Last value given to the count setters; it survives when the matching Requires flag turns
        /// off and the live count is zeroed, so turning the flag back on restores it.
        /// </summary>
        private int _storedEmployeesMaxCount;
        private int _storedUnitsMaxCount;

        public ExtensionsLicenseConfigurationViewModel(ExtensionsLicenseConfiguration configuration, IExtensionsInfoProvider extensionsInfoProvider, bool isReadOnly = true)
        {
            // IsReadOnly must be set first, because GenerateExtensionViewModels reads _isReadOnly
            // to choose the provider call and which rows to build.
            IsReadOnly = isReadOnly;
            UnitsMaxCount = configuration.UnitsMaxCount;
            EmployeesMaxCount = configuration.EmployeesMaxCount;
            _requiresEmployeeLicensing = false;
            _requiresUnitLicensing = false;
            // The returned task is not awaited, so Extensions and VisibleExtensions stay null
            // until the provider answers; the flags get their first computed values when that
            // method assigns Extensions.
            GenerateExtensionViewModels(configuration.Extensions, extensionsInfoProvider);
        }

        public int MaximumUnitsMaxCount
        {
            get { return 1000000; }
        }

        public int UnitsMaxCount
        {
            get { return _unitsMaxCount; }
            private set
            {
                _unitsMaxCount = value;
                _storedUnitsMaxCount = value;
                RaisePropertyChanged("UnitsMaxCount");
            }
        }

        public bool RequiresUnitLicensing
        {
            get { return _requiresUnitLicensing; }
            private set
            {
                // Setting the same value raises nothing and leaves the count untouched; since the
                // flag starts false, a configuration whose checked rows need no unit licensing
                // keeps its loaded UnitsMaxCount here, and only GetExtensionsLicenseConfiguration
                // then reports 0.
                if (_requiresUnitLicensing == value) return;
                _requiresUnitLicensing = value;

                RaisePropertyChanged("RequiresUnitLicensing");
                RaisePropertyChanged("CanChangeUnitsMaxCount");

                // Example: with a stored count of 50, checking a unit-licensed extension restores
                // 50; unchecking it sets the live count to 0 while the stored 50 waits for the
                // next check.
                if (value)
                    _unitsMaxCount = _storedUnitsMaxCount;
                else
                    _unitsMaxCount = 0;

                RaisePropertyChanged("UnitsMaxCount");
            }
        }

        public bool CanChangeUnitsMaxCount
        {
            get { return !_isReadOnly && _requiresUnitLicensing; }
        }

        /// <summary>
        /// True when at least one checked row requires unit licensing; no rows, or no checked rows,
        /// gives false.
        /// </summary>
        private bool ExtensionsDifferUnitLicensing()
        {
            return _extensions
                .Where(x => x.IsChecked)
                .Any(x => x.RequiresUnitLicensing);
        }

        public int MaximumEmployeeMaxCount
        {
            get { return 1000000; }
        }

        public int EmployeesMaxCount
        {
            get { return _employeesMaxCount; }
            private set
            {
                _employeesMaxCount = value;
                _storedEmployeesMaxCount = value;
                RaisePropertyChanged("EmployeesMaxCount");
            }
        }

        public bool RequiresEmployeeLicensing
        {
            get { return _requiresEmployeeLicensing; }
            private set
            {
                if (_requiresEmployeeLicensing == value) return;
                _requiresEmployeeLicensing = value;

                RaisePropertyChanged("RequiresEmployeeLicensing");
                RaisePropertyChanged("CanChangeEmployeesMaxCount");

                if (value)
                {
                    _employeesMaxCount = _storedEmployeesMaxCount;
                    RaisePropertyChanged("EmployeesMaxCount");
                }
                else
                {
                    _employeesMaxCount = 0;
                    RaisePropertyChanged("EmployeesMaxCount");
                }
            }
        }

        public bool CanChangeEmployeesMaxCount
        {
            get { return !_isReadOnly && _requiresEmployeeLicensing; }
        }

        private bool ExtensionsDifferEmployeeLicensing()
        {
            return _extensions
                .Where(x => x.IsChecked)
                .Any(x => x.RequiresEmployeeLicensing);
        }

        public ObservableCollection<UnitConfigurationExtensionViewModel> Extensions
        {
            get { return _extensions; }
            // Replacing the collection recomputes both flags from the new rows; the setter itself
            // attaches no IsChecked handlers to them.
            set
            {
                _extensions = value;
                RaisePropertyChanged("Extensions");

                // Set RequiresUnitLicensing flag
                RequiresUnitLicensing = ExtensionsDifferUnitLicensing();
                RequiresEmployeeLicensing = ExtensionsDifferEmployeeLicensing();
            }
        }

        public ObservableCollection<UnitConfigurationExtensionViewModel> VisibleExtensions
        {
            get { return _visibleExtensions; }
            private set
            {
                _visibleExtensions = value;
                RaisePropertyChanged("VisibleExtensions");
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
                SearchTextChanged(value);
            }
        }

        /// <summary>
        /// An empty or null search shows a copy of every row; otherwise rows match by
        /// case-insensitive substring on ExtensionName, e.g. "rep" matches "Reports", and rows with
        /// a null or empty name never match.
        /// </summary>
        private void SearchTextChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                VisibleExtensions = new ObservableCollection<UnitConfigurationExtensionViewModel>(Extensions);
            }
            else
            {
                var lowerCase = value.ToLower();
                var filteredExtensions = Extensions
                    .Where(x => !string.IsNullOrEmpty(x.ExtensionName) && x.ExtensionName.ToLower().Contains(lowerCase));

                VisibleExtensions = new ObservableCollection<UnitConfigurationExtensionViewModel>(filteredExtensions);
            }
        }

        private async Task GenerateExtensionViewModels(IEnumerable<Guid> extensions, IExtensionsInfoProvider extensionsInfoProvider)
        {
            // Duplicate ids collapse in the set; ids the provider does not return get no row and
            // so drop out of GetExtensionsLicenseConfiguration's result.
            var allowedExtensionIds = new HashSet<Guid>(extensions);
            var items = new ObservableCollection<UnitConfigurationExtensionViewModel>();

            ExtensionInfo[] foundExtensions;
            // Read-only mode asks for all extensions but builds rows only for the checked ones,
            // with checkboxes disabled; edit mode asks for enabled extensions and builds an
            // enabled row for each, checked or not.
            if (_isReadOnly)
            {
                foundExtensions = await extensionsInfoProvider.GetAllExtensions();
            }
            else
            {
                foundExtensions = await extensionsInfoProvider.GetEnabledExtensions();
            }

            foreach (var foundExtension in foundExtensions)
            {
                var isChecked = allowedExtensionIds.Contains(foundExtension.ExtensionId);
                if (!_isReadOnly || isChecked)
                {
                    var extensionModel = new UnitConfigurationExtensionViewModel(foundExtension.ExtensionId, foundExtension.ExtensionName, isChecked, !_isReadOnly, foundExtension.RequiresUnitLicensing, foundExtension.RequiresEmployeeLicensing);
                    // Each row's IsChecked changes reach the licensing flags through this handler.
                    extensionModel.PropertyChanged += UnitConfigurationExtensionViewModelOnPropertyChanged;
                    items.Add(extensionModel);
                }
            }

            // Assigning Extensions runs the first flag computation; VisibleExtensions shares this
            // instance until a search replaces it with a filtered copy.
            Extensions = items;
            VisibleExtensions = items;
        }

        private void UnitConfigurationExtensionViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsChecked")
            {
                // Set RequiresUnitLicensing flag
                RequiresUnitLicensing = ExtensionsDifferUnitLicensing();
                RequiresEmployeeLicensing = ExtensionsDifferEmployeeLicensing();
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            private set
            {
                _isReadOnly = value;
                RaisePropertyChanged("IsReadOnly");
            }
        }

        public ExtensionsLicenseConfiguration GetExtensionsLicenseConfiguration()
        {
            // Reads Extensions, not VisibleExtensions, so checked rows hidden by the current
            // search are still included, in row order.
            var selectedExtensions = Extensions
                .Where(extension => extension.IsChecked)
                .Select(extension => extension.ExtensionId)
                .ToList();

            // A count is reported only when its flag is set; e.g. UnitsMaxCount 50 with no checked
            // unit-licensed row gives 0.
            var requiresUnitLicensing = RequiresUnitLicensing;
            var requiresEmployeeLicensing = RequiresEmployeeLicensing;

            return new ExtensionsLicenseConfiguration()
            {
                Extensions = selectedExtensions.ToArray(),
                UnitsMaxCount = requiresUnitLicensing ? UnitsMaxCount : 0,
                EmployeesMaxCount = requiresEmployeeLicensing ? EmployeesMaxCount : 0,
            };
        }

        /// <summary>
        /// A null column name checks both counts and returns the first message found; e.g.
        /// UnitsMaxCount 1000001 yields the resource text followed by " 1000000", while counts up
        /// to 1000000 yield null.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == null || columnName == "UnitsMaxCount")
                {
                    if (UnitsMaxCount > MaximumUnitsMaxCount)
                        return string.Format("{0} {1}", Resources.Client_Configuration_UnitsMaxCount, MaximumUnitsMaxCount);
                }

                if (columnName == null || columnName == "EmployeesMaxCount")
                {
                    if (EmployeesMaxCount > MaximumEmployeeMaxCount)
                        return string.Format("{0} {1}", Resources.Client_Configuration_UnitsMaxCount, MaximumEmployeeMaxCount);
                }

                return null;
            }
        }

        public override bool IsValid
        {
            get
            {
                if (UnitsMaxCount > MaximumUnitsMaxCount)
                    return false;

                return true;
            }
        }
    }
}
