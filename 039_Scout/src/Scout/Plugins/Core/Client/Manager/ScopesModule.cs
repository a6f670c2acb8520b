/*
 * Registers the manager client's license configuration editors and serializers, scope tabs and
 * custom-data view providers in Plug, and removes them in UnPlug. Start adds navigation items
 * based on the current account. Administrators get an administrators item and a worker that
 * refreshes status-bar counts, administrators or extended-mode accounts get a licenses item, and
 * every account gets a scopes item. Each item's command builds its view and view model when first
 * used and shows it. A connection-state handler, subscribed in the constructor, pushes the
 * connection flag into whichever view models exist. Plug should run before the scopes command,
 * because the main view model receives the tab repository that Plug builds.
 */
using System;
using System.Globalization;
using System.Windows.Media.Imaging;
using Client.Manager.ScopeTabProviders;
using EmployeeScopeTabs;
using ExtensionLicensesScopeTabs;
using ExtensionsInfoProviders;
using GeofenceTabs;
using LicenseScopes;
using Scout.CoreLicenses.Client.Configuration.BasicConfiruration;
using Scout.CoreLicenses.Client.Configuration.ExtensionConfiruration;
using Scout.CoreLicenses.Client.Configuration.TerminalsConfiguration;
using Scout.CoreLicenses.Infrastructure;
using Scout.CoreLicenses.Infrastructure.BasicLicense.Serialization;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization;
using Scout.CoreLicenses.Infrastructure.TerminalsLicense.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Manager;
using Scout.Infrastructure.Client.Manager.Navigation;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Workers;
using Scout.Licensing.Client.LicenseConfiguration;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Manager.Administrators;
using Scout.Plugins.Core.Client.Manager.CustomizableMasks;
using Scout.Plugins.Core.Client.Manager.Gateways.Model;
using Scout.Plugins.Core.Client.Manager.Licensing;
using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Reports;
using Scout.Plugins.Core.Client.Manager.ScopeTabs;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.CustomizableMasks;
using Scout.Plugins.Core.CustomizableMasks.Serialization;
using Scout.Plugins.Core.DomainObjectCustomData.Serialization;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.Units;
using TerminalScopeTabs;
using TerminalsWizards;

namespace Scout.Plugins.Core.Client.Manager
{
	public class ScopesModule : IPlugin
	{
		/// <summary>
		/// Created in Start for every account and set back to null by Stop; it is passed to
		/// ShowMainView together with the scopes view.
		/// </summary>
		private NavigationPanelItem m_ScopesItem;

		/// <summary>
		/// Only created when the account is an administrator, so it stays null otherwise and Stop
		/// checks it before removing it.
		/// </summary>
		private NavigationPanelItem m_AdministratorsItem;

		/// <summary>
		/// Created in Start when the account is an administrator or has extended mode enabled.
		/// </summary>
		private NavigationPanelItem m_LicensesItem;

		/// <summary>
		/// Built on the first scopes command and reused by later ones until Stop clears it, so the
		/// view is not rebuilt on each visit.
		/// </summary>
		private MainView m_ScopesView;

		private MainViewModel m_ScopesViewModel;

		/// <summary>
		/// Built on the first administrators command and reused; Stop does not clear this view or
		/// its model, so a later Start reuses them.
		/// </summary>
		private AdministratorsView m_AdministratorsView;

		private AdministratorsViewModel m_AdministratorsViewModel;

		/// <summary>
		/// Replaced with a new instance on every licenses command.
		/// </summary>
		private TerminalLicensesView m_LicensesView;

		private LicenseScopesViewModel m_LicensesViewModel;

		/// <summary>
		/// Created in Plug only when still null, so calling Plug again keeps the same editor
		/// instances.
		/// </summary>
		private BasicConfigurationEditor m_LicenseConfigurationEditorV1;

		private ExtensionsConfigurationEditor m_LicenseConfigurationEditorV2;

		private TerminalsConfigurationEditor m_LicenseConfigurationEditorV3;

		private ExtensionLicenseBindingConfigurationEditor m_LicenseBindingConfigurationEditorV2;

