/*
 * Drives the notification module panel by switching one View property between a list of
 * notifications and an editor. The list view model gets three callbacks: create, edit and
 * duplicate. Create and duplicate first show a type dialog, and edit first loads the notification
 * through NotificationsModel. Each path then opens an editor, which reports its result to
 * OnNotificationCreated or OnNotificationEdited. Those handlers show the list again, send the
 * create or update request, and push a preview into the list. IsBusy is set before each request
 * and cleared in its continuation.
 */
using System;
using System.Linq;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios;
using Scout.Plugins.Core.Notifications.Api.v0.Triggers;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Notifications.Client.Api;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Module.Editor;
using Scout.Plugins.Notifications.Client.Studio.Module.NotificationList;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Module
{
	public class NotificationModuleViewModel : ViewModelBase, IDockable
	{
		/// <summary>
		/// Created once and kept, so returning from an editor shows the same list instance with its
		/// state.
		/// </summary>
		private readonly NotificationListView _listView;
		private FrameworkElement _view;
		private bool _isVisible;

		public NotificationModuleViewModel()
		{
			var listViewModel = new NotificationListViewModel(CreateNotification, EditNotification, DuplicateNotification);

			_listView = new NotificationListView
			{
				ViewModel = listViewModel
			};

			_view = _listView;
		}

		public void Init()
		{
			// Must be called after construction to load the list.
			_listView.ViewModel?.Refresh();
		}

		#region Notification Editing

		public FrameworkElement View
		{
			get => _view;
			private set
			{
				_view = value;
				// Raises the change notification so the host replaces the displayed content when
				// the list and editor swap.
				RaisePropertyChanged("View");
			}
		}

		private void CreateNotification()
		{
			var createDialogViewModel = new NotificationCreateDialogViewModel
			{
				Name = Resources.NotificationList_CreateDialog_NameDefaultText
			};

			var createDialog = new NotificationCreateDialogView
			{
				ViewModel = createDialogViewModel
			};

			DialogHelper.ShowWindow(createDialog, createDialogViewModel, dialogResult =>
			{
				// Only an explicit false result stops here.
				if (dialogResult == false)
					return;

				var type = createDialogViewModel.SelectedType;

				if (type == null)
					return;

				// A new editor starts from the dialog's name and chosen trigger type, and it
				// reports back to OnNotificationCreated.
				var editorViewModel = new NotificationEditorViewModel(createDialogViewModel.Name, type.TypeId, OnNotificationCreated);
				var editor = new NotificationEditorView { ViewModel = editorViewModel };

				View = editor;
				// Init runs only after the editor has been made the visible View.
				editorViewModel.Init();
			});
		}

		private void OnNotificationCreated(NotificationDto notification)
		{
			// The list is restored before the null check, so an editor that returns nothing still
			// goes back to the list.
			View = _listView;

			if (notification?.Trigger == null)
				return;

			IsBusy = true;

			NotificationsModel.Instance?.RequestCreateNotification(notification)
				.ContinueWithUi(response =>
				{
					IsBusy = false;

					// A create response without an Id is ignored, because the preview needs the
					// server-assigned id.
					if (response == null || !response.Result || response.Id == null)
						return;

					// The preview combines the new id from the server with the name, enabled flag
					// and trigger type the editor returned.
					var notificationPreview = new NotificationPreviewDto(
						response.Id.Value,
						notification.Name,
						notification.IsEnabled,
						notification.Trigger.TriggerType);

					_listView.ViewModel?.OnCreatedNotification(notificationPreview);
				});
		}

		private void EditNotification(int notificationId)
		{
			IsBusy = true;

			NotificationsModel.Instance?.GetNotification(notificationId)
				.ContinueWithUi(response =>
				{
					IsBusy = false;

					if (response == null || !response.IsSuccess)
						return;

					var notification = response.Notification;

					if (notification?.Trigger == null)
						return;

					var editorViewModel = new NotificationEditorViewModel(notification, OnNotificationEdited);
					var editor = new NotificationEditorView { ViewModel = editorViewModel };

					View = editor;
					editorViewModel.Init();
				});
		}

		/// <summary>
		/// Loads the full notification and preselects its trigger type in the create dialog. It
		/// then builds a copy for the chosen type and opens it with OnNotificationCreated, so
		/// saving sends a create request rather than an update.
		/// </summary>
		private void DuplicateNotification(int notificaitonId)
		{
			IsBusy = true;

			NotificationsModel.Instance?.GetNotification(notificaitonId)
				.ContinueWithUi(response =>
				{
					IsBusy = false;

					if (response == null || !response.IsSuccess)
						return;

					var notification = response.Notification;

					if (notification?.Trigger == null)
						return;

					var createDialogViewModel = new NotificationCreateDialogViewModel
					{
						Name = Resources.NotificationList_CreateDialog_NameDefaultText
					};

					// If the original trigger type is one of the dialog's Types, that type is
					// selected; otherwise the first type is used. If Types is null, SelectedType
					// becomes null and the dialog callback returns early.
					createDialogViewModel.SelectedType = createDialogViewModel.Types?.FirstOrDefault(type => type?.TypeId == notification.Trigger?.TriggerType)
														?? createDialogViewModel.Types?.FirstOrDefault();

					var createDialog = new NotificationCreateDialogView
					{
						ViewModel = createDialogViewModel
					};

					DialogHelper.ShowWindow(createDialog, createDialogViewModel, dialogResult =>
					{
						if (dialogResult == false)
							return;

						var type = createDialogViewModel.SelectedType;

						if (type == null)
							return;

						// A null dialog name becomes an empty string.
						var duplicateNotification = DuplicateNotification(notification, type.TypeId, createDialogViewModel.Name ?? string.Empty);

						var editorViewModel = new NotificationEditorViewModel(duplicateNotification, OnNotificationCreated);
						var editor = new NotificationEditorView { ViewModel = editorViewModel };

						View = editor;
						editorViewModel.Init();
					});
				});
		}

		private void OnNotificationEdited(NotificationDto notification)
		{
			View = _listView;

			if (notification?.Trigger == null)
				return;

			IsBusy = true;

			NotificationsModel.Instance?.RequestUpdateNotification(notification)
				.ContinueWithUi(response =>
				{
					IsBusy = false;

					if (response == null || !response.Result)
						return;

					// Unlike the create path, the id here comes from the edited DTO itself,
					// because an update response carries no id.
					var notificationPreview = new NotificationPreviewDto(
						notification.NotificationId,
						notification.Name,
						notification.IsEnabled,
						notification.Trigger.TriggerType);

					_listView.ViewModel?.OnEditedNotification(notificationPreview);
				});
		}

		/// <summary>
		/// Copies a notification for a target trigger type. Null messages are dropped and virtual
		/// addressees are carried over. When the trigger type is unchanged, messages and condition
		/// are reused as they are. When it differs, each message template is rebuilt through its
		/// channel editor, using the new trigger's tag descriptors and default content.
		/// </summary>
		private NotificationDto DuplicateNotification(NotificationDto notification, Guid notificationTriggerType, string notificationName)
		{
			var triggerEditor = NotificationTriggerEditController.Instance.GetEditor(notificationTriggerType);
			// A notification without a scenario yields empty message and addressee lists.
			var notificationAddresses = notification.Scenario?.VirtualAdressees ?? new ReadOnlyList<NotificationScenarioVirtualAddresseeDto>();
			var notificationMessages = notification.Scenario?.Messages ?? new ReadOnlyList<NotificationScenarioMessageDto>();
			var duplicateNotificationMessages = new System.Collections.Generic.List<NotificationScenarioMessageDto>(notificationMessages.Count);

			foreach (var message in notificationMessages)
			{
				if (message == null)
					continue;

				if (notification.Trigger?.TriggerType == notificationTriggerType)
				{
					duplicateNotificationMessages.Add(message);
					continue;
				}

				var messageController = NotificationMessageEditController.Instance.GetEditor(message.ChannelType);
				var tagContext = NotificationTagDescriptionController.Instance.GetDescriptors(notificationTriggerType);
				var defaultMessageContent = triggerEditor?.GetDefaultMessageContent(notificationTriggerType);

				// A template view is built for the message's channel and current template, and its
				// view model then receives the new trigger's defaults.
				var defaultMessageTemplate = messageController
											?.CreateMessageTemplateView(message.ChannelType, message.Template, tagContext)
											?.ViewModel;

				defaultMessageTemplate?.ApplyDefaultContent(defaultMessageContent);

				// If any step yields null (no channel editor, no view, no template), the original
				// template is kept.
				var messageTemplate = defaultMessageTemplate?.GetMessageTemplate() ?? message.Template;

				var duplicateMessage = new NotificationScenarioMessageDto(
					message.ChannelId,
					message.ChannelType,
					message.Title,
					messageTemplate,
					message.Addressees,
					message.TimezoneOlsonId,
					message.Culture,
					message.UiCulture);

				duplicateNotificationMessages.Add(duplicateMessage);
			}

			//DEV-17644 duplicate the condition for duplicated trigger or get a new empty condition
			var condition = notification.Trigger?.Condition;

			// When the types differ, the condition is derived by the target trigger's editor from
			// the old one. It becomes null if no editor exists for that type.
			if (notification.Trigger?.TriggerType != notificationTriggerType)
				condition = triggerEditor?.CreateCondition(notification.Trigger?.Condition);

			var scenario = new NotificationScenarioDto(new ReadOnlyList<NotificationScenarioMessageDto>(duplicateNotificationMessages), notificationAddresses);
			var trigger = new NotificationTriggerDto(notificationTriggerType, condition);

			return new NotificationDto(0, notificationName ?? string.Empty, true, trigger, scenario);
		}

		#endregion Notification Editing

		public string Title => Resources.Module_Title;

		public bool CanUserClose => true;

		public event EventHandler Closed;

		public bool IsVisible
		{
			get => _isVisible;
			set
			{
				_isVisible = value;
				RaisePropertyChanged("IsVisible");
			}
		}

		public void OnUserClosing(ref bool cancel)
		{
			// cancel is never set, so closing always proceeds after Closed is raised.
			Closed?.Invoke(this, EventArgs.Empty);
		}

		public void OnOpened()
		{
		}
	}
}
