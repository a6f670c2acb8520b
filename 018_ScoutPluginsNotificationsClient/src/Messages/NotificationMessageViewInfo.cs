/*
 * Pairs a WPF view with its message view model. Both have getter-only properties, so they are
 * fixed after construction.
 */
using System.Windows;

namespace Scout.Plugins.Notifications.Client.Messages
{
    public class NotificationMessageViewInfo
    {
        public FrameworkElement View { get; }
        public INotificationMessageViewModel ViewModel { get; }

        public NotificationMessageViewInfo(FrameworkElement view, INotificationMessageViewModel viewModel)
        {
            View = view;
            ViewModel = viewModel;
        }
    }
}
