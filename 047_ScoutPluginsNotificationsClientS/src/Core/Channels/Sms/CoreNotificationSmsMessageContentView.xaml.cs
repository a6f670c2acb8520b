/*
 * Keeps the SMS text box caret and the view model's TextPositionIndex in step, in both directions.
 * When the user moves the selection, the caret index is written to the view model. When the view
 * model changes TextPositionIndex, for example after a tag is inserted, the caret is moved there
 * and the text box is refocused. The view model is reached through DataContext, so the view holds
 * no separate reference to it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Sms;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Sms
{
    /// <summary>
    /// Interaction logic for CoreNotificationSmsMessageContentView.xaml
    /// </summary>
    public partial class CoreNotificationSmsMessageContentView
    {
        public CoreNotificationSmsMessageContentViewModel ViewModel
        {
            get { return DataContext as CoreNotificationSmsMessageContentViewModel; }

            set
            {
                // Unsubscribing before subscribing means assigning the same view model twice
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

        public CoreNotificationSmsMessageContentView()
        {
            InitializeComponent();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = ViewModel;
            if(viewModel == null)
                return;

            // The inequality check breaks the loop in which setting SelectionStart raises a
            // selection change, which writes the index back and raises this event again. The
            // second time the values match, so nothing happens.
            if(e?.PropertyName == nameof(CoreNotificationSmsMessageContentViewModel.TextPositionIndex) &&
               TbText != null &&
               TbText.SelectionStart != viewModel.TextPositionIndex)
            {
                TbText.SelectionStart = ViewModel?.TextPositionIndex ?? 0;

                // Focus is queued on the UI thread instead of being set inline, so it runs after
                // the current change notification is handled.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    TbText.Focus();
                });
            }
        }

        private void OnTextSelectionChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
                return;

            // A missing text box reports position 0.
            viewModel.TextPositionIndex = TbText?.SelectionStart ?? 0;
        }
    }
}
