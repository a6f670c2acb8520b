/*
 * Code-behind that keeps two text boxes, TbSubject and TbText, in step with the email view model
 * held as the DataContext. Focus and selection handlers tell the model which box is active and
 * where its caret is, so the model knows where InsertTag should write. In the other direction,
 * position-index notifications from the model move the caret and refocus the box. ViewModel must
 * be set through its property so that the notification handler gets attached.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Notifications.Client.Messages;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Email
{
    /// <summary>
    /// Interaction logic for CoreNotificationEmailMessageContentView.xaml
    /// </summary>
    public partial class CoreNotificationEmailMessageContentView : UserControl
    {
        #region Properties

        public CoreNotificationEmailMessageContentViewModel ViewModel
        {
            get { return DataContext as CoreNotificationEmailMessageContentViewModel; }
            set
            {
                // The handler is removed before it is added, so assigning the same model twice
                // still leaves one subscription. A null value only clears the DataContext.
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
            CoreNotificationEmailMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            if (e.PropertyName == "SubjectPositionIndex")
            {
                // The inequality check ends the round trip. Setting SelectionStart can raise the
                // selection handler, which writes the same index back to the model; the repeated
                // notification then finds the values equal and stops. Focus is queued on the UI
                // thread rather than called inside the notification.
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

        public CoreNotificationEmailMessageContentView()
        {
            InitializeComponent();
        }

        #endregion


        #region EventHandlers

        /// <summary>
        /// The other box's flag is cleared first, so both flags are never true at once; InsertTag
        /// writes into every box whose flag is set.
        /// </summary>
        private void OnSubjectGotFocus(object sender, RoutedEventArgs e)
        {
            CoreNotificationEmailMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.IsTextSelected = false;
            model.IsSubjectSelected = true;
        }

        private void OnTextGotFocus(object sender, RoutedEventArgs e)
        {
            CoreNotificationEmailMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.IsSubjectSelected = false;
            model.IsTextSelected = true;
        }

        /// <summary>
        /// Copies each caret move in the subject box to SubjectPositionIndex, the offset InsertTag
        /// inserts at.
        /// </summary>
        private void OnSubjectSelectionChanged(object sender, RoutedEventArgs e)
        {
            CoreNotificationEmailMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.SubjectPositionIndex = TbSubject.SelectionStart;
        }

        private void OnTextSelectionChanged(object sender, RoutedEventArgs e)
        {
            CoreNotificationEmailMessageContentViewModel model = ViewModel;
            if (model == null)
                return;

            model.TextPositionIndex = TbText.SelectionStart;
        }

        #endregion
    }
}
