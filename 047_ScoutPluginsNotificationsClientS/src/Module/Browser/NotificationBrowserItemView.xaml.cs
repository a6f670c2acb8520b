/*
 * Code-behind for a WPF control whose typed ViewModel property simply reads and writes its
 * DataContext.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Browser
{
    public partial class NotificationBrowserItemView : UserControl
    {
        public NotificationBrowserItemView()
        {
            InitializeComponent();
        }

        internal NotificationBrowserItemViewModel ViewModel
        {
            // The as cast yields null instead of throwing when the DataContext is unset or of
            // another type.
            get { return DataContext as NotificationBrowserItemViewModel; }
            set { DataContext = value; }
        }
    }
}
