/*
 * Dialog content for a single notification's details. It exposes its view model through
 * DataContext and gives the dialog host fixed layout settings.
 */
using Scout.Infrastructure.Client.Dialog;
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Journal
{
    public partial class NotificationJournalWindowView : UserControl, IDialogView
    {
        public NotificationJournalWindowView()
        {
            InitializeComponent();
        }

        public NotificationJournalWindowViewModel ViewModel
        {
            get => DataContext as NotificationJournalWindowViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// A new settings object is built on each read: buttons padded by 12, no resizing and no
        /// content padding.
        /// </summary>
        public DialogViewSetttings ViewSettings => new DialogViewSetttings()
        {
            ButtonsPadding = 12d,
            CanResize = false,
            ContentSidePadding = 0d,
            ContentTopPadding = 0d,
            IsScoutLineVisible = false
        };
    }
}
