#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario
{
	/// <summary>
	/// Interaction logic for NotificationEditorMessageCreateView.xaml
	/// </summary>
	public partial class NotificationEditorMessageCreateView : UserControl
	{
		#region Public properties

		#region ViewModel

		/// <summary>
		/// Gets and sets the ViewModel
		/// </summary>
		public NotificationEditorMessageCreateViewModel ViewModel
		{
			get
			{
				return DataContext as NotificationEditorMessageCreateViewModel;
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
		public NotificationEditorMessageCreateView()
		{
			InitializeComponent();
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Selects the channel bound to the checked button
		/// </summary>
		private void OnChecked( object sender, RoutedEventArgs e )
		{
			// Checked can fire before DataContext is set, and only a channel item's DataContext is
			// accepted.
			if ( ViewModel == null ) return;

			FrameworkElement element = sender as FrameworkElement;
			if ( element == null ) return;

			NotificationEditorChannelViewModel page = element.DataContext as NotificationEditorChannelViewModel;
			if ( page == null ) return;

			// Selection is only ever set here; unchecking a button does not clear it.
			ViewModel.SelectedChannel = page;
		}

		#endregion
	}
}
