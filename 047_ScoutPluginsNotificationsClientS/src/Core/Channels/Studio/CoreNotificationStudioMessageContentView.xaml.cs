/*
 * Code-behind for the Studio message editor, which has two text boxes, TbSubject and TbText. Focus
 * handlers tell the view model which box is active, and that decides where InsertTag puts a tag.
 * Selection handlers copy each box's caret index into the view model. Going the other way,
 * position changes from the view model move the caret and refocus the matching box. The
 * constructor also points the Telerik LocalizationManager at this assembly's resources.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Scout.Infrastructure.Client.Async;
using CultureInfo = System.Globalization.CultureInfo;
using Resources = Scout.Plugins.Notifications.Client.Studio.Properties.Resources;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Studio
{
    /// <summary>
    /// Interaction logic for CoreNotificationStudioMessageContentView.xaml
    /// </summary>
    public partial class CoreNotificationStudioMessageContentView
    {
        public CoreNotificationStudioMessageContentViewModel ViewModel
        {
            get { return DataContext as CoreNotificationStudioMessageContentViewModel; }

            set
            {
                // Unsubscribing before subscribing means assigning the same view model again
                // leaves one handler, not two.
                if (value != null)
                {
                    value.PropertyChanged -= OnViewModelPropertyChanged;
                }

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
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            // The caret is moved only when it differs from the view model. This stops the loop in
            // which moving it raises OnSubjectSelectionChanged, which writes the same index back.
            if (e.PropertyName == nameof(CoreNotificationStudioMessageContentViewModel.SubjectPositionIndex))
            {
                if (TbSubject.SelectionStart != viewModel.SubjectPositionIndex)
                {
                    TbSubject.SelectionStart = ViewModel.SubjectPositionIndex;

                    // Focus is queued on the UI thread so it runs after the current notification
                    // is handled.
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        TbSubject.Focus();
                    });
                }
            }

            // Same logic as the subject branch, applied to the body text box.
            if (e.PropertyName == nameof(CoreNotificationStudioMessageContentViewModel.TextPositionIndex))
            {
                if (TbText.SelectionStart != viewModel.TextPositionIndex)
                {
                    TbText.SelectionStart = ViewModel.TextPositionIndex;

                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        TbText.Focus();
                    });
                }
            }
        }

        public CoreNotificationStudioMessageContentView()
        {
            InitializeComponent();

            // LocalizationManager.Manager is static, so each view that is constructed replaces the
            // global manager with one that reads this assembly's resources.
            LocalizationManager.Manager = new LocalizationManager
            {
                ResourceManager = Properties.Resources.ResourceManager
            };
        }

        /// <summary>
        /// The other flag is cleared before this one is set, so the two flags are never true at the
        /// same moment. Each setter raises CanInsertTag.
        /// </summary>
        private void OnSubjectGotFocus(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            viewModel.IsTextSelected = false;
            viewModel.IsSubjectSelected = true;
        }

        private void OnTextGotFocus(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            viewModel.IsSubjectSelected = false;
            viewModel.IsTextSelected = true;
        }

        /// <summary>
        /// Writing the caret index raises SubjectPositionIndex. OnViewModelPropertyChanged then
        /// finds the values equal and does nothing.
        /// </summary>
        private void OnSubjectSelectionChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            viewModel.SubjectPositionIndex = TbSubject.SelectionStart;
        }

        private void OnTextSelectionChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            viewModel.TextPositionIndex = TbText.SelectionStart;
        }
    }
}
