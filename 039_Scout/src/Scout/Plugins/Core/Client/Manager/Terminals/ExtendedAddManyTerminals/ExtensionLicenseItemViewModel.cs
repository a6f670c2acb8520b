/*
 * Represents one extension license as a grid row. The constructor copies the record's fields,
 * wraps both statuses, formats the usage fraction and joins the extension ids into one string.
 * ValidateBound decides whether the license can take more units, unchecks the row if it cannot,
 * and sets the count colour. Setting UnitCount reruns that check with no pending units.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
    public class ExtensionLicenseItemViewModel : ViewModelBase
    {
        public const string EmptyString = "---";

        private int _unitCount;

        private bool _isBindedNow;

        private bool _canChangeBound;

        private Brush _unitCountColor;

        /// <summary>
        /// Assignment order matters here. BindingStatus and UnitMaxCount must be set before
        /// UnitCount, because the UnitCount setter formats the fraction and calls ValidateBound.
        /// The license and its Extensions list must be non-null.
        /// </summary>
        public ExtensionLicenseItemViewModel(ExtensionLicense extensionLicense, string companyName)
        {
            LicenseId = extensionLicense.LicenseId;
            CompanyId = extensionLicense.CompanyPortalId;
            BindingId = extensionLicense.BindingId;
            Version = extensionLicense.Version;

            LicenseStatus = new LicenseStatusViewModel(extensionLicense.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(extensionLicense.BindingStatus);

            ActivationDate = extensionLicense.ActivationDate;
            ExpirationDate = extensionLicense.ExpirationDate;

            UnitMaxCount = extensionLicense.UnitMaxCount;
            UnitCount = extensionLicense.UnitCount;

            Extensions = GetExtensionsString(extensionLicense.Extensions);

            IsBindedNow = false;

            // Only null becomes "---". An empty name stays empty.
            CompanyName = companyName ?? EmptyString;

            ValidateBound(0);
        }

        /// <summary>
        /// unitsCount is the number of units about to be added on top of the units already in use.
        /// </summary>
        public void ValidateBound(int unitsCount)
        {
            // The comparison is strict. With 3 used, 1 pending and a maximum of 5, 4 < 5 allows
            // binding. With 4 used it does not. A maximum of 0 never leaves room for non-negative
            // counts.
            bool hasFreeBound = UnitCount + unitsCount < UnitMaxCount;

            bool isActivedBound = BindingStatus.StatusId == Scout.Licensing.Infrastructure.LicensingStatusId.Enabled;

            bool canChangeBound = isActivedBound && hasFreeBound;
            CanChangeBound = canChangeBound;
            // Clearing the check keeps a row from staying selected after it loses capacity or its
            // binding is not enabled.
            if (!CanChangeBound)
            {
                IsBindedNow = false;
            }

            // Red marks rows that cannot be bound, black marks rows that can.
            UnitCountColor = CanChangeBound ? UnitCountColorTrue : UnitCountColorFalse;
        }

        #region Properties

        public Guid LicenseId { get; private set; }

        public Guid CompanyId { get; private set; }

        public Guid BindingId { get; private set; }

        public int Version { get; private set; }

        public LicenseStatusViewModel LicenseStatus { get; private set; }

        public LicenseStatusViewModel BindingStatus { get; private set; }

        public DateTime ActivationDate { get; private set; }

        public DateTime ExpirationDate { get; private set; }

        public int UnitMaxCount { get; private set; }

        public string UnitMaxToUsedFraction { get; private set; }

        public string Extensions { get; private set; }

        public string CompanyName { get; private set; }

        public int UnitCount
        {
            get { return _unitCount; }

            // The fraction and its change notice are refreshed here because UnitMaxToUsedFraction
            // has no notifying setter of its own.
            set
            {
                _unitCount = value;
                UnitMaxToUsedFraction = CountToString(UnitMaxCount, value);
                RaisePropertyChanged("UnitCount");
                RaisePropertyChanged("UnitMaxToUsedFraction");
                ValidateBound(0);
            }
        }

        public bool IsBindedNow
        {
            get { return _isBindedNow; }

            set
            {
                _isBindedNow = value;
                RaisePropertyChanged("IsBindedNow");
            }
        }

        public bool CanChangeBound
        {
            get { return _canChangeBound; }

            // The equality guard skips notifications when ValidateBound produces the same result
            // again.
            private set
            {
                if (value == _canChangeBound)
                {
                    return;
                }
                _canChangeBound = value;
                RaisePropertyChanged("CanChangeBound");
            }
        }

        public System.Windows.Media.Brush UnitCountColor
        {
            get { return _unitCountColor; }

            private set
            {
                // Equals compares the brushes, and since only the two shared static brushes are
                // assigned, this avoids repeated change notices.
                if (Equals(value, _unitCountColor))
                {
                    return;
                }
                _unitCountColor = value;
                RaisePropertyChanged("UnitCountColor");
            }
        }

        #endregion Properties

        private static string CountToString(int unitMaxCount, int unitCount)
        {
            // The output is "used/max", for example 3 used of 10 gives "3/10". A maximum of 0
            // shows "---".
            return unitMaxCount == 0 ? EmptyString : $"{unitCount}/{unitMaxCount}";
        }

        /// <summary>
        /// Every id except the last is followed by ", ", and the last is appended without a
        /// separator. For example, ["A","B","C"] gives "A, B, C", and an empty list gives an empty
        /// string.
        /// </summary>
        private string GetExtensionsString(IReadOnlyList<string> extensionsIds)
        {
            if (extensionsIds.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder stringBuilder = new StringBuilder();
            for (int index = 0; index < extensionsIds.Count - 1; index++)
            {
                stringBuilder.AppendFormat("{0}, ", extensionsIds[index]);
            }
            stringBuilder.Append(extensionsIds[extensionsIds.Count - 1]);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// These static brushes are shared by all rows rather than created for each one.
        /// </summary>
        private static readonly Brush UnitCountColorFalse = new SolidColorBrush(Colors.Red);

        private static readonly Brush UnitCountColorTrue = new SolidColorBrush(Colors.Black);
    }
}
