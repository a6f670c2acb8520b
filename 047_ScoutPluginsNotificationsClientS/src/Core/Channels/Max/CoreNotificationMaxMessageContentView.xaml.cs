/*
 * Keeps the caret position and the active field in step between the two text boxes and the Max
 * message view model. Focus events tell the view model which field, subject or text, is active.
 * Selection changes push each box's caret index into the view model. When the view model changes a
 * position index itself, the matching box's caret moves and focus is requested again. The
 * ViewModel property is the DataContext, and assigning it subscribes to the view model's property
 * changes.
 */
#region

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Telerik.Windows.Controls;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Max
{
	/// <summary>
	/// Interaction logic for CoreNotificationMaxMessageContentView.xaml
	/// </summary>
	public partial class CoreNotificationMaxMessageContentView
	{
        public CoreNotificationMaxMessageContentViewModel ViewModel
        {
			get
			{
				return DataContext as CoreNotificationMaxMessageContentViewModel;
			}
			set
			{
				if (value != null)
				{
					value.PropertyChanged -= OnViewModelPropertyChanged;
				}
				DataContext = value;
				if (value != null)
				{
					// Removing before adding keeps the handler attached only once, even when the
					// same view model is assigned again.
					value.PropertyChanged -= OnViewModelPropertyChanged;
					value.PropertyChanged += OnViewModelPropertyChanged;
                }
			}
		}

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }

            if (e.PropertyName == "SubjectPositionIndex")
            {
                // Comparing first stops a loop: setting SelectionStart fires the selection-changed
                // handler, which writes the same index back and raises this event again, and the
                // values are then equal.
                if (TbSubject.SelectionStart != viewModel.SubjectPositionIndex)
                {
					TbSubject.SelectionStart = ViewModel.SubjectPositionIndex;
	                // Focus is queued to the UI thread rather than taken inline.
	                ThreadExtensions.BeginInvokeInUiThread(() => TbSubject.Focus());
                }
            }
            if (e.PropertyName == "TextPositionIndex")
            {
                if (TbText.SelectionStart != viewModel.TextPositionIndex)
                {
					TbText.SelectionStart = ViewModel.TextPositionIndex;
					ThreadExtensions.BeginInvokeInUiThread(() => TbText.Focus());
				}
			}
        }

		public CoreNotificationMaxMessageContentView()
		{
			InitializeComponent();

			// Each construction replaces the static Telerik localization manager with one that
			// reads this assembly's resources.
			LocalizationManager.Manager = new LocalizationManager() { ResourceManager = Properties.Resources.ResourceManager };
		}

        private void OnSubjectGotFocus(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Only one field is marked active at a time, and this flag decides where the view
            // model inserts tags.
            viewModel.IsTextSelected = false;
            viewModel.IsSubjectSelected = true;
        }

        private void OnTextGotFocus(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.IsSubjectSelected = false;
            viewModel.IsTextSelected = true;
        }

        private void OnSubjectSelectionChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.SubjectPositionIndex = TbSubject.SelectionStart;
        }

        private void OnTextSelectionChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.TextPositionIndex = TbText.SelectionStart;
        }
	}
}
