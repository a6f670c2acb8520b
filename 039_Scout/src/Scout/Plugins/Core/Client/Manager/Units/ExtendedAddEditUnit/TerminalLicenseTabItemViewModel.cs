/*
 * Presents one terminal license as a tab item and tracks whether a given device is bound to it.
 * The constructor copies the license's identity, status and date fields. It derives the used/max
 * terminal text and its color, and finds whether the device is among the license's terminals.
 * ValidateByDeviceType combines binding status, free capacity and device-type assignability into
 * CanChangeBound. It also reruns whenever IsBindedToTerminalNow is set, so the bound state and the
 * permission to change it stay in step.
 */
using System;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Licensing;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using LicenseStatusViewModel = Scout.Plugins.Core.Client.Manager.Licensing.Models.LicenseStatusViewModel;
using TerminalLicense = Scout.Plugins.Core.Client.Manager.Licensing.Models.TerminalLicense;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    public class TerminalLicenseTabItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Passed with the license type to the device-type assignability check.
        /// </summary>
        private readonly bool _isUniversal;
        /// <summary>
        /// True when the license has a free terminal slot or this device already holds one; fixed
        /// at construction.
        /// </summary>
        private readonly bool _canBindAtAll;
        /// <summary>
        /// True only when the license's binding status is Enabled; fixed at construction.
        /// </summary>
        private readonly bool _canBindByBindingStatus;

        private bool _canBindToDeviceType;
        private bool _isBindedToTerminalNow;
        private bool _canChangeBound;

        private Guid _licenseId;
        private Guid _licenseType;
        private Guid _companyId;
        private Guid _bindingId;
        private Guid _deviceType;
        private int _version;
        private LicenseStatusViewModel _licenseStatus;
        private LicenseStatusViewModel _bindingStatus;
        private DateTime _activationDate;
        private DateTime _expirationDate;

        private int _terminalMaxCount;
        private Brush _countColor;
        private int _terminalCount;
        private string _terminalMaxToUsedFraction;
        private string _extensions;
        private string _viewLicenseText;

        /// <summary>
        /// Shared brushes chosen by SetDrug: black while slots remain, red once the count reaches
        /// or passes the maximum.
        /// </summary>
        private static readonly Brush OverdueBrush = new SolidColorBrush(Colors.Red);
        private static readonly Brush InTimeBrush = new SolidColorBrush(Colors.Black);

        public TerminalLicenseTabItemViewModel(TerminalLicense terminalLicense, DeviceId deviceId)
        {
            LicenseId = terminalLicense.LicenseId;
            CompanyId = terminalLicense.CompanyId;
            BindingId = terminalLicense.BindingId;
            LicenseType = terminalLicense.LicenseType;
            _isUniversal = terminalLicense.IsUniversal;
            Version = terminalLicense.Version;
            LicenseStatus = new LicenseStatusViewModel(terminalLicense.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(terminalLicense.BindingStatus);
            ActivationDate = terminalLicense.ActivationDate;
            ExpirationDate = terminalLicense.ExpirationDate;

            TerminalMaxCount = terminalLicense.TerminalMaxCount;
            TerminalCount = terminalLicense.Terminals.Count;
            TerminalMaxToUsedFraction = GetToUsedFractionString(TerminalMaxCount, TerminalCount);
            Extensions = LicensesHelper.CreateExtensionsString(terminalLicense.Extensions);
            ViewLicenseText = LicensesHelper.CreateViewLicenseText(terminalLicense.IsBasic, terminalLicense.IsUniversal);

            var isBinded = false;
            // Linear scan using DeviceId.Equals that stops at the first match, so duplicate
            // entries change nothing.
            foreach (var terminalDeviceId in terminalLicense.Terminals)
            {
                if (deviceId.Equals(terminalDeviceId))
                {
                    isBinded = true;
                    break;
                }
            }
            IsBindedToTerminalAtInit = isBinded;
            // The setter already runs ValidateByDeviceType here, before the eligibility flags
            // below are assigned. Because the current and initial bound states are equal at this
            // point, its reset branch cannot fire. The call at the end of the constructor
            // recomputes CanChangeBound with the flags in place.
            IsBindedToTerminalNow = IsBindedToTerminalAtInit;
            SetDrug(TerminalMaxCount, TerminalCount);

            // Example: a maximum of 2 with 2 terminals gives false unless this device is one of
            // them, since a device may keep its own slot.
            _canBindAtAll = TerminalCount < TerminalMaxCount || IsBindedToTerminalAtInit;
            _canBindByBindingStatus = terminalLicense.BindingStatus == LicensingStatusId.Enabled;

            ValidateByDeviceType(deviceId.DeviceType);
        }

        /// <summary>
        /// Can be called again when the device type changes. If binding is not allowed now, a
        /// binding added after construction is undone, but one that existed at construction is
        /// kept. CanChangeBound is true whenever binding is allowed or the device is currently
        /// bound, so a current binding can always be removed.
        /// </summary>
        public void ValidateByDeviceType(Guid deviceType)
        {
            _deviceType = deviceType;

            _canBindToDeviceType = LicensesHelper.IsLicenseAssignableForDevice(_isUniversal, deviceType, LicenseType);

            var isCanBindNow = _canBindByBindingStatus && _canBindAtAll && _canBindToDeviceType;
            if (!isCanBindNow && !IsBindedToTerminalAtInit && IsBindedToTerminalNow)
            {
                // This assignment goes through the setter, which re-enters this method. On
                // re-entry the bound flag is already false, so this branch is skipped and the
                // recursion ends.
                IsBindedToTerminalNow = false;
            }
            CanChangeBound = isCanBindNow || IsBindedToTerminalNow;
        }

        #region BINDING

        /// <summary>
        /// Snapshot taken in the constructor; ValidateByDeviceType uses it to tell an original
        /// binding from one added later.
        /// </summary>
        public bool IsBindedToTerminalAtInit { get; private set; }
        public bool IsBindedToTerminalNow
        {
            get { return _isBindedToTerminalNow; }
            set
            {
                // Every assignment triggers re-validation against the last stored device type, so
                // CanChangeBound follows the new value.
                _isBindedToTerminalNow = value;
                RaisePropertyChanged(() => IsBindedToTerminalNow);
                ValidateByDeviceType(_deviceType);
            }
        }
        public bool CanChangeBound
        {
            get { return _canChangeBound; }
            set
            {
                _canChangeBound = value;
                RaisePropertyChanged(() => CanChangeBound);
            }
        }

        #endregion

        #region GENERAL INFORMATION

        public Guid LicenseId
        {
            get { return _licenseId; }
            private set { _licenseId = value; }
        }
        public Guid LicenseType
        {
            get { return _licenseType; }
            private set { _licenseType = value; }
        }
        public Guid CompanyId
        {
            get { return _companyId; }
            private set { _companyId = value; }
        }
        public Guid BindingId
        {
            get { return _bindingId; }
            private set { _bindingId = value; }
        }
        public int Version
        {
            get { return _version; }
            private set { _version = value; }
        }
        public LicenseStatusViewModel LicenseStatus
        {
            get { return _licenseStatus; }
            private set { _licenseStatus = value; }
        }
        public LicenseStatusViewModel BindingStatus
        {
            get { return _bindingStatus; }
            private set { _bindingStatus = value; }
        }
        public DateTime ActivationDate
        {
            get { return _activationDate; }
            private set { _activationDate = value; }
        }
        public DateTime ExpirationDate
        {
            get { return _expirationDate; }
            private set { _expirationDate = value; }
        }

        #endregion

        #region MAIN INFORMATION

        public int TerminalMaxCount
        {
            get { return _terminalMaxCount; }
            private set { _terminalMaxCount = value; }
        }
        public Brush CountColor
        {
            get { return _countColor; }
            private set { _countColor = value; }
        }
        public int TerminalCount
        {
            get { return _terminalCount; }
            // Rebuilds the used/max text from the new count and raises notifications for
            // TerminalCount and CountColor. The text is assigned through its private setter, which
            // raises no notification of its own.
            set
            {
                _terminalCount = value;
                TerminalMaxToUsedFraction = GetToUsedFractionString(TerminalMaxCount, value);
                RaisePropertyChanged(() => TerminalCount);
                RaisePropertyChanged(() => CountColor);
            }
        }
        public string TerminalMaxToUsedFraction
        {
            get { return _terminalMaxToUsedFraction; }
            private set { _terminalMaxToUsedFraction = value; }
        }
        public string Extensions
        {
            get { return _extensions; }
            private set { _extensions = value; }
        }
        public string ViewLicenseText
        {
            get { return _viewLicenseText; }
            private set { _viewLicenseText = value; }
        }

        /// <summary>
        /// Parameters arrive as max and then used, but the text puts used first: 3 used of 5 gives
        /// "3/5".
        /// </summary>
        private string GetToUsedFractionString(int m, int u)
        {
            return string.Format("{0}/{1}", u, m);
        }
        /// <summary>
        /// The comparison is strict, so 4 used of 5 stays black, while 5 of 5 turns red.
        /// </summary>
        private void SetDrug(int m, int u)
        {
            CountColor = m > u ? InTimeBrush : OverdueBrush;
        }

        #endregion
    }
}