		private TerminalsBindingEditor m_TerminalsBindingEditor;

		/// <summary>
		/// Interval for the status-bar counting worker, set to 30 seconds in the constructor.
		/// </summary>
		private readonly TimeSpan m_RefreshCountingsPeriod;

		/// <summary>
		/// Only started for administrators in Start; Stop passes it to CloseWorker and then sets it
		/// to null.
		/// </summary>
		private ScoutWorker m_RefreshCountingsWorker;

		/// <summary>
		/// Built and filled in Plug, then set to null by UnPlug. A scopes command run before Plug
		/// hands MainViewModel a null repository.
		/// </summary>
		private ScopeTabRepository m_ScopeTabRepository;

		/// <summary>
		/// One context instance shared by the main view model and by the units, terminal and users
		/// tab providers.
		/// </summary>
		private readonly CoreScopeContext m_ScopeContext;

		/// <summary>
		/// The handler is subscribed here, before Plug or Start, so connection changes can arrive
		/// while no view model exists yet; the handler checks for null for that reason.
		/// </summary>
		public ScopesModule()
		{
			this.m_RefreshCountingsPeriod = TimeSpan.FromSeconds(30.0);
			Scout.Infrastructure.Client.ScoutServerConnection.Instance.ConnectionStateChanged += this.Instance_ConnectionStateChanged;
			this.m_ScopeContext = new CoreScopeContext();
		}

		/// <summary>
		/// All work is queued to the UI thread. On first use the view is shown straight away, while
		/// the unit types load asynchronously and the model's Init, connection flag and Refresh
		/// follow later on the UI thread.
		/// </summary>
		private void DoScopesCommand()
		{
			ThreadExtensions.BeginInvokeInUiThread(delegate
			{
				if (this.m_ScopesView == null)
				{
					this.m_ScopesViewModel = new MainViewModel(this.m_ScopeContext, this.m_ScopeTabRepository);
					this.m_ScopesView = new MainView
					{
						Model = this.m_ScopesViewModel
					};
					UnitsModel.Instance.RequestUnitTypes(delegate(UnitTypeDtoCollection unitTypes)
					{
						// The unit-type callback may run off the UI thread, so the model update is
						// queued back onto it.
						ThreadExtensions.BeginInvokeInUiThread(delegate
						{
							MainViewModel mainViewModel = this.m_ScopesViewModel;
							UnitTypeDtoCollection obj = unitTypes;
							// If the callback receives null, or a collection whose UnitTypes is
							// null, Init gets an empty array instead of null.
							mainViewModel.Init((obj != null && obj.UnitTypes != null) ? unitTypes.UnitTypes : new UnitTypeDto[0]);
							// Copied here because connection events raised before the model
							// existed were skipped by the handler.
							this.m_ScopesViewModel.IsConnected = Scout.Infrastructure.Client.ScoutServerConnection.Instance.IsConnected;
							this.m_ScopesViewModel.Refresh();
						});
					});
				}
				ViewController.Instance.ShowMainView(this.m_ScopesView, this.m_ScopesItem);
			});
		}

		/// <summary>
		/// Only updates view models that have been created; each update runs on the UI thread.
		/// </summary>
		private void Instance_ConnectionStateChanged(object sender, EventArgs e)
		{
			ThreadExtensions.BeginInvokeInUiThread(delegate
			{
				if (this.m_ScopesViewModel != null)
				{
					this.m_ScopesViewModel.IsConnected = Scout.Infrastructure.Client.ScoutServerConnection.Instance.IsConnected;
				}
				if (this.m_AdministratorsViewModel != null)
				{
					this.m_AdministratorsViewModel.IsConnected = Scout.Infrastructure.Client.ScoutServerConnection.Instance.IsConnected;
				}
			});
		}

