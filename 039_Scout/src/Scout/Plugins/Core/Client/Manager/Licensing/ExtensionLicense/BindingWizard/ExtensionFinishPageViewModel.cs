/*
 * Drives the wizard's last page: arriving on it sends the units and employees chosen in the shared
 * ExtensionWizardContext to the license service as a new binding configuration. While the request
 * runs the page is busy, and afterwards Header and Comment report success or the service's error
 * message. On success the context takes the sent configuration as its new baseline, so the binding
 * page's added and removed counts start over from it.
 */
using System;
using System.Linq;

using Scout.CoreLicenses.Client;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Net;
using Scout.Infrastructure.Client.Wizards;

using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Licensing;
using Scout.Licensing.Infrastructure;

using AsyncHelpers;


namespace Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard
{
	public class ExtensionFinishPageViewModel : WizardPageViewModelBase
	{
		private readonly ExtensionWizardContext context;
		private string header;
		private string busyTitle;
		private string comment;

		public string Header
		{
			get
			{
				return header;
			}
			set
			{
				if (header == value)
					return;

				header = value;
				RaisePropertyChanged("Header");
			}
		}

		public string BusyTitle
		{
			get
			{
				return busyTitle;
			}
			set
			{
				// Unlike Header and Comment, this raises PropertyChanged even when the value is
				// unchanged.
				busyTitle = value;
				RaisePropertyChanged("BusyTitle");
			}
		}

		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				if (comment == value)
					return;

				comment = value;
				RaisePropertyChanged("Comment");
			}
		}

		public ExtensionFinishPageViewModel(ExtensionWizardContext context)
		{
			header = Resources.WizardBasic_sendrequest;
			comment = "";

			this.context = context;
		}

		/// <summary>
		/// Because the method is async void, OnNavigated returns at the first await, before the
		/// request has finished.
		/// </summary>
		private async void SendBindingRequest()
		{
			BusyTitle = Resources.UsersView_BusyIndicatorLoading;
			IsBusy = true;

			var addedUnits = context.AddedUnits;
			var addedEmployees = context.AddedEmployees;
			var configuration = new ExtensionsLicenseBindingConfiguration
			{
				Units = new ReadOnlySet<int>(addedUnits),
				Employees = new ReadOnlySet<int>(addedEmployees)
			};
			var request = new ConfigurationUpdatingRequest
			{
				BindingId = context.BindingId,
				LicenseType = context.LicenseType,
				NewConfiguration = configuration
			};
			var response = await LicenseService.GetInstance().UpdateLicenseBindingConfiguration(request);

			if (response != null && response.Success)
			{
				Header = Resources.WizardBasic_sendrequestsuccess;
				Comment = string.Empty;
				context.BindingConfiguration = configuration;
				// Resetting InitiallyAddedUnits to the units just sent makes the binding page
				// report zero added and zero removed units until the selection changes again.
				context.InitiallyAddedUnits = configuration.Units.ToArray();
			}
			else
			{
				Header = Resources.WizardBasic_sendrequesterror;
				// With a null response Comment keeps its previous value, and only Header shows the
				// error.
				if (response != null)
					Comment = response.ErrorMessage;

				LogManager.ExceptionLog.Error(
					String.Format(@"Unable to change error binding for module {0}.", request.BindingId) +
					String.Format(@"Added units count: {0}.", addedUnits?.Length) +
					String.Format(@"Response: {0}.", response?.ErrorMessage));
			}

			IsBusy = false;
		}

		public override bool ApplyPageChanges()
		{
			// No request is sent here; sending already happened when the page was navigated to.
			return IsValid;
		}

		public override void Cancel()
		{
		}

		public override void OnNavigated()
		{
			SendBindingRequest();
		}
	}
}
