/*
 * Licence tab for adding several terminals at once: each TerminalLicense becomes a
 * TerminalLicenseItemViewModel, which the user can tick for binding to the new terminals. The host
 * passes the planned unit count and device type to ValidateLicensesCanBound, which rechecks every
 * item and unticks any that can no longer take the terminals. GetBindingActionsForDevices then
 * turns every ticked item into NeedBind requests, one per device. The tab is enabled only for
 * admin accounts or accounts with extended functionality mode.
 */
namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows.Controls;
	using Scout.Infrastructure.Client;
	using Scout.Infrastructure.Devices;
	using Scout.Plugins.Core.Client.Manager.Licensing;
	using Scout.Plugins.Core.Client.Manager.Licensing.Models;
	using Scout.Plugins.Core.Client.Scopes;
	using Scout.Platform.Library;

	public partial class ExtendedAddManyTerminalLicenseTabView : UserControl
	{
		public ExtendedAddManyTerminalLicenseTabView()
		{
			this.InitializeComponent();
		}

		public ExtendedAddManyTerminalLicenseTabViewModel ViewModel
		{
			get { return this.DataContext as ExtendedAddManyTerminalLicenseTabViewModel; }

			set { this.DataContext = value; }
		}
	}

	public class ExtendedAddManyTerminalLicenseTabViewModel : ViewModelBase
	{
		private ObservableCollection<TerminalLicenseItemViewModel> model_Licenses;

		private bool field_IsTabEnabled;

		public ExtendedAddManyTerminalLicenseTabViewModel(TerminalLicense[] terminalLicenses)
		{
			// A missing CurrentAccountInfo makes both comparisons false, so the tab is disabled
			// rather than throwing.
			this.IsTabEnabled = ScopesModel.Instance.CurrentAccountInfo?.IsAdmin == true ||
			                    ScopesModel.Instance.CurrentAccountInfo?.IsExtendedFunctionalityModeEnabled == true;
			// A null array gives an empty collection, so Licenses is never null straight after
			// construction.
			this.Licenses = terminalLicenses == null ? new ObservableCollection<TerminalLicenseItemViewModel>() : new ObservableCollection<TerminalLicenseItemViewModel>(terminalLicenses.Select(x => new TerminalLicenseItemViewModel(x)));
		}

		public ObservableCollection<TerminalLicenseItemViewModel> Licenses
		{
			get { return this.model_Licenses; }

			set
			{
				this.model_Licenses = value;
				this.RaisePropertyChanged(nameof(this.Licenses));
			}
		}

		public bool IsTabEnabled
		{
			get { return this.field_IsTabEnabled; }

			set
			{
				this.field_IsTabEnabled = value;
				this.RaisePropertyChanged(nameof(this.IsTabEnabled));
			}
		}


		public void ValidateLicensesCanBound(int unitsCount, Guid deviceType)
		{
			var licenses = this.Licenses;
			// A zero unit count skips revalidation, so each item keeps the state from its last
			// check.
			if (licenses == null || unitsCount == 0)
				return;

			foreach (var license in licenses)
				license.ValidateBound(unitsCount, deviceType);
		}

		public IReadOnlyCollection<TerminalLicenseBindingActionRequest> GetBindingActionsForDevices(IReadOnlyList<DeviceId> deviceIds)
		{
			var licenses = this.Licenses;
			// Returns null, not an empty collection, when there are no licences or no devices, so
			// callers must handle null.
			if (licenses == null || deviceIds == null || deviceIds.Count == 0)
				return null;

			var bindingActions = new List<TerminalLicenseBindingActionRequest>();
			foreach (var license in licenses)
			{
				// Only ticked items yield requests; items that failed validation were unticked by
				// ValidateBound.
				if (license == null || !license.IsBindedToTerminalNow)
					continue;

				// The result is every ticked licence paired with every device: two ticked licences
				// and three devices give six requests, grouped by licence in collection order.
				foreach (var deviceId in deviceIds)
				{
					var bindingAction = new TerminalLicenseBindingActionRequest(license.BindingId, license.Extensions, deviceId,
						BindingActionType.NeedBind);
					bindingActions.Add(bindingAction);
				}
			}

			return new ReadOnlyCollection<TerminalLicenseBindingActionRequest>(bindingActions);
		}
	}

	public class TerminalLicenseItemViewModel : ViewModelBase
	{
		private readonly TerminalLicense field_License;

		private bool model_IsBindedToTerminalNow;

		private bool field_CanChangeBound;

		private System.Windows.Media.Brush field_CountColor;

		private int field_TerminalCount;

		public TerminalLicenseItemViewModel(TerminalLicense license)
		{
			this.LicenseId = license.LicenseId;
			this.CompanyId = license.CompanyId;
			this.BindingId = license.BindingId;
			this.Version = license.Version;
			this.LicenseStatus = new LicenseStatusViewModel(license.LicenseStatus);
			this.BindingStatus = new LicenseStatusViewModel(license.BindingStatus);
			this.ExpirationDate = license.ExpirationDate;
			// TerminalMaxCount must be set before TerminalCount, because the TerminalCount setter
			// builds TerminalMaxToUsedFraction from it.
			this.TerminalMaxCount = license.TerminalMaxCount;
			this.TerminalCount = license.Terminals.Count;
			this.Extensions = Scout.Plugins.Core.Client.Manager.Licensing.LicensesHelper.CreateExtensionsString(license.Extensions);
			this.ViewLicenseText = LicensesHelper.CreateViewLicenseText(license.IsBasic, license.IsUniversal);
			this.IsBindedToTerminalNow = false;
			this.field_License = license;
			// Runs a first check with no added units, so CanChangeBound and CountColor have values
			// before any host call.
			this.ValidateBound(0, Guid.Empty);
		}

		/// <summary>
		/// Валидация возможности привязки к новым терминалам.
		/// </summary>
		/// <param name="unitsCount"> Количество добавляемых терминалов. </param>
		public void ValidateBound(int unitsCount, Guid deviceType)
		{
			// Strict less-than: with 3 of 5 terminals used, adding 1 gives 4 < 5 and passes, but
			// adding 2 gives 5 < 5 and fails.
			var countCondition = this.TerminalCount + unitsCount < this.TerminalMaxCount;
			var statusCondition = this.BindingStatus.StatusId == Scout.Licensing.Infrastructure.LicensingStatusId.Enabled;
			var isLicenseAssignableForDevice =
				LicensesHelper.IsLicenseAssignableForDevice(this.field_License.IsUniversal, deviceType, this.field_License.LicenseType);

			// All three conditions are needed: binding status Enabled, room for the new units, and
			// a licence type that suits the device type.
			this.CanChangeBound = statusCondition && countCondition && isLicenseAssignableForDevice;
			// Unticking here keeps a licence that just became unusable out of the binding
			// requests.
			if (!this.CanChangeBound)
				this.IsBindedToTerminalNow = false;
			// Black marks a bindable licence and red one that cannot be bound.
			this.CountColor = this.CanChangeBound ? LicenseIsAvailableBrush : LicenseIsUnAvailableBrush;
		}

		public Guid LicenseId { get; private set; }

		public Guid CompanyId { get; private set; }

		public Guid BindingId { get; private set; }

		public int Version { get; private set; }

		public LicenseStatusViewModel LicenseStatus { get; private set; }

		public LicenseStatusViewModel BindingStatus { get; private set; }

		public DateTime ExpirationDate { get; private set; }

		public int TerminalMaxCount { get; private set; }

		public string Extensions { get; private set; }

		public string TerminalMaxToUsedFraction { get; private set; }

		public string ViewLicenseText { get; private set; }

		public bool IsBindedToTerminalNow
		{
			get { return this.model_IsBindedToTerminalNow; }

			set
			{
				this.model_IsBindedToTerminalNow = value;
				this.RaisePropertyChanged(nameof(this.IsBindedToTerminalNow));
			}
		}

		public bool CanChangeBound
		{
			get { return this.field_CanChangeBound; }

			private set
			{
				// Unchanged values raise no notification, so repeated validations do not flood the
				// view.
				if (value == this.field_CanChangeBound)
					return;

				this.field_CanChangeBound = value;
				this.RaisePropertyChanged(nameof(this.CanChangeBound));
			}
		}


		public System.Windows.Media.Brush CountColor
		{
			get { return this.field_CountColor; }

			private set
			{
				// The brushes are shared static instances, so reassigning the same colour matches
				// here and raises nothing.
				if (Equals(value, this.field_CountColor))
					return;

				this.field_CountColor = value;
				this.RaisePropertyChanged(nameof(this.CountColor));
			}
		}


		public int TerminalCount
		{
			get { return this.field_TerminalCount; }

			set
			{
				this.field_TerminalCount = value;
				// The fraction is rebuilt on every set, and both properties are announced so the
				// view refreshes both.
				this.TerminalMaxToUsedFraction = this.GetTerminalMaxToUsedFraction(this.TerminalMaxCount, value);
				this.RaisePropertyChanged(nameof(this.TerminalCount));
				this.RaisePropertyChanged(nameof(this.TerminalMaxToUsedFraction));
			}
		}

		private string GetTerminalMaxToUsedFraction(int a, int b)
		{
			// The order is used then maximum, separated by a backslash: 3 used of 5 gives "3\5".
			return string.Format("{0}\\{1}", b, a);
		}

		private static readonly System.Windows.Media.Brush LicenseIsUnAvailableBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
		private static readonly System.Windows.Media.Brush LicenseIsAvailableBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
	}
}
