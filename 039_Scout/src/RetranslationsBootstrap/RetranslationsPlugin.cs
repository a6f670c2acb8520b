using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Manager;
using Scout.Infrastructure.Client.Manager.Navigation;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Repositories;
using Scout.Platform.Metadata.SupportedServices;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.RetranslationsModule;
using Scout.Plugins.Core.Retranslations;

namespace RetranslationsBootstrap
{
	/// <summary>
	/// <see cref="RetranslationsModuleView"/> registrar
	/// </summary>
	internal sealed class RetranslationsPlugin : IPlugin
	{
		private NavigationPanelItem _moduleNavigationItem;
		private RetranslationsModuleView _moduleView;
		private RetranslationsModuleViewModel _moduleViewModel;

		/// <summary>
		/// Plugs this instance (is not in use).
		/// </summary>
		public void Plug()
		{
		}

		/// <summary>
		/// Unplugs this instance.
		/// </summary>
		public void UnPlug()
		{
			RepositoryController.Instance.UnRegisterRepository<IClientRetranslationsRepository>();
		}

		/// <summary>
		/// Starts this RetranslationsModulePlugin instance.
		/// </summary>
		public void Start()
		{
			try
			{
				// The module appears only for an administrator session; a missing session counts
				// as non-admin.
				if (ScoutServerConnection.Instance.CurrentSession?.IsAdmin() != true)
				{
					return;
				}

				var capabilitiesTask = CapabilityModel.Instance.GetCapabilitiesAsync(SupportedServicesMetadataView.Key);
				// Waiting with a zero timeout never blocks startup: if capabilities are not
				// already cached, the module stays hidden for this start.
				if (capabilitiesTask.Wait(TimeSpan.Zero))
				{
					// A null capability value is treated the same as false, so the module shows
					// only when the server explicitly reports support.
					bool? useRetranslationServerCap = new SupportedServicesMetadataView(capabilitiesTask.Result).UseRetranslationServer;
					if (useRetranslationServerCap != true)
					{
						return;
					}
				}
				else
				{
					// Task is not finished. Treatment is We have no information.
					return;
				}
			}
			catch (Exception)
			{
				// Error in calling Web service or error in repository implementation.
				return;
			}

			// The view and view model are kept across restarts only while Stop has not cleared
			// them; after Stop a fresh pair is built, which triggers a new refresh.
			if (_moduleView == null)
			{

				_moduleViewModel = new RetranslationsModuleViewModel();

				_moduleView = new RetranslationsModuleView { ViewModel = _moduleViewModel };
			}

			// A new navigation item is created on every start; Stop removes the previous one, so
			// Start must not run twice without Stop in between.
			_moduleNavigationItem = new NavigationPanelItem
			{
				Id = new Guid("7815D774-FA4F-4220-AE94-76A520672C02"),
				Order = 3,
				Name = Resources.RetranslationsModule_Retranslations,
				Description = Resources.RetranslationsModule_RetranslationsDescription,
				Icon = new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Resources/Images/trans.png", UriKind.Relative)),
				Command = new DelegateCommand(OnNavigationItemSelected)
			};

			ViewController.Instance?.AddNavigationItem(_moduleNavigationItem);

			// Set subviews connection state = true
			_moduleViewModel.IsConnected = true;

			// Subscribe to Share connection state changed event.
			ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;
			// Unsubscribing first keeps the handler attached once even when Start runs repeatedly.
			ScoutServerConnection.Instance.ConnectionStateChanged += OnConnectionStateChanged;
		}

		/// <summary>
		/// Stops the RetranslationsModulePlugin instance.
		/// </summary>
		public void Stop()
		{
			// The handler is detached before the view model is cleared so no late event updates a
			// discarded view model.
			ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;

			if (_moduleNavigationItem != null)
			{
				ViewController.Instance?.RemoveNavigationItem(_moduleNavigationItem);
				_moduleNavigationItem = null;
			}

			_moduleViewModel = null;

			if (_moduleView != null)
			{
				_moduleView.ViewModel = null;
				_moduleView = null;
			}
		}

		private void OnNavigationItemSelected()
		{
			// A local copy guards against Stop clearing the field between the null check and the
			// call.
			var navigationItem = _moduleNavigationItem;

			if (navigationItem == null)
			{
				return;
			}

			ViewController.Instance?.ShowMainView(_moduleView, navigationItem);
		}

		/// <summary>
		/// Raises when Share connection state is changed.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void OnConnectionStateChanged(object sender, ConnectionStateEventArgs e)
		{
			if (_moduleViewModel != null)
			{
				// Null event arguments are treated as disconnected.
				_moduleViewModel.IsConnected = e?.IsConnected ?? false;
			}
		}
	}
}
