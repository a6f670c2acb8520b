/*
 * Shows the notification list and turns row activation into the edit command.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Notifications.Client.Studio.Module.NotificationList
{
    /// <summary>
    /// Interaction logic for NotificationListView.xaml
    /// </summary>
    public partial class NotificationListView : UserControl
    {
        public NotificationListView()
        {
            InitializeComponent();
        }

        internal NotificationListViewModel ViewModel
        {
            get { return DataContext as NotificationListViewModel; }
            set { DataContext = value; }
        }

        private void OnGridRowActivated(object sender, RowEventArgs e)
        {
            var vm = ViewModel;

            var command = vm?.EditNotificationCommand;
            if(command == null)
                return;

            // CanExecute is checked first, so activating a read-only row, or activating with
            // nothing selected, does nothing.
            if (command.CanExecute())
                command.Execute();
        }
    }
}
