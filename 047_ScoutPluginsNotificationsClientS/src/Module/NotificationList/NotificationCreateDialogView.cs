/*
 * Provides the view for the dialog that creates a notification, and the small immutable type that
 * pairs a trigger type id with its display name for the type picker.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Module.NotificationList
{
    /// <summary>
    /// Both values are set once in the constructor and cannot be changed afterwards.
    /// </summary>
    public class NotificationCreateDialogTypeViewModel
    {
        public string Name { get; private set; }
        public System.Guid TypeId { get; private set; }

        public NotificationCreateDialogTypeViewModel(System.Guid typeId, string name)
        {
            Name = name;
            TypeId = typeId;
        }
    }

    /// <summary>
    /// Interaction logic for NotificationCreateDialogView.xaml
    /// </summary>
    public partial class NotificationCreateDialogView : UserControl, Infrastructure.Client.Dialog.IDialogView
    {
        public NotificationCreateDialogView()
        {
            InitializeComponent();

            // The settings object is built once here, and ViewSettings returns this same instance
            // on every read.
            _viewSettings = new Infrastructure.Client.Dialog.DialogViewSetttings
            {
                IsScoutLineVisible = false
            };
        }

        internal NotificationCreateDialogViewModel ViewModel
        {
            // Returns null when the DataContext holds something other than this view model type.
            get { return DataContext as NotificationCreateDialogViewModel; }
            set
            {
                DataContext = value;
            }
        }

        private readonly Infrastructure.Client.Dialog.DialogViewSetttings _viewSettings;
        public Infrastructure.Client.Dialog.DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }
    }
}
