/*
 * Code-behind for the MSMQ message editor, linking the two boxes TbSubject and TbText to the view
 * model in the DataContext. Each box's got-focus handler makes it the target for tag insertion,
 * and its selection handler records the caret offset. When the model changes a position index
 * itself, for example after inserting a tag, the handler here moves the caret and refocuses the
 * box. Assigning through ViewModel is needed so that this handler is attached.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Core.Notifications.Core.Channels.Msmq;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Msmq
{
    /// <summary>
    /// Interaction logic for CoreNotificationMsmqMessageContentView.xaml
    /// </summary>
    public partial class CoreNotificationMsmqMessageContentView : UserControl
    {
        #region Properties

        public CoreNotificationMsmqMessageContentViewModel ViewModel
        {
            get { return DataContext as CoreNotificationMsmqMessageContentViewModel; }
            set
            {
                // Detach then attach, so one model assigned twice keeps exactly one subscription.
                if (value != null)
                    value.PropertyChanged -= OnViewModelPropertyChanged;

                DataContext = value;
                if (value != null)
                {
                    value.PropertyChanged -= OnViewModelPropertyChanged;
                    value.PropertyChanged += OnViewModelPropertyChanged;
                }
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreNotificationMsmqMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            if (e.PropertyName == "SubjectPositionIndex")
            {
                // Only writes when the caret differs from the model's index. Setting
                // SelectionStart can call back into the selection handler with the same value, and
                // this check ends that loop. Focus is requested later on the UI thread.
                if (TbSubject.SelectionStart != model.SubjectPositionIndex)
                {
                    TbSubject.SelectionStart = ViewModel.SubjectPositionIndex;
                    ThreadExtensions.BeginInvokeInUiThread(() => TbSubject.Focus());
                }
            }

            if (e.PropertyName == "TextPositionIndex")
            {
                if (TbText.SelectionStart != model.TextPositionIndex)
                {
                    TbText.SelectionStart = ViewModel.TextPositionIndex;
                    ThreadExtensions.BeginInvokeInUiThread(() => TbText.Focus());
                }
            }
        }

        #endregion


        #region Init

        public CoreNotificationMsmqMessageContentView()
        {
            InitializeComponent();
        }

        #endregion


        #region EventHandlers

        /// <summary>
        /// Clearing IsTextSelected before setting IsSubjectSelected keeps the two flags from both
        /// being true, which InsertTag would treat as two targets.
        /// </summary>
        private void OnSubjectGotFocus(object sender, RoutedEventArgs e)
        {
            CoreNotificationMsmqMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.IsTextSelected = false;
            model.IsSubjectSelected = true;
        }

        private void OnTextGotFocus(object sender, RoutedEventArgs e)
        {
            CoreNotificationMsmqMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.IsSubjectSelected = false;
            model.IsTextSelected = true;
        }

        private void OnSubjectSelectionChanged(object sender, RoutedEventArgs e)
        {
            CoreNotificationMsmqMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.SubjectPositionIndex = TbSubject.SelectionStart;
        }

        /// <summary>
        /// Each caret move in the body box becomes TextPositionIndex, where the next tag goes.
        /// </summary>
        private void OnTextSelectionChanged(object sender, RoutedEventArgs e)
        {
            CoreNotificationMsmqMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.TextPositionIndex = TbText.SelectionStart;
        }

        #endregion
    }
}
