/*
 * Backs the notification list. It loads notification previews through NotificationsModel and turns
 * them into row view models sorted by name. It also sends enable and disable toggles from the rows
 * to the server. Create, edit and duplicate are handed to callbacks supplied by the owner, and
 * remove runs here after a confirmation. Changing the selection or replacing the collection
 * re-queries all five commands. After its own create or edit flow, the owner calls
 * OnCreatedNotification or OnEditedNotification so the list updates in place without a full
 * reload.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Notifications.Client.Api;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Scout.Plugins.Core.Notifications.Triggers;
using System.Threading.Tasks;
using Scout.Infrastructure.Authorization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Module.NotificationList
{
    public class NotificationListViewModel : Infrastructure.Client.ViewModelBase
    {
        /// <summary>
        /// Setting the selection re-queries every command, so edit, duplicate and remove follow the
        /// selected row.
        /// </summary>
        public NotificationListItemViewModel SelectedNotification
        {
            get { return _selectedNotification; }
            set
            {
                _selectedNotification = value;
                RaisePropertyChanged("SelectedNotification");

                Validate();
            }
        }

        public ObservableCollection<NotificationListItemViewModel> Notifications
        {
            get { return _notifications; }
            private set
            {
                // The whole collection is swapped rather than edited, and commands are re-queried
                // afterwards.
                _notifications = value;
                RaisePropertyChanged("Notifications");

                Validate();
            }
        }

        public DelegateCommand CreateNotificationCommand { get; }
        public DelegateCommand EditNotificationCommand { get; }
        public DelegateCommand DuplicateNotificationCommand { get; }
        public DelegateCommand RemoveNotificationCommand { get; }
        public DelegateCommand RefreshCommand { get; }

        /// <summary>
        /// A null creator disables the create command, and a null editor disables both edit and
        /// duplicate.
        /// </summary>
        public NotificationListViewModel(Action creator, Action<int> editor, Action<int> duplicator)
        {
            CreateNotificationCommand = new DelegateCommand(CreateNotification, CanCreateNotification);
            EditNotificationCommand = new DelegateCommand(EditNotification, CanEditNotification);
            DuplicateNotificationCommand = new DelegateCommand(DuplicateNotification, CanDuplicateNotification);
            RemoveNotificationCommand = new DelegateCommand(RemoveNotification, CanRemoveNotification);
            RefreshCommand = new DelegateCommand(Refresh);

            _creator = creator;
            _editor = editor;
            _duplicator = duplicator;
        }

        internal void Refresh()
        {
            // Runs on the UI thread so IsBusy is set there, and then continues with OnCompleted
            // once the model has refreshed.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                IsBusy = true;
                NotificationsModel.Instance?.Refresh()?.ContinueWith(OnCompleted);
            });
        }

        /// <summary>
        /// The result of the refresh is not used here. The roles are fetched either way, and a
        /// failed or null response clears the busy flag but keeps the current rows.
        /// </summary>
        private void OnCompleted(Task<bool> refresh)
        {
            var model = NotificationsModel.Instance;

            model?.GetNotificationRoles().ContinueWithUi(response =>
            {
                IsBusy = false;

                if (response == null || response.IsSuccess == false)
                {
                    return;
                }

                UpdateNotifications(response.Notifications);
            });
        }

        #region Notifcation Update

        private void UpdateNotifications(IReadOnlyList<NotificationPreviewRoleDto> notifications)
        {
            // A null list is treated as empty, so every row is cleared.
            if (notifications == null)
                notifications = new ReadOnlyList<NotificationPreviewRoleDto>();

            var items = new List<NotificationListItemViewModel>(notifications.Count);
            foreach (var notification in notifications)
            {
                if (notification == null)
                    continue;

                var item = CreateListItem(notification.NotificationId, notification.Name, notification.IsEnabled, notification.TriggerTypeId, notification.Role);
                items.Add(item);
            }

            // The sort is ordinal, so "Zeta" comes before "alpha" because uppercase letters have
            // lower code points. Null rows from CreateListItem compare with a null name and sort
            // first.
            items.Sort((x, y) => string.CompareOrdinal(x?.Name, y?.Name));

            Notifications = new ObservableCollection<NotificationListItemViewModel>(items);
        }

        /// <summary>
        /// Only IsEnabled changes are sent to the server. The row already shows the new value, so
        /// on failure the list is reloaded to bring back the server's state.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
                return;

            if (e.PropertyName != "IsEnabled")
                return;

            var vm = sender as NotificationListItemViewModel;
            if (vm == null)
                return;

            NotificationStatusRequest request = new NotificationStatusRequest(vm.Id, vm.IsEnabled);

            IsBusy = true;
            NotificationsModel.Instance?.RequestSetNotificationStatus(request).ContinueWithUi(response =>
            {
                IsBusy = false;

                // A null response and a false result both count as failure. When there is error
                // text, an alert is shown and another refresh is queued when it closes. In every
                // failure case Refresh also runs right away.
                if (response == null || response.Result == false)
                {
                    if (string.IsNullOrEmpty(response?.ErrorText) == false)
                    {
                        DialogHelper.ShowAlertMessage(response.ErrorText, x =>
                        {
                            // Reload because an update already was set
                            ThreadExtensions.BeginInvokeInUiThread(Refresh);
                        });
                    }
                    // Reload because an update already was set
                    Refresh();
                }
            });
        }

        /// <summary>
        /// Builds a row and subscribes to its changes. Example: for a trigger type with no
        /// descriptor title, the name shown is the Guid's text. With no descriptor or no editor,
        /// the row is read-only. Any exception returns null, so callers must handle null.
        /// </summary>
        private NotificationListItemViewModel CreateListItem(int id, string name, bool isEnabled, Guid triggerType, PositionRole role)
        {
            try
            {
                var triggerDescriptor = NotificationTriggerDescriptionController.Instance?.GetDescriptor(triggerType);
                var triggerName = triggerDescriptor?.Title;
                if (string.IsNullOrEmpty(triggerName))
                    triggerName = triggerType.ToString();

                var editor = NotificationTriggerEditController.Instance?.GetEditor(triggerType);

                var readOnly = triggerDescriptor == null || editor == null;
                var item = new NotificationListItemViewModel(id,name, isEnabled, triggerType, triggerName, readOnly, role);
                // Subscribing after construction means the IsEnabled value set in the constructor
                // is not sent to the server.
                item.PropertyChanged += OnItemPropertyChanged;
                return item;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Called from the SelectedNotification and Notifications setters, so commands reflect the
        /// latest selection and list.
        /// </summary>
        private void Validate()
        {
            CreateNotificationCommand.RaiseCanExecuteChanged();
            EditNotificationCommand.RaiseCanExecuteChanged();
            DuplicateNotificationCommand.RaiseCanExecuteChanged();
            RemoveNotificationCommand.RaiseCanExecuteChanged();
            RefreshCommand.RaiseCanExecuteChanged();
        }

        private bool CanRemoveNotification()
        {
            var vm = SelectedNotification;
            if (vm == null)
                return false;

            // Uses the enum's ordering, so any role at or above ApplicationAdmin may delete.
            return vm.Role >= PositionRole.ApplicationAdmin;
        }

        private void RemoveNotification()
        {
            var notification = SelectedNotification;
            if (notification == null)
                return;

            // Only an explicit Yes continues. Closing the dialog or answering No leaves everything
            // unchanged.
            DialogHelper.ShowQuestion(Infrastructure.Client.Properties.Resources.DeleteConfirmationText, b =>
             {
                 if (b != true)
                     return;

                 IsBusy = true;

                 NotificationsModel.Instance?.RequestDeleteNotification(new ObjectIdRequest(notification.Id)).ContinueWithUi(response =>
                 {
                     // The row is removed and unsubscribed only after the server confirms. On
                     // failure it stays, and the busy flag is cleared either way.
                     if (response?.Result == true)
                     {
                         notification.PropertyChanged -= OnItemPropertyChanged;
                         Notifications?.Remove(notification);
                     }

                     IsBusy = false;
                 });
             },MessageButtons.YesNo, Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        private bool CanDuplicateNotification()
        {
            // Duplicating needs both edit and create rights, so read-only rows and API accounts
            // cannot duplicate.
            return CanEditNotification() && CanCreateNotification();
        }

        private void DuplicateNotification()
        {
            var notification = SelectedNotification;
            if (notification == null)
                return;

            _duplicator?.Invoke(notification.Id);
        }

        private bool CanEditNotification()
        {
            return SelectedNotification != null && SelectedNotification.IsReadOnly == false &&
                   _editor != null;
        }

        private void EditNotification()
        {
            var notification = SelectedNotification;
            if (notification == null)
                return;

            _editor?.Invoke(notification.Id);
        }

        /// <summary>
        /// Assumes the edited notification is the selected one. It finds the row by the index of
        /// SelectedNotification, not by id, and keeps the old row's role.
        /// </summary>
        public void OnEditedNotification(NotificationPreviewDto notification)
        {
            if (notification == null)
                return;

            var notifications = this.Notifications;
            if (notifications == null)
                return;

            var index = notifications.IndexOf(SelectedNotification);
            // A lost selection gives index -1, and in that case nothing is updated.
            if (index < 0 || index >= notifications.Count)
                return;

            var oldItem = notifications[index];
            if(oldItem == null)
                return;

            var item = CreateListItem(notification.NotificationId, notification.Name, notification.IsEnabled, notification.TriggerTypeId, oldItem.Role);
            if(item == null)
                return;

            // Replacing the element by index keeps the row's position instead of re-sorting the
            // list.
            notifications[index] = item;
            // The old instance is no longer in the list, so the selection is moved to the new one.
            SelectedNotification = item;
            RaisePropertyChanged("Notifications");
        }

        private readonly Action _creator;
        private readonly Action<int> _editor;
        private readonly Action<int> _duplicator;

        private NotificationListItemViewModel _selectedNotification;
        private ObservableCollection<NotificationListItemViewModel> _notifications;

        private bool CanCreateNotification()
        {
            if (_creator == null)
                return false;

            // Sessions with an API account type cannot create notifications.
            if (ScoutServerConnection.Instance?.GetCurrentConnection()?.GetCurrentSession()?.AccountType == AccountType.Api)
                return false;

            return true;
        }

        private void CreateNotification()
        {
            _creator?.Invoke();
        }

        public void OnCreatedNotification(NotificationPreviewDto notification)
        {
            if (notification == null)
                return;

            // A newly created notification is given the Administrator role without asking the
            // server.
            var item = CreateListItem(notification.NotificationId, notification.Name, notification.IsEnabled,
                notification.TriggerTypeId, PositionRole.Administrator);
            if (item != null)
            {
                // The new row is added at the end without sorting, so the list order differs from
                // a refresh until the next reload.
                Notifications?.Add(item);
                SelectedNotification = item;
                RaisePropertyChanged("Notifications");
            }
        }
    }
}
