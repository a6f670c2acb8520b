/*
 * Wraps one terminal license as a row on a terminal's license tab, copying its fields once and
 * tracking whether the license is bound to the device being edited. The constructor finds the
 * initial binding by scanning the license's terminal list for the device id. ValidateByDeviceType
 * then weighs binding status, free capacity and device-type fit to decide whether the binding may
 * be changed. Setting IsBindedToTerminalNow reruns that validation with the stored device type;
 * the validation may clear the property, which reruns it once more and then stops.
 */
using System;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Licensing;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Brush = System.Windows.Media.Brush;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    public class TerminalLicenseTabItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared by all rows: red marks a license whose used count has reached its maximum, black
        /// one with seats left.
        /// </summary>
        private static readonly Brush NotAvailableColor = new SolidColorBrush(Colors.Red);
        private static readonly Brush AvailableColor = new SolidColorBrush(Colors.Black);
        private readonly bool _isUniversal;
        private readonly bool _available;
        private readonly bool _isEnabled;

        public TerminalLicenseTabItemViewModel(TerminalLicense terminalLicense, DeviceId deviceId, string assignedCompany)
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
            TerminalMaxToUsedFraction = TerminalToString(TerminalMaxCount, TerminalCount);
            Extensions = LicensesHelper.CreateExtensionsString(terminalLicense.Extensions);
            ViewLicenseText = LicensesHelper.CreateViewLicenseText(terminalLicense.IsBasic, terminalLicense.IsUniversal);
            // Linear search that stops at the first matching terminal id; an empty list leaves the
            // license unbound.
            var isBindedToTerminalNow = false;
            foreach(var terminalUUID in terminalLicense.Terminals)
                if(deviceId.Equals(terminalUUID))
                {
                    isBindedToTerminalNow = true;
                    break;
                }
            IsBindedToTerminalAtInit = isBindedToTerminalNow;
            // This setter already runs ValidateByDeviceType before _available and _isEnabled are
            // set, so that first result is provisional and the explicit call below replaces it.
            IsBindedToTerminalNow = IsBindedToTerminalAtInit;
            ChangeColorCount(TerminalMaxCount, TerminalCount);
            // A seat is free, or this device already holds one: max 5 with 4 used is available;
            // max 5 with 5 used is available only if this device is among them.
            _available = TerminalCount < TerminalMaxCount || IsBindedToTerminalAtInit;
            _isEnabled = terminalLicense.BindingStatus == LicensingStatusId.Enabled;
            ValidateByDeviceType(deviceId.DeviceType);
            AssignedCompanyText = assignedCompany;
        }

        /// <summary>
        /// Assignable needs an enabled binding, a free or held seat, and LicensesHelper's approval
        /// for the device type. A tick added since construction on an unassignable license is
        /// cleared, but a binding present at construction is kept. CanChangeBound stays true while
        /// ticked, so the box can be unticked.
        /// </summary>
        public void ValidateByDeviceType(Guid deviceType)
        {
            _deviceType = deviceType;
            _isAssignableByDevice = LicensesHelper.IsLicenseAssignableForDevice(_isUniversal, deviceType, LicenseType);
            var assignable = _isEnabled && _available && _isAssignableByDevice;

            if(!assignable && !IsBindedToTerminalAtInit && IsBindedToTerminalNow)
                IsBindedToTerminalNow = false;

            CanChangeBound = assignable || IsBindedToTerminalNow;
        }

        public bool IsBindedToTerminalAtInit { get; private set; }

        public bool IsBindedToTerminalNow
        {
            get { return _isBindedToTerminalNow; }
            set
            {
                // Notifies before revalidating, so a tick cleared by ValidateByDeviceType raises a
                // second notification with false.
                _isBindedToTerminalNow = value;
                RaisePropertyChanged("IsBindedToTerminalNow");
                ValidateByDeviceType(_deviceType);
            }
        }

        public bool CanChangeBound
        {
            get { return _canChangeBound; }
            set
            {
                _canChangeBound = value;
                RaisePropertyChanged("CanChangeBound");
            }
        }

        public Guid LicenseId { get; private set; }

        public Guid LicenseType { get; private set; }

        public Guid CompanyId { get; private set; }

        public Guid BindingId { get; private set; }

        public int Version { get; private set; }

        public LicenseStatusViewModel LicenseStatus { get; private set; }

        public LicenseStatusViewModel BindingStatus { get; private set; }

        public DateTime ActivationDate { get; private set; }

        public DateTime ExpirationDate { get; private set; }

        public int TerminalMaxCount { get; private set; }

        public Brush CountColor { get; private set; }

        public int TerminalCount
        {
            get { return _terminalCount; }
            // Rebuilds the used/max text from the new value; CountColor and _available keep their
            // constructor values.
            set
            {
                _terminalCount = value;
                TerminalMaxToUsedFraction = TerminalToString(TerminalMaxCount, value);
                RaisePropertyChanged("TerminalCount");
                RaisePropertyChanged("Extensions");
            }
        }

        private bool _isAssignableByDevice;
        private Guid _deviceType;
        private bool _isBindedToTerminalNow;
        private int _terminalCount;
        private bool _canChangeBound;

        public string TerminalMaxToUsedFraction { get; private set; }

        public string Extensions { get; private set; }

        public string ViewLicenseText { get; private set; }

        public string AssignedCompanyText { get; private set; }

        /// <summary>
        /// a is the maximum and b the used count, printed used first: (5, 3) gives "3/5".
        /// </summary>
        private string TerminalToString(int a, int b) { return string.Format("{0}/{1}", b, a); }
        private void ChangeColorCount(int a, int b) { CountColor = a > b ? AvailableColor : NotAvailableColor; }
    }
}