		/// <summary>
		/// Runs on the calling thread, unlike the scopes command. The connection flag is refreshed
		/// after the view is shown on every call, not only when the view is first built.
		/// </summary>
		private void DoAdministratorsNavigationCommand()
		{
			if (this.m_AdministratorsView == null)
			{
				this.m_AdministratorsViewModel = new AdministratorsViewModel();
				this.m_AdministratorsView = new AdministratorsView
				{
					Model = this.m_AdministratorsViewModel
				};
			}
			ViewController.Instance.ShowMainView(this.m_AdministratorsView, this.m_AdministratorsItem);
			this.m_AdministratorsViewModel.IsConnected = Scout.Infrastructure.Client.ScoutServerConnection.Instance.IsConnected;
		}

		/// <summary>
		/// A fresh view model on every visit means the license data is reloaded each time;
		/// ReloadAfterScopes runs after the view has been shown.
		/// </summary>
		private void DoLicensesNavigationCommand()
		{
			this.m_LicensesViewModel = new LicenseScopesViewModel();
			this.m_LicensesView = new TerminalLicensesView
			{
				Model = this.m_LicensesViewModel
			};
			ViewController.Instance.ShowMainView(this.m_LicensesView, this.m_LicensesItem);
			this.m_LicensesViewModel.ReloadAfterScopes();
		}

