/*
 * Pairs a WPF view with its channel view model. Both are set once in the constructor and are
 * read-only from outside.
 */
using System.Windows;

namespace Scout.Plugins.Notifications.Client.Channels
{
    public class NotificationChannelViewInfo
    {
        public FrameworkElement View { get; private set; }
        public INotificationChannelViewModel ViewModel { get; private set; }

        public NotificationChannelViewInfo(FrameworkElement view, INotificationChannelViewModel viewModel)
        {
            View = view;
            ViewModel = viewModel;
        }
    }
}
