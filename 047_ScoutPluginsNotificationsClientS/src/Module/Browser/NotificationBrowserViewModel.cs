/*
 * Backs the notification browser panel: a newest-first list of notification items, the current
 * selection, and an unread count that is reported to the owner through a callback. Notifications
 * arrive from the backend through AddNotificationThreadSafe, which moves the work onto the UI
 * thread, and AddNotification then caps the list at a limit read from the studio notification
 * settings. Each item receives callbacks for deletion, selection and its own read-marking, so
 * items update the list and the count through them. The mark-all, collapse-all and delete-all
 * commands are enabled only while the list has items, and InvalidateCommands refreshes them after
 * each change.
 */
using System;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;
using Scout.Plugins.Notifications.Client.Studio.Settings;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using System.Threading.Tasks;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Browser
{
    public class NotificationBrowserViewModel : ViewModelBase, IDockable
    {
        private ObservableCollection<NotificationBrowserItemViewModel> _notifications;
        private NotificationBrowserItemViewModel _selectedNotification;
        private int _unreadNotificationsCount;
        private readonly Action<int> _onUnreadNotificationsCountChangedCallback;
        private readonly NotificationTrackProvider _notificationTrackProvider;
        private bool _isVisible;
        private bool _canShowJournal;
        /// <summary>
        /// Shared by all instances, written by the settings callback in GetMaxNotificationsCount,
        /// and starting at the default limit.
        /// </summary>
        private static volatile int _maxNotificationsCount = StudioNotificationSettingDefinitions.DefaultMaxVisibleNotificationCount;

        public int NotificationCount => _notifications.Count;

        public int UnreadNotificationsCount
        {
            get { return _unreadNotificationsCount; }
            // Clamps at zero, so extra decrements cannot make the count negative. The callback
            // runs on every assignment, even when the value is unchanged, and no PropertyChanged
            // is raised.
            private set
            {
                if (value < 0)
                {
                    value = 0;
                }

                _unreadNotificationsCount = value;
                _onUnreadNotificationsCountChangedCallback?.Invoke(value);
            }
        }

        public string Title => Resources.NotificationBrowserViewModel_Title;
        public bool CanUserClose => true;

        /// <summary>
        /// All notifications
        /// </summary>
        public ObservableCollection<NotificationBrowserItemViewModel> Notifications
        {
            get { return _notifications; }
            // Replacing the collection, as DeleteAll does, raises the change and refreshes which
            // commands are enabled.
            private set
            {
                _notifications = value;
                RaisePropertyChanged("Notifications");
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Clicked on a notification
        /// </summary>
        public NotificationBrowserItemViewModel SelectedNotification
        {
            get { return _selectedNotification; }
            set
            {
                // Moving the selection away from an unread item marks that item read through its
                // command. Selecting the same item again, or selecting when nothing was selected,
                // marks nothing.
                if (_selectedNotification != null && _selectedNotification != value && _selectedNotification.IsRead == false)
                {
                    _selectedNotification.MarkAsReadCommand?.Execute();
                }
                _selectedNotification = value;
                RaisePropertyChanged("SelectedNotification");
            }
        }

        /// <summary>
        /// Docking manager has set panel visibility
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }
        public event EventHandler Closed;

        public bool CanShowJournal
        {
            get => _canShowJournal;
            set
            {
                _canShowJournal = value;
                RaisePropertyChanged("CanShowJournal");
            }
        }

        public DelegateCommand MarkAllAsReadCommand { get; private set; }
        public DelegateCommand CollapseAllCommand { get; private set; }
        public DelegateCommand DeleteAllCommand { get; private set; }

        public DelegateCommand OpenJournalCommand { get; private set; }

        public NotificationBrowserViewModel(NotificationTrackProvider notificationTrackProvider, Action<int> onUnreadNotificationsCountChangedCallback, Action openJournalAction)
        {
            _onUnreadNotificationsCountChangedCallback = onUnreadNotificationsCountChangedCallback;
            _notificationTrackProvider = notificationTrackProvider;

            _notifications = new ObservableCollection<NotificationBrowserItemViewModel>();
            MarkAllAsReadCommand = new DelegateCommand(MarkAllAsRead, CanMarkAllAsRead);
            CollapseAllCommand = new DelegateCommand(CollapseAll, CanCollapseAll);
            DeleteAllCommand = new DelegateCommand(DeleteAll, CanDeleteAll);
            // Opening the journal is always executable, and openJournalAction is run as given.
            OpenJournalCommand = new DelegateCommand(openJournalAction, () => true);
        }

        #region Commands
        /// <summary>
        /// Each Can method enables its command only while the list holds at least one item.
        /// </summary>
        private bool CanDeleteAll()
        {
            return Notifications.Count > 0;
        }

        private bool CanCollapseAll()
        {
            return Notifications.Count > 0;
        }

        private bool CanMarkAllAsRead()
        {
            return Notifications.Count > 0;
        }
        #endregion Commands

        #region Backend event delegates
        public void AddNotificationThreadSafe(StudioNotificationItem notificationItem)
        {
            // The item view model is created on the UI thread. Its decrement callback lowers the
            // unread count, and its delete and select callbacks route back to DeleteNotification
            // and SelectNotification.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                NotificationBrowserItemViewModel viewModel = new NotificationBrowserItemViewModel(notificationItem,
                    DeleteNotification, SelectNotification, () => UnreadNotificationsCount--, _notificationTrackProvider.OnTrackBuilt );
                AddNotification(viewModel);
            });
        }

        /// <summary>
        /// Adds new notification to list
        /// </summary>
        /// <param name="notificationToAdd">Notification to add</param>
        private void AddNotification(NotificationBrowserItemViewModel notificationToAdd)
        {
            // The new item is counted as unread and inserted at index 0, so the list stays newest
            // first with the oldest item last.
            UnreadNotificationsCount++;
            Notifications.Insert(0, notificationToAdd);

            var maxNotificationsCount = GetMaxNotificationsCount();

            // At most one item is removed per addition. If fewer items are unread than listed, a
            // read item exists, and the oldest read one is removed by scanning from the end; the
            // scan stops before index 0, which holds the new item. Otherwise the last item goes.
            // Example with a limit of 3: [new, A unread, B read, C unread] has 3 unread out of 4,
            // so the scan passes C and removes B.
            if (NotificationCount > maxNotificationsCount)
            {
                //let's remove some notification to get rid of overflow
                if (UnreadNotificationsCount < NotificationCount)
                {
                    /* 
                     * something has been marked as read and some item lower is marked as unread,
                     * so lets find and remove read notification
                    */
                    for (int index = NotificationCount - 1; index > 0; index--)
                    {
                        NotificationBrowserItemViewModel itemToCheck = Notifications[index];
                        if (itemToCheck != null && itemToCheck.IsRead == true)
                        {
                            Notifications.RemoveAt(index);
                            break;
                        }
                    }
                }
                else
                {
                    //we are overflow and the last item in list is unread - so just put away the oldest notification
                    NotificationBrowserItemViewModel lastNotification = Notifications[NotificationCount - 1];
                    // Here the unread count is at least the list length; this check lowers the
                    // count only when the removed item really is unread.
                    if (lastNotification != null && lastNotification.IsRead == false)
                    {
                        UnreadNotificationsCount--;
                    }
                    Notifications.RemoveAt(NotificationCount - 1);
                }
            }
            InvalidateCommands();
        }

        private static int GetMaxNotificationsCount()
        {
            
            // Requests the settings with a callback that stores the configured limit in the shared
            // field, or the default when settings are null, and then returns the field's value. If
            // the callback has not run by the time of return, the previous limit applies to this
            // addition. With no SettingsController, the field keeps its last value.
            SettingsController.Instance?.GetSettings<StudioNotificationSettings>((settings) =>
                _maxNotificationsCount = settings == null? StudioNotificationSettingDefinitions.DefaultMaxVisibleNotificationCount: settings.MaxVisibleNotificationCount);

                    return _maxNotificationsCount;

        }

        private void DeleteNotification(NotificationBrowserItemViewModel notificationToDelete)
        {
            if (notificationToDelete == null)
            {
                return;
            }

            // Nothing changes when the item is not in the list, so a repeated delete does not
            // lower the count twice.
            if (Notifications.Remove(notificationToDelete))
            {
                // Clearing the selection goes through the SelectedNotification setter. If the item
                // is unread, that setter runs the item's mark-as-read command before the unread
                // check below.
                if (notificationToDelete == SelectedNotification)
                {
                    SelectedNotification = null;
                }

                if (notificationToDelete.IsRead == false)
                {
                    UnreadNotificationsCount--;
                }
                InvalidateCommands();
            }
        }

        private void SelectNotification(NotificationBrowserItemViewModel notification)
        {
            SelectedNotification = notification;
        }
        #endregion Backend event delegates

        #region UI commands
        private void MarkAllAsRead()
        {
            DialogHelper.ShowMessage(Resources.NotificationBrowserViewModel_MarkAllAsReadText, MessageButtons.YesNo,
                isYes =>
                {
                    // Only an explicit yes proceeds; a no or a null result from the dialog leaves
                    // everything unchanged.
                    if (isYes != true)
                    {
                        return;
                    }

                    foreach (NotificationBrowserItemViewModel notification in Notifications)
                    {
                        notification?.MarkAsRead();
                    }
                    // The count is set to zero directly rather than being lowered item by item.
                    UnreadNotificationsCount = 0;
                });
        }

        private void CollapseAll()
        {
            foreach (NotificationBrowserItemViewModel notification in Notifications)
            {
                if (notification != null && notification.IsExpanded)
                {
                    notification.IsExpanded = false;
                }
            }
        }

        private void DeleteAll()
        {
            DialogHelper.ShowMessage(Resources.NotificationBrowserViewModel_DeleteAllText, MessageButtons.YesNo,
                isYes =>
                {
                    if (isYes != true)
                    {
                        return;
                    }

                    // A new empty collection replaces the list, and the Notifications setter
                    // raises the change and disables the commands.
                    Notifications = new ObservableCollection<NotificationBrowserItemViewModel>();
                    UnreadNotificationsCount = 0;
                });
        }

        private void InvalidateCommands()
        {
            MarkAllAsReadCommand?.RaiseCanExecuteChanged();
            DeleteAllCommand?.RaiseCanExecuteChanged();
            CollapseAllCommand?.RaiseCanExecuteChanged();
        }
        #endregion UI commands

        /// <summary>
        /// Only raises Closed; cancel is never set, so closing always proceeds.
        /// </summary>
        public void OnUserClosing(ref bool cancel)
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