		/// <summary>
		/// Registers configuration editors for the three core license types and a serializer for
		/// each type. It then fills a scope tab repository with eight tab providers and publishes
		/// it as IScopeTabRepository. Last, it adds field-validation view providers for companies
		/// and departments and their custom-data serializer.
		/// </summary>
		public void Plug()
		{
			if (this.m_LicenseConfigurationEditorV1 == null)
			{
				this.m_LicenseConfigurationEditorV1 = new BasicConfigurationEditor();
			}
			if (this.m_LicenseConfigurationEditorV2 == null)
			{
				this.m_LicenseConfigurationEditorV2 = new ExtensionsConfigurationEditor(new ExtensionsInfoProvider());
			}
			if (this.m_LicenseConfigurationEditorV3 == null)
			{
				this.m_LicenseConfigurationEditorV3 = new TerminalsConfigurationEditor(new ExtensionsInfoProvider());
			}
			if (this.m_LicenseBindingConfigurationEditorV2 == null)
			{
				this.m_LicenseBindingConfigurationEditorV2 = new ExtensionLicenseBindingConfigurationEditor();
			}
			if (this.m_TerminalsBindingEditor == null)
			{
				this.m_TerminalsBindingEditor = new TerminalsBindingEditor();
			}
			LicenseConfigurationViewController.Instance.RegisterConfigurationEditor(CoreLicenseTypeId.BasicLicense, this.m_LicenseConfigurationEditorV1);
			LicenseConfigurationViewController.Instance.RegisterConfigurationEditor(CoreLicenseTypeId.ExtensionsLicense, this.m_LicenseConfigurationEditorV2);
			LicenseConfigurationViewController.Instance.RegisterConfigurationEditor(CoreLicenseTypeId.TerminalsLicense, this.m_LicenseConfigurationEditorV3);
			// Each serializer instance is registered twice under its license type, once as the
			// configuration serializer and once as the binding configuration serializer.
			BasicLicenseSerializer basicLicenseSerializer = new BasicLicenseSerializer();
			ExtensionsLicenseSerializer extensionsLicenseSerializer = new ExtensionsLicenseSerializer();
			TerminalsLicenseSerializer terminalsLicenseSerializer = new TerminalsLicenseSerializer();
			LicensingSerializationController.Instance.RegisterConfigurationSerializer(CoreLicenseTypeId.BasicLicense, basicLicenseSerializer);
			LicensingSerializationController.Instance.RegisterBindingConfigurationSerializer(CoreLicenseTypeId.BasicLicense, basicLicenseSerializer);
			LicensingSerializationController.Instance.RegisterConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense, extensionsLicenseSerializer);
			LicensingSerializationController.Instance.RegisterBindingConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense, extensionsLicenseSerializer);
			LicensingSerializationController.Instance.RegisterConfigurationSerializer(CoreLicenseTypeId.TerminalsLicense, terminalsLicenseSerializer);
			LicensingSerializationController.Instance.RegisterBindingConfigurationSerializer(CoreLicenseTypeId.TerminalsLicense, terminalsLicenseSerializer);
			// The repository is filled before it is registered and stored, so consumers never see
			// it with only some tabs.
			ScopeTabRepository scopeTabRepository = new ScopeTabRepository();
			scopeTabRepository.RegisterTab(new ScopeTabInfo(Identifiers.EntityIds.Units, new UnitTabProvider(this.m_ScopeContext)));
			scopeTabRepository.RegisterTab(new ScopeTabInfo(Identifiers.EntityIds.SecondEntityId, new TerminalScopeTabProvider(this.m_ScopeContext)));
			scopeTabRepository.RegisterTab(new ScopeTabInfo(Identifiers.EntityIds.SeventhEntityId, new StatisticsTabProviders.StatisticScopeTabProvider()));
			scopeTabRepository.RegisterTab(new ScopeTabInfo(Identifiers.EntityIds.ThirdEntityId, new GeofenceTabProvider()));
			scopeTabRepository.RegisterTab(new ScopeTabInfo(Identifiers.EntityIds.Users, new UsersTabProvider(this.m_ScopeContext)));
			scopeTabRepository.RegisterTab(new ScopeTabInfo(Identifiers.EntityIds.Drivers, new EmployeeScopeTabProvider()));
			scopeTabRepository.RegisterTab(new ScopeTabInfo(Identifiers.EntityIds.SixthEntityId, new ExtensionLicensesScopeTabProvider()));
			scopeTabRepository.RegisterTab(new ScopeTabInfo(Identifiers.EntityIds.EighthEntityId, new ReportsTabProvider()));
			RepositoryController.Instance.RegisterRepository<IScopeTabRepository>(scopeTabRepository);
			this.m_ScopeTabRepository = scopeTabRepository;
			// Company and department get separate FieldValidationViewProvider instances; the
			// matching serializer is registered once, under the field-validation custom type id.
			CustomDataViewController.Instance.RegisterViewProvider(CoreDomainObject.Company, new FieldValidationViewProvider());
			CustomDataViewController.Instance.RegisterViewProvider(CoreDomainObject.Department, new FieldValidationViewProvider());
			CustomDataSerializationController.Instance.RegisterCustomDataSerializer(FieldValidationIds.FieldValidationCustomTypeId, new FieldValidationSerializer());
		}

		/// <summary>
		/// Removes the license editors and serializers per license type. Tabs are removed only if
		/// Plug built a repository. The repository is then unregistered and cleared, and Stop takes
		/// down the navigation items, views and counting worker.
		/// </summary>
		public void UnPlug()
		{
			LicenseConfigurationViewController.Instance.UnregisterConfigurationEditor(CoreLicenseTypeId.BasicLicense);
			LicenseConfigurationViewController.Instance.UnregisterConfigurationEditor(CoreLicenseTypeId.ExtensionsLicense);
			LicenseConfigurationViewController.Instance.UnregisterConfigurationEditor(CoreLicenseTypeId.TerminalsLicense);
			LicenseConfigurationViewController.Instance.UnregisterBindingConfigurationEditor(CoreLicenseTypeId.BasicLicense);
			LicenseConfigurationViewController.Instance.UnregisterBindingConfigurationEditor(CoreLicenseTypeId.ExtensionsLicense);
			LicenseConfigurationViewController.Instance.UnregisterBindingConfigurationEditor(CoreLicenseTypeId.TerminalsLicense);
			LicensingSerializationController.Instance.UnregisterConfigurationSerializer(CoreLicenseTypeId.BasicLicense);
			LicensingSerializationController.Instance.UnregisterBindingConfigurationSerializer(CoreLicenseTypeId.BasicLicense);
			LicensingSerializationController.Instance.UnregisterConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense);
			LicensingSerializationController.Instance.UnregisterBindingConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense);
			LicensingSerializationController.Instance.UnregisterConfigurationSerializer(CoreLicenseTypeId.TerminalsLicense);
			LicensingSerializationController.Instance.UnregisterBindingConfigurationSerializer(CoreLicenseTypeId.TerminalsLicense);
			ScopeTabRepository scopeTabRepository = this.m_ScopeTabRepository;
			if (scopeTabRepository != null)
			{
				scopeTabRepository.UnregisterTab(Identifiers.EntityIds.Units);
				scopeTabRepository.UnregisterTab(Identifiers.EntityIds.SecondEntityId);
				scopeTabRepository.UnregisterTab(Identifiers.EntityIds.ThirdEntityId);
				scopeTabRepository.UnregisterTab(Identifiers.EntityIds.Users);
				scopeTabRepository.UnregisterTab(Identifiers.EntityIds.Drivers);
				scopeTabRepository.UnregisterTab(Identifiers.EntityIds.SixthEntityId);
				scopeTabRepository.UnregisterTab(Identifiers.EntityIds.SeventhEntityId);
			}
			RepositoryController.Instance.UnRegisterRepository<IScopeTabRepository>();
			this.m_ScopeTabRepository = null;
			this.Stop();
		}

		/// <summary>
		/// With no account info, both flags become false, so only the scopes item is added. Order
		/// sets licenses at 0, administrators at 1 and scopes at 2, and all three items use the
		/// same ParentGuid.
		/// </summary>
		public void Start()
		{
			ClientAccountInfo currentAccountInfo = ScopesModel.Instance.CurrentAccountInfo;
			bool isAdmin = currentAccountInfo?.IsAdmin ?? false;
			bool isExtendedMode = currentAccountInfo?.IsExtendedFunctionalityModeEnabled ?? false;
			if (isAdmin)
			{
				this.m_AdministratorsItem = new NavigationPanelItem
				{
					Id = Guid.Parse("{5ff2275a-cc31-4855-9600-7c748a693b83}"),
					ParentGuid = Guid.Parse("{6e18fcb8-401e-40b5-9063-5dd412afe45d}"),
					Order = 1,
					Name = Resources.AdministartorsNavigationItemName,
					Description = Resources.AdministratorsNavigationItemDescription,
					Icon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Images/UsersGroup.png", UriKind.Absolute)),
					Command = new DelegateCommand(DoAdministratorsNavigationCommand)
				};
				ViewController.Instance.AddNavigationItem(this.m_AdministratorsItem);
				// Called once directly, so the status bar gets counts without waiting on the
				// worker's 30-second period.
				UpdateCountingStatus();
				this.m_RefreshCountingsWorker = WorkerController.Instance.StartWorker(this.m_RefreshCountingsPeriod, UpdateCountingStatus);
			}
			if (isAdmin || isExtendedMode)
			{
				this.m_LicensesItem = new NavigationPanelItem
				{
					Id = Guid.Parse("{11dd2bab-5c76-4347-9843-c79eaa12e6db}"),
					ParentGuid = Guid.Parse("{6e18fcb8-401e-40b5-9063-5dd412afe45d}"),
					Order = 0,
					Name = Resources.LicensesNavigationItemName,
					Description = Resources.LicensesNavigationItemDescription,
					Icon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Images/License.png", UriKind.Absolute)),
					Command = new DelegateCommand(DoLicensesNavigationCommand)
				};
				ViewController.Instance.AddNavigationItem(this.m_LicensesItem);
			}
			// Added whatever the account's rights are.
			this.m_ScopesItem = new NavigationPanelItem
			{
				Id = Guid.Parse("{a4d80b54-7698-43c9-a5e6-f46fc549eef8}"),
				ParentGuid = Guid.Parse("{6e18fcb8-401e-40b5-9063-5dd412afe45d}"),
				Order = 2,
				Name = Resources.ScopesModule_ScopesNavigationItemName,
				Description = Resources.ScopesModule_ScopesNavigationItemDescription,
				Icon = new BitmapImage(new Uri("pack://application:,,,/Scout.Plugins.Core.Client;component/Images/BlueBricks.ico", UriKind.Absolute)),
				Command = new DelegateCommand(DoScopesCommand)
			};
			ViewController.Instance.AddNavigationItem(this.m_ScopesItem);
		}

		/// <summary>
		/// Items are removed and set to null, so a second Stop call skips them. The scopes view has
		/// its Model detached before both references are dropped, so the next scopes command builds
		/// a new pair. The status bar is reset with null after the worker is closed.
		/// </summary>
		public void Stop()
		{
			if (this.m_ScopesItem != null)
			{
				ViewController.Instance.RemoveNavigationItem(this.m_ScopesItem);
				this.m_ScopesItem = null;
			}
			if (this.m_AdministratorsItem != null)
			{
				ViewController.Instance.RemoveNavigationItem(this.m_AdministratorsItem);
				this.m_AdministratorsItem = null;
			}
			if (this.m_LicensesItem != null)
			{
				ViewController.Instance.RemoveNavigationItem(this.m_LicensesItem);
				this.m_LicensesItem = null;
			}
			this.m_ScopesViewModel = null;
			if (this.m_ScopesView != null)
			{
				this.m_ScopesView.Model = null;
				this.m_ScopesView = null;
			}
			WorkerController.Instance.CloseWorker(this.m_RefreshCountingsWorker);
			ViewController.Instance.SetStatus(null);
			this.m_RefreshCountingsWorker = null;
		}

		/// <summary>
		/// Fetches the user count and then the gateway count, one after the other. A failure in
		/// either request is caught and becomes null, which shows as "-" for that part. Because
		/// this is async void, catching here keeps the exceptions from escaping a method that no
		/// caller awaits. The status array is ordered users first, then terminals.
		/// </summary>
		private async void UpdateCountingStatus()
		{
			UsersCountingInfo usersCountingInfo;
			try
			{
				usersCountingInfo = await ScopesModel.Instance.GetUsersCountingInfo();
			}
			catch (Exception)
			{
				usersCountingInfo = null;
			}

			GatewaysCountingInfoDto result;
			try
			{
				result = await TerminalGatewaysModel.Instance.GetGatewaysCounting();
			}
			catch (Exception)
			{
				result = null;
			}
			string terminalsString = GetTerminalsCountingString(result);
			string usersString = GetUsersCountingString(usersCountingInfo);

			ViewController.Instance.SetStatus(new string[2] { usersString, terminalsString });
		}

		/// <summary>
		/// The result is the online prefix, then the online count, then the "from" text, then the
		/// total. For example, 3 online of 10 gives prefix + "3" + separator + "10", and no result
		/// gives "-" for both counts. Counts are formatted with the invariant culture.
		/// </summary>
		private string GetUsersCountingString(UsersCountingInfo usersCountingInfo)
		{
			string onlineCount;
			string totalCount;
			if (usersCountingInfo == null || !usersCountingInfo.HasResult)
			{
				onlineCount = (totalCount = "-");
			}
			else
			{
				onlineCount = usersCountingInfo.OnlineUsersCount.ToString(CultureInfo.InvariantCulture);
				totalCount = usersCountingInfo.TotalUsersCount.ToString(CultureInfo.InvariantCulture);
			}
			return Resources.StatusBar_UsersCountingStatusString_DispatchersOnline + onlineCount + Resources.StatusBar_UsersCountingStatusString_from + totalCount;
		}

		/// <summary>
		/// Builds the terminal text the same way as the user text, from TerminalsOnlineCount and
		/// TotalTerminalsCount, with "-" for both when there is no result or HasResult is false.
		/// </summary>
		private string GetTerminalsCountingString(GatewaysCountingInfoDto gatewaysCountingInfo)
		{
			string onlineCount;
			string totalCount;
			if (gatewaysCountingInfo == null || !gatewaysCountingInfo.HasResult)
			{
				onlineCount = (totalCount = "-");
			}
			else
			{
				onlineCount = gatewaysCountingInfo.TerminalsOnlineCount.ToString(CultureInfo.InvariantCulture);
				totalCount = gatewaysCountingInfo.TotalTerminalsCount.ToString(CultureInfo.InvariantCulture);
			}
			return Resources.StatusBar_TrminalsCountingString_Terminals_Online + onlineCount + Resources.StatusBar_TrminalsCountingString__from + totalCount;
		}

		/// <summary>
		/// Reports the manager package id as this plugin's identity.
		/// </summary>
		public ScoutId GetId()
		{
			return CoreScoutId.ManagerPackageId;
		}
	}
}
