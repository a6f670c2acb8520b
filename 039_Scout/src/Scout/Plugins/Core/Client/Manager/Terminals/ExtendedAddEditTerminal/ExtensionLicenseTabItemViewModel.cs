/*
 * Shows one extension license as a row for a terminal edit tab. The constructor copies the
 * license's fields, builds "used/max" strings and a "; "-joined extension list, picks red or black
 * count colors, and decides whether the binding may be toggled. The unit and employee count
 * setters rebuild their fraction strings and raise change notifications for both properties. The
 * count colors are set only in the constructor. IsBindedNow starts equal to IsBindedAtInit and
 * changes only through its setter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    public class ExtensionLicenseTabItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Placeholder returned by GetFractionString when the maximum is zero.
        /// </summary>
        public const string EmptyString = "---";

        #region Поля

        /// <summary>
        /// Count color used when usage is over its limit.
        /// </summary>
        private static readonly Color _violateTermsColor = Colors.Red;
        private static readonly Color _normalColor = Colors.Black;

        #endregion


        public ExtensionLicenseTabItemViewModel(ExtensionLicense license, string companyName, bool isBindedAtInit, PositionRole companyPositionRole)
        {
            LicenseId = license.LicenseId;
            CompanyId = license.CompanyPortalId;
            BindingId = license.BindingId;
            Version = license.Version;

            LicenseStatus = new LicenseStatusViewModel(license.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(license.BindingStatus);

            ActivationDate = license.ActivationDate;
            ExpirationDate = license.ExpirationDate;

            // The max must be assigned before the count, because the count setter builds its
            // fraction from UnitMaxCount.
            UnitMaxCount = license.UnitMaxCount;
            UnitCount = license.UnitCount;

            // Same order rule as the units: the employee setter reads EmployeeMaxCount.
            EmployeeMaxCount = license.EmployeeMaxCount;
            EmployeeCount = license.EmployeeCount;

            UnitMaxToUsedFraction = GetFractionString(UnitMaxCount, UnitCount);
            EmployeeMaxToUsedFraction = GetFractionString(EmployeeMaxCount, EmployeeCount);

            Extensions = GetExtensionsString(license.Extensions);

            IsBindedAtInit = isBindedAtInit;
            // Both start from the same value, so they differ only after the view sets IsBindedNow.
            IsBindedNow = isBindedAtInit;

            CheckLicensingTerms(UnitCount, UnitMaxCount);
            CheckEmployeeTerms(EmployeeCount, EmployeeMaxCount);
            
            // True when there is a free unit slot or this license was already bound. For example,
            // UnitCount 3 with UnitMaxCount 3 and no binding gives false.
            var isEmptyOrEnabled = ((UnitCount < UnitMaxCount) || IsBindedAtInit);
            var isEnabled = license.BindingStatus == LicensingStatusId.Enabled;
            // Relies on the enum's numeric order, so Copartner and every higher role pass.
            var isAllowed = companyPositionRole >= PositionRole.Copartner;
            // All three conditions must hold; a disabled binding status blocks the change for
            // every role.
            CanChangeBound = isEnabled && isEmptyOrEnabled && isAllowed;

            CompanyName = companyName;
        }


        #region Свойства

        public Guid LicenseId { get; private set; }
        public Guid CompanyId { get; private set; }
        public Guid BindingId { get; private set; }
        public int Version { get; private set; }
        public LicenseStatusViewModel LicenseStatus { get; private set; }
        public LicenseStatusViewModel BindingStatus { get; private set; }
        public DateTime ActivationDate { get; private set; }
        public DateTime ExpirationDate { get; private set; }
        public int UnitMaxCount { get; private set; }
        public int UnitCount
        {
            get { return _unitCount; }
            set
            {
                _unitCount = value;
                UnitMaxToUsedFraction = GetFractionString(UnitMaxCount, value);
                RaisePropertyChanged(() => UnitCount);
                RaisePropertyChanged(() => UnitMaxToUsedFraction);
            }
        }
        public string UnitMaxToUsedFraction { get; private set; }
        /// <summary>
        /// A zero maximum means units are not licensed, and the fraction then shows EmptyString.
        /// </summary>
        public bool IsLicensingUnits { get { return UnitMaxCount > 0; } }
        public int EmployeeMaxCount { get; private set; }
        public int EmployeeCount
        {
            get { return _employeeCount; }
            set
            {
                _employeeCount = value;
                EmployeeMaxToUsedFraction = GetFractionString(EmployeeMaxCount, value);
                RaisePropertyChanged(() => EmployeeCount);
                RaisePropertyChanged(() => EmployeeMaxToUsedFraction);
            }
        }
        public string EmployeeMaxToUsedFraction { get; private set; }
        public bool IsLicensingEmployees { get { return EmployeeMaxCount > 0; } }
        public string Extensions { get; private set; }
        public string CompanyName { get; private set; }
        public int UnitId { get; private set; }

        public bool IsBindedAtInit { get; private set; }
        public bool IsBindedNow
        {
            get { return _isBindedNow; }
            set
            {
                _isBindedNow = value;
                RaisePropertyChanged(() => IsBindedNow);
            }
        }

        public bool CanChangeBound { get; private set; }

        #endregion


        #region Цвета

        public Color UnitCountColor { get; private set; }

        public Color EmployeeCountColor { get; private set; }

        private void CheckLicensingTerms(int used, int max)
        {
            // Only a strictly greater count is a violation: 5 of 4 turns red, 4 of 4 stays black.
            UnitCountColor = used > max
                ? _violateTermsColor
                : _normalColor;
        }

        private void CheckEmployeeTerms(int used, int max)
        {
            EmployeeCountColor = used > max
                ? _violateTermsColor
                : _normalColor;
        }

        #endregion


        #region UnitCount
        private int _unitCount;
        private int _employeeCount;
        private bool _isBindedNow;
        #endregion


        /// <summary>
        /// The parameters come as max then used, but the output puts used first: max 10, used 3
        /// gives "3/10", and max 0 gives "---".
        /// </summary>
        private static string GetFractionString(int max, int used)
        {
            return max != 0
                ? string.Format("{0}/{1}", used, max)
                : EmptyString;
        }

        private string GetExtensionsString(IReadOnlyList<string> extensions)
        {
            // An empty list gives an empty string rather than the "---" placeholder.
            if (extensions.Count == 0)
            {
                return string.Empty;
            }

            var resBuilder = new StringBuilder();

            // The loop stops before the last item, so no "; " trails it. ["A","B","C"] gives "A;
            // B; C".
            for (var i = 0; i < extensions.Count - 1; i++)
            {
                resBuilder.AppendFormat("{0}; ", extensions[i]);
            }

            resBuilder.Append(extensions[extensions.Count - 1]);

            return resBuilder.ToString();
        }


        #region Обертка Лицензии

        /// <summary>
        /// Not set by the constructor, and its setter raises no change notification.
        /// </summary>
        private LicenseViewModel _license;

        public LicenseViewModel License
        {
            get { return _license; }
            set { _license = value; }
        }

        #endregion
    }
}
