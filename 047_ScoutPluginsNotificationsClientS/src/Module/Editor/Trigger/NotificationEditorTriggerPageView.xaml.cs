#region Using Directives

using System.Windows;
using System.Windows.Controls;

using Telerik.Windows.Controls;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Trigger
{
	/// <summary>
	/// Interaction logic for NotificationEditorTriggerPageView.xaml
	/// </summary>
	public partial class NotificationEditorTriggerPageView : UserControl
	{
		#region Public properties

		#region ViewModel

		/// <summary>
		/// Gets and sets the ViewModel
		/// </summary>
		public NotificationEditorTriggerPageViewModel ViewModel
		{
			get
			{
				return DataContext as NotificationEditorTriggerPageViewModel;
			}
			set
			{
				DataContext = value;
			}
		}

		#endregion

		#endregion

		#region Public methods

		/// <summary>
		/// Constructor
		/// </summary>
		public NotificationEditorTriggerPageView()
		{
			InitializeComponent();
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Selects the condition page bound to the checked button
		/// </summary>
		private void OnChecked( object sender, RoutedEventArgs e )
		{
			// Checked can fire before DataContext is set, and the sender's DataContext may be of
			// another type, so both are checked.
			if ( ViewModel == null ) return;

			FrameworkElement element = sender as FrameworkElement;
			if ( element == null ) return;

			NotificationEditorTriggerConditionPageViewModel page = element.DataContext as NotificationEditorTriggerConditionPageViewModel;
			if ( page == null ) return;

			// Setting SelectedPage here also revalidates the trigger page and updates its
			// validation text.
			ViewModel.SelectedPage = page;
		}

		#endregion
	}
}
