/*
 * Code-behind that ties the Kafka message view model to its two text boxes, TbSubject and TbText.
 * Got-focus handlers mark which box tag insertion targets, and selection handlers copy each caret
 * offset into the model. Changes to the model's position indices come back through
 * OnViewModelPropertyChanged, which moves the caret and queues focus. The ViewModel property both
 * sets the DataContext and attaches that listener, so it has to be used instead of setting the
 * DataContext directly.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Core.Notifications.Core.Channels.Kafka;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Kafka
{
    /// <summary>
    /// Interaction logic for CoreNotificationKafkaMessageContentView.xaml
    /// </summary>
    public partial class CoreNotificationKafkaMessageContentView : UserControl
    {
        #region Properties

        public CoreNotificationKafkaMessageContentViewModel ViewModel
        {
            get { return DataContext as CoreNotificationKafkaMessageContentViewModel; }
            set
            {
                // Unsubscribing first means a repeated assignment of the same model still ends
                // with a single handler.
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
            CoreNotificationKafkaMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            if (e.PropertyName == "SubjectPositionIndex")
            {
                // Compares before writing, because a caret set here comes back through the
                // selection handler as the same index. The equal comparison stops that echo. Focus
                // is posted to the UI thread instead of being taken during the notification.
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

        public CoreNotificationKafkaMessageContentView()
        {
            InitializeComponent();
        }

        #endregion


        #region EventHandlers

        /// <summary>
        /// Text is cleared before Subject is set, so at no moment are both flags true; otherwise a
        /// tag insertion made at that point would land in both boxes.
        /// </summary>
        private void OnSubjectGotFocus(object sender, RoutedEventArgs e)
        {
            CoreNotificationKafkaMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.IsTextSelected = false;
            model.IsSubjectSelected = true;
        }

        private void OnTextGotFocus(object sender, RoutedEventArgs e)
        {
            CoreNotificationKafkaMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.IsSubjectSelected = false;
            model.IsTextSelected = true;
        }

        /// <summary>
        /// Keeps SubjectPositionIndex equal to the subject box's caret so that insertions happen
        /// where the user is.
        /// </summary>
        private void OnSubjectSelectionChanged(object sender, RoutedEventArgs e)
        {
            CoreNotificationKafkaMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.SubjectPositionIndex = TbSubject.SelectionStart;
        }

        private void OnTextSelectionChanged(object sender, RoutedEventArgs e)
        {
            CoreNotificationKafkaMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.TextPositionIndex = TbText.SelectionStart;
        }

        #endregion
    }
}
