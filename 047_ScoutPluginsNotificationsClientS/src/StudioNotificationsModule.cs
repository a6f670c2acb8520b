using System;
using System.Collections.Generic;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Explorer.Taskbar;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Notifications.Api.v0.Addressees;
using Scout.Plugins.Core.Notifications.Api.v0.Channels;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications;
using Scout.Plugins.Core.Notifications.Core;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Channels.Email;
using Scout.Plugins.Notifications.Client.Studio.Core.Channels.Kafka;
using Scout.Plugins.Notifications.Client.Studio.Core.Channels.Msmq;
using Scout.Plugins.Notifications.Client.Studio.Core.Channels.Sms;
using Scout.Plugins.Notifications.Client.Studio.Core.Channels.Studio;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Accidents;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Alarms;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Breaks;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.DistancePassed;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.FuelingDefueling;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Geofences;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Inspections;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.InspectionsMh;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.LogicRule;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Parkings;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Power;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Satellites;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Speed;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.UniSensor;
using Scout.Plugins.Notifications.Client.Studio.Module;
using Scout.Plugins.Notifications.Client.Studio.Module.Browser;
using Scout.Plugins.Notifications.Client.Studio.Module.Journal;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Studio.Settings;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio
{
	/// <summary>
	/// The notifications plugin of the studio, delivered as a server package after login: it wires
	/// the notification repositories to the current connection, registers the trigger and message
	/// editors and the settings page, and on Start polls for studio notifications and adds the
	/// launcher buttons of the browser and of the notification rules.
	/// </summary>
	public sealed class StudioNotificationsModule : IPlugin
	{
		private static readonly TimeSpan NotificationCheckPeriod = TimeSpan.FromSeconds(30);
		private static readonly Uri IconUri = new Uri("/Scout.Plugins.Notifications.Client.Studio;component/Images/Notice.png", UriKind.Relative);

		private readonly Dictionary<Guid, INotificationTriggerEditor> _triggerEditors = new Dictionary<Guid, INotificationTriggerEditor>
			{
				{ CoreNotificationTriggerTypes.GeofenceEnters, new CoreNotificationGeofenceEntersTriggerEditor() },
				{ CoreNotificationTriggerTypes.GeofenceExits, new CoreNotificationGeofenceExitsTriggerEditor() },
				{ CoreNotificationTriggerTypes.SpeedAllowed, new CoreNotificationSpeedAllowedTriggerEditor() },
				{ CoreNotificationTriggerTypes.SpeedCritical, new CoreNotificationSpeedCriticalTriggerEditor() },
				{ CoreNotificationTriggerTypes.Satellites, new CoreNotificationSatellitesTriggerEditor() },
				{ CoreNotificationTriggerTypes.Parkings, new CoreNotificationParkingsTriggerEditor() },
				{ CoreNotificationTriggerTypes.Alarms, new CoreNotificationAlarmsTriggerEditor() },
				{ CoreNotificationTriggerTypes.Accidents, new CoreNotificationAccidentsTriggerEditor() },
				{ CoreNotificationTriggerTypes.Breaks, new CoreNotificationBreaksTriggerEditor() },
				{ CoreNotificationTriggerTypes.Power, new CoreNotificationPowerTriggerEditor() },
				{ CoreNotificationTriggerTypes.UniversalSensor, new CoreNotificationUniSensorTriggerEditor() },
				{ CoreNotificationTriggerTypes.FuelingDefueling, new CoreNotificationFuelingDefuelingTriggerEditor() },
				{ CoreNotificationTriggerTypes.Inspections, new CoreNotificationInspectionsTriggerEditor() },
				{ CoreNotificationTriggerTypes.InspectionsMh, new CoreNotificationInspectionsMhTriggerEditor() },
				{ CoreNotificationTriggerTypes.DistancePassed, new CoreNotificationDistancePassedTriggerEditor() },
				{ CoreNotificationTriggerTypes.LogicRule, new CoreNotificationLogicRuleTriggerEditor() },
			};

		// Both SMS gateways share the SMS content editor.
		private readonly Dictionary<Guid, INotificationMessageEditor> _messageEditors = new Dictionary<Guid, INotificationMessageEditor>
			{
				{ CoreNotificationChannelTypes.Email, new CoreNotificationEmailMessageContentEditor() },
				{ CoreNotificationChannelTypes.Studio, new CoreNotificationStudioMessageContentEditor() },
				{ CoreNotificationChannelTypes.Msmq, new CoreNotificationMsmqMessageContentEditor() },
				{ CoreNotificationChannelTypes.BeelineSms, new CoreNotificationSmsMessageContentEditor() },
				{ CoreNotificationChannelTypes.MtsSms, new CoreNotificationSmsMessageContentEditor() },
				{ CoreNotificationChannelTypes.Kafka, new CoreNotificationKafkaMessageContentEditor() },
			};

		private readonly StudioNotificationSettingInfo _settingInfo = new StudioNotificationSettingInfo();

		private NotificationTrackProvider _trackProvider;
		private StudioNotificationsController _notificationsController;
		private NotificationBrowserViewModel _browser;
		private NotificationJournalViewModel _journal;
		private NotificationModuleViewModel _module;
		private NotificationModuleView _moduleView;
		private NotificationsLauncherButton _browserButton;
		private NotificationsLauncherButton _moduleButton;

		public void Plug()
		{
			// Descriptors, tags and serializers of the core trigger and channel types, which the
			// editors and the server calls rely on.
			CoreNotificationTriggerTypes.Register();
			CoreNotificationChannelTypes.Register();

			foreach (var editor in _triggerEditors)
			{
				NotificationTriggerEditController.Instance.RegisterEditor(editor.Key, editor.Value);
			}
			foreach (var editor in _messageEditors)
			{
				NotificationMessageEditController.Instance.RegisterEditor(editor.Key, editor.Value);
			}

			SettingsController.Instance.RegisterSettingsInfo(_settingInfo);
		}

		public void UnPlug()
		{
			SettingsController.Instance.UnregisterSettingsInfo(_settingInfo.SettingId);

			foreach (var triggerType in _triggerEditors.Keys)
			{
				NotificationTriggerEditController.Instance.UnregisterEditor(triggerType);
			}
			foreach (var channelType in _messageEditors.Keys)
			{
				NotificationMessageEditController.Instance.UnregisterEditor(channelType);
			}
			CoreNotificationChannelTypes.Unregister();
			CoreNotificationTriggerTypes.Unregister();

			RepositoryController.Instance.UnRegisterRepository<IStudioNotificationJournalRepository>();
			RepositoryController.Instance.UnRegisterRepository<IStudioNotificationRepository>();
			RepositoryController.Instance.UnRegisterRepository<INotificationAddresseeGroupRepository>();
			RepositoryController.Instance.UnRegisterRepository<INotificationChannelRepository>();
			RepositoryController.Instance.UnRegisterRepository<INotificationManagementRepository>();
		}

		public void Start()
		{
			// A downloaded package is plugged once but started after every login, and a new login
			// opens a new connection (perhaps to another host), so the repositories take it here.
			var connection = ScoutServerConnection.Instance.GetCurrentConnection();
			var studioRepository = new HttpStudioNotificationRepository(connection);
			RepositoryController.Instance.RegisterRepository<INotificationManagementRepository>(new HttpNotificationManagementRepository(connection));
			RepositoryController.Instance.RegisterRepository<INotificationChannelRepository>(new HttpNotificationChannelRepository(connection));
			RepositoryController.Instance.RegisterRepository<INotificationAddresseeGroupRepository>(new HttpNotificationAddresseeGroupRepository(connection));
			RepositoryController.Instance.RegisterRepository<IStudioNotificationRepository>(studioRepository);
			RepositoryController.Instance.RegisterRepository<IStudioNotificationJournalRepository>(studioRepository);

			_trackProvider = new NotificationTrackProvider();
			_trackProvider.Start();

			_journal = new NotificationJournalViewModel(_trackProvider);
			_browser = new NotificationBrowserViewModel(_trackProvider, TaskBarController.Instance.SetTaskBarNumber, ShowJournal);
			_module = new NotificationModuleViewModel();
			// One host view for the module's life: it follows the module's View (list or editor),
			// which can stand in one parent only.
			_moduleView = new NotificationModuleView { ViewModel = _module };

			_browserButton = CreateLauncherButton(1, Resources.LauncherButton_Title, ShowBrowser, CloseBrowser);
			_moduleButton = CreateLauncherButton(2, Resources.LauncherSettingsButton_Title, ShowModule, CloseModule);
			// Closing a dock by its own cross leaves the launcher toggle in step.
			_browser.Closed += (s, e) => CloseBrowser();
			_module.Closed += (s, e) => CloseModule();
			_journal.Closed += (s, e) => _journal.IsVisible = false;

			// The browser waits on the UI thread for these settings, and a load from the server hands
			// them back there, so polling starts once they are loaded; a Stop or a new login before
			// then leaves this controller unstarted.
			var controller = new StudioNotificationsController(
				NotificationCheckPeriod,
				RepositoryController.Instance.GetRepository<IStudioNotificationRepository>(),
				OnNewNotifications);
			_notificationsController = controller;
			SettingsController.Instance.GetSettings<StudioNotificationSettings>(settings =>
			{
				if (_notificationsController == controller)
				{
					controller.Start();
				}
			});
		}

		public void Stop()
		{
			_notificationsController?.Stop();
			_notificationsController = null;

			foreach (var button in new[] { _browserButton, _moduleButton })
			{
				if (button != null)
				{
					ViewController.Instance.UnRegisterLauncherItem(button);
				}
			}
			_browserButton = null;
			_moduleButton = null;

			CloseBrowser();
			CloseModule();
			if (_journal != null && _journal.IsVisible)
			{
				ViewController.Instance.Undock(_journal);
			}
			_browser = null;
			_journal = null;
			_module = null;
			_moduleView = null;

			_trackProvider?.Stop();
			_trackProvider = null;
			TaskBarController.Instance.SetTaskBarNumber(0);
		}

		private static NotificationsLauncherButton CreateLauncherButton(int order, string toolTip, Action open, Action close)
		{
			var button = new NotificationsLauncherButton(IconUri, order, toolTip);
			button.Checked += (s, e) => open();
			button.Unchecked += (s, e) => close();
			ViewController.Instance.RegisterLauncherItem(button);
			return button;
		}

		/// <summary>
		/// The controller calls back on its worker; the browser moves each item to the UI thread
		/// itself. An empty or missing batch adds nothing.
		/// </summary>
		private void OnNewNotifications(IReadOnlyCollection<StudioNotificationItem> notifications)
		{
			var browser = _browser;
			if (browser == null || notifications == null)
			{
				return;
			}
			foreach (var notification in notifications)
			{
				browser.AddNotificationThreadSafe(notification);
			}
		}

		private void ShowBrowser()
		{
			if (!_browser.IsVisible)
			{
				ViewController.Instance.Dock(_browser, new NotificationBrowserView { DataContext = _browser }, DockingPlace.Right);
				_browser.IsVisible = true;
			}
			ViewController.Instance.Activate(_browser);
		}

		private void CloseBrowser()
		{
			if (_browser != null && _browser.IsVisible)
			{
				ViewController.Instance.Undock(_browser);
				_browser.IsVisible = false;
			}
			if (_browserButton != null)
			{
				_browserButton.IsChecked = false;
			}
		}

		/// <summary>
		/// Opened from the browser; the journal has no launcher button of its own.
		/// </summary>
		private void ShowJournal()
		{
			if (!_journal.IsVisible)
			{
				ViewController.Instance.Dock(_journal, new NotificationJournalView { ViewModel = _journal }, DockingPlace.Bottom);
				_journal.IsVisible = true;
			}
			ViewController.Instance.Activate(_journal);
		}

		private void ShowModule()
		{
			if (!_module.IsVisible)
			{
				_module.Init();
				ViewController.Instance.Dock(_module, _moduleView, DockingPlace.Document);
				_module.IsVisible = true;
			}
			ViewController.Instance.Activate(_module);
		}

		private void CloseModule()
		{
			if (_module != null && _module.IsVisible)
			{
				ViewController.Instance.Undock(_module);
				_module.IsVisible = false;
			}
			if (_moduleButton != null)
			{
				_moduleButton.IsChecked = false;
			}
		}
	}
}
