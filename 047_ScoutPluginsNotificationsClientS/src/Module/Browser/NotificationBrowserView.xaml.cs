/*
 * Code-behind for the browser list control; its typed ViewModel property is the DataContext, or
 * null when the context is another type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Browser
{
    public partial class NotificationBrowserView : UserControl
    {
        public NotificationBrowserView()
        {
            InitializeComponent();
        }

        internal NotificationBrowserViewModel ViewModel
        {
            get { return DataContext as NotificationBrowserViewModel; }
            set { DataContext = value; }
        }
    }
}
