/*
 * Turns an array of extension licenses into one row view model per non-null license. Each row gets
 * a company name looked up by the license's CompanyId and is marked bound when its BindingId is in
 * the given set. Each row keeps its binding state at load and its current binding state.
 * ValidateBound recomputes whether the binding may change, using unit usage, the unit limit and
 * the binding status. A caller can pass the number of units being added to
 * ValidateLicensesCanBound. It can then call GetBindingActions, which turns differences between
 * the loaded and current binding into bind or unbind requests for one unit id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Net;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    /// <summary>
    /// Holds the license rows for one tab, plus whether the user may edit bindings there.
    /// </summary>
    public class ExtensionLicensesTabViewModel : ViewModelBase
    {
        bool isTabEnabled;

        ObservableCollection<ExtensionLicenseTabItemViewModel> licenses;

        public ExtensionLicensesTabViewModel(ExtensionLicense[] extensionLicenses, ReadOnlySet<Guid> bindedExtensionGuids, IReadOnlyDictionary<int, string> companyNames, bool isAdmin, int? accessType)
        {
            // Binding can be changed by admins, or by users whose access type is at least
            // Editor (the role held as the access type); a null access type alone keeps the tab read-only.
            IsTabEnabled = isAdmin || (accessType != null && (PositionRole)accessType >= PositionRole.Editor);

            // A null array yields an empty collection rather than null. IsTabEnabled has already
            // been set by this point.
            if (extensionLicenses == null)
            {
                this.Licenses = new ObservableCollection<ExtensionLicenseTabItemViewModel>();
                return;
            }

            List<ExtensionLicenseTabItemViewModel> list = new List<ExtensionLicenseTabItemViewModel>();

            foreach (ExtensionLicense license in extensionLicenses)
            {
                if (license == null) continue;

                // The name stays empty when the dictionary is null or lacks the id. The item
                // constructor replaces only null with "---", so an unknown company shows blank.
                string companyName = string.Empty;
                if (companyNames != null && companyNames.ContainsKey(license.CompanyId))
                {
                    companyName = companyNames[license.CompanyId];
                }

                // A null set counts every license as unbound at load.
                bool isBinded = bindedExtensionGuids?.Contains(license.BindingId) ?? false;

                var newLicense = new ExtensionLicenseTabItemViewModel(license, companyName, isBinded);

                list.Add(newLicense);
            }

            this.Licenses = new ObservableCollection<ExtensionLicenseTabItemViewModel>(list);
        }

        public bool IsTabEnabled
        {
            get { return this.isTabEnabled; }
            set
            {
                this.isTabEnabled = value;
                this.RaisePropertyChanged(nameof(this.IsTabEnabled));
            }
        }

        public ObservableCollection<ExtensionLicenseTabItemViewModel> Licenses
        {
            get { return this.licenses; }
            set
            {
                this.licenses = value;
                this.RaisePropertyChanged(nameof(this.Licenses));
            }
        }

        /// <summary>
        /// unitsCount is added to each row's UnitCount before the comparison with its limit. Zero
        /// is skipped because each row already validates with zero in its constructor and whenever
        /// UnitCount changes.
        /// </summary>
        public void ValidateLicensesCanBound(int unitsCount)
        {
            var licenses = this.Licenses;
            if (licenses == null || unitsCount == 0) return;

            foreach (ExtensionLicenseTabItemViewModel license in licenses)
            {
                license.ValidateBound(unitsCount);
            }
        }

        /// <summary>
        /// Returns null when Licenses is null; otherwise returns a read-only list, which may be
        /// empty.
        /// </summary>
        public IReadOnlyCollection<UnitLicenseBindingActionRequest> GetBindingActions(int unitId)
        {
            var licenses = this.Licenses;
            if (licenses == null) return null;

            var result = new List<UnitLicenseBindingActionRequest>();

            foreach (ExtensionLicenseTabItemViewModel license in licenses)
            {
                if (license == null) continue;

                // An unbind request is produced only for a row bound at load, unbound now, and
                // with binding status Enabled. Rows whose binding status is anything else produce
                // no action.
                if (license.IsBindedAtInit && !license.IsBindedNow && license.BindingStatus?.StatusId == LicensingStatusId.Enabled)
                {
                    UnitLicenseBindingActionRequest action = new UnitLicenseBindingActionRequest(license.BindingId, license.Extensions, unitId, BindingActionType.NeedUnbind);

                    result.Add(action);
                }

                // This is the mirror case: a row unbound at load and bound now produces a bind
                // request, again only when its binding status is Enabled.
                if (!license.IsBindedAtInit && license.IsBindedNow && license.BindingStatus?.StatusId == LicensingStatusId.Enabled)
                {
                    UnitLicenseBindingActionRequest action = new UnitLicenseBindingActionRequest(license.BindingId, license.Extensions, unitId, BindingActionType.NeedBind);

                    result.Add(action);
                }
            }

            return new ReadOnlyCollection<UnitLicenseBindingActionRequest>(result);
        }
    }

    /// <summary>
    /// One license row. It keeps the binding state at load separate from the current one and tracks
    /// whether the binding may be changed.
    /// </summary>
    public class ExtensionLicenseTabItemViewModel : ViewModelBase
    {
        #region consts

        /// <summary>
        /// Shown for a null company name, and as the usage fraction when UnitMaxCount is zero.
        /// </summary>
        public const string EmptyString = "---";

        #endregion

        #region fields

        Guid licenseId;
        Guid companyId;
        Guid bindingId;
        int version;
        LicenseStatusViewModel licenseStatus;
        LicenseStatusViewModel bindingStatus;
        DateTime activationDate;
        DateTime expirationDate;
        readonly int unitMaxCount;
        string companyName;
        int unitCount;
        string unitMaxToUsedFraction;
        string extensions;
        bool isBindedAtInit;
        bool isBindedNow;
        bool canChangeBound;
        Brush unitCountColor;
        private LicenseViewModel license;

        /// <summary>
        /// These static brushes are shared by every row, which lets the UnitCountColor setter's
        /// equality check skip repeated assignments.
        /// </summary>
        private static readonly Brush CantChangeBindingColor = new SolidColorBrush(Colors.Red);
        private static readonly Brush CanChangeBindingColor = new SolidColorBrush(Colors.Black);
        #endregion

        #region constructor

        /// <summary>
        /// The license must be non-null. BindingStatus is set before UnitCount because the
        /// UnitCount setter calls ValidateBound, which reads BindingStatus.StatusId. unitMaxCount
        /// is set before UnitCount so the fraction uses the real limit.
        /// </summary>
        public ExtensionLicenseTabItemViewModel(ExtensionLicense license, string companyName, bool isBindedAtInit = false)
        {
            LicenseId = license.LicenseId;
            CompanyId = license.CompanyPortalId;
            BindingId = license.BindingId;
            Version = license.Version;
            LicenseStatus = new LicenseStatusViewModel(license.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(license.BindingStatus);
            ActivationDate = license.ActivationDate;
            ExpirationDate = license.ExpirationDate;
            unitMaxCount = license.UnitMaxCount;
            UnitCount = license.UnitCount;           
            // license.Extensions must be non-null, since FormatLicenseExtensions reads its Count.
            Extensions = FormatLicenseExtensions(license.Extensions);
            // This setter also copies the value into IsBindedNow, so both start equal. The
            // ValidateBound call below may then clear IsBindedNow.
            IsBindedAtInit = isBindedAtInit;
            CompanyName = companyName ?? EmptyString;

            ValidateBound(0);
        }

        #endregion

        #region properties

        public Guid LicenseId
        {
            get { return this.licenseId; }
            private set { this.licenseId = value; }
        }
        public Guid CompanyId
        {
            get { return this.companyId; }
            private set { this.companyId = value; }
        }
        public Guid BindingId
        {
            get { return this.bindingId; }
            private set { this.bindingId = value; }
        }
        public int Version
        {
            get { return this.version; }
            private set { this.version = value; }
        }
        public LicenseStatusViewModel LicenseStatus
        {
            get { return this.licenseStatus; }
            private set { this.licenseStatus = value; }
        }
        public LicenseStatusViewModel BindingStatus
        {
            get { return this.bindingStatus; }
            private set { this.bindingStatus = value; }
        }
        public DateTime ActivationDate
        {
            get { return this.activationDate; }
            private set { this.activationDate = value; }
        }
        public DateTime ExpirationDate
        {
            get { return this.expirationDate; }
            private set { this.expirationDate = value; }
        }
        public int UnitMaxCount => this.unitMaxCount;
        public string CompanyName
        {
            get { return this.companyName; }
            private set { this.companyName = value; }
        }
        /// <summary>
        /// Setting UnitCount rebuilds the fraction, notifies the fraction and IsLicensingUnits, and
        /// revalidates with no extra units.
        /// </summary>
        public int UnitCount
        {
            get { return this.unitCount; }
            set
            {
                this.unitCount = value;
                this.UnitMaxToUsedFraction = GenerateUnitMaxToUsedFraction(this.UnitMaxCount, value);
                this.RaisePropertyChanged(nameof(this.UnitMaxToUsedFraction));
                this.RaisePropertyChanged(nameof(this.IsLicensingUnits));
                this.ValidateBound(0);
            }
        }
        public string UnitMaxToUsedFraction
        {
            get { return this.unitMaxToUsedFraction; }
            private set { this.unitMaxToUsedFraction = value; }
        }
        /// <summary>
        /// True only when the license has a positive unit limit.
        /// </summary>
        public bool IsLicensingUnits => this.UnitMaxCount > 0;
        public string Extensions
        {
            get { return this.extensions; }
            private set { this.extensions = value; }
        }
        /// <summary>
        /// Setting this also resets IsBindedNow to the same value, discarding any pending change
        /// made by the user.
        /// </summary>
        public bool IsBindedAtInit
        {
            get { return this.isBindedAtInit; }
            set
            {
                this.isBindedAtInit = value;
                this.RaisePropertyChanged(nameof(this.IsBindedAtInit));
                this.IsBindedNow = value;
            }
        }
        public bool IsBindedNow
        {
            get { return this.isBindedNow; }
            set
            {
                this.isBindedNow = value;
                this.RaisePropertyChanged(nameof(this.IsBindedNow));
            }
        }
        public bool CanChangeBound
        {
            get { return this.canChangeBound; }
            private set
            {
                // Raises the notification only when the value actually changes.
                if (value == this.canChangeBound) return;
                this.canChangeBound = value;
                this.RaisePropertyChanged(nameof(this.CanChangeBound));
            }
        }

        public Brush UnitCountColor
        {
            get { return unitCountColor; }

            private set
            {
                if (object.Equals(value, unitCountColor))
                    return;
                unitCountColor = value;
                RaisePropertyChanged(nameof(UnitCountColor));
            }

        }

        #endregion

        #region private members

        /// <summary>
        /// For example, a limit of 5 and 3 used units gives "3/5"; a limit of 0 gives "---".
        /// </summary>
        static string GenerateUnitMaxToUsedFraction(int unitMaxCount, int unitCount)
        {
            return unitMaxCount != 0 ? $"{unitCount}/{unitMaxCount}" : EmptyString;
        }

        /// <summary>
        /// For example, ["A", "B", "C"] becomes "A, B, C", ["A"] becomes "A", and an empty list
        /// becomes an empty string.
        /// </summary>
        string FormatLicenseExtensions(IReadOnlyList<string> extensions)
        {
            if (extensions.Count == 0) return string.Empty;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (int i = 0; i < extensions.Count - 1; i++)
            {
                sb.AppendFormat("{0}, ", extensions[i]);
            }

            sb.Append(extensions[extensions.Count - 1]);

            return sb.ToString();
        }

        #endregion

        #region license obj

        public LicenseViewModel License
        {
            get { return license; }
            set { license = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// The comparison is strict. With UnitCount 4, UnitMaxCount 5 and 1 added unit, 5 &lt; 5 is
        /// false, so the binding cannot change and the count turns red. With 0 added, 4 &lt; 5
        /// holds and the count stays black. A row with UnitMaxCount 0 can never change its binding.
        /// </summary>
        public void ValidateBound(int unitsCount)
        {
            bool canChangeBinding = this.UnitCount + unitsCount < this.UnitMaxCount;
            bool isBindingEnabled = this.BindingStatus.StatusId == LicensingStatusId.Enabled;

            this.CanChangeBound = isBindingEnabled && canChangeBinding;
            // When the binding cannot change, the current selection is forced off while
            // IsBindedAtInit is left untouched.
            if (!this.CanChangeBound) this.IsBindedNow = false;
            this.UnitCountColor = this.CanChangeBound ? CanChangeBindingColor : CantChangeBindingColor;
        }
        #endregion
    }
}
