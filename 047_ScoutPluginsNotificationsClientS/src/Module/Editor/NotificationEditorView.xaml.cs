#region Using Directives

using System.Windows;
using System.Windows.Controls;

using Telerik.Windows.Controls;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor
{
	/// <summary>
	/// Interaction logic for NotificationEditorView.xaml
	/// </summary>
	public partial class NotificationEditorView : UserControl
	{
		#region Public properties

		#region ViewModel

		/// <summary>
		/// Gets and sets the ViewModel
		/// </summary>
		public NotificationEditorViewModel ViewModel
		{
			get
			{
				return DataContext as NotificationEditorViewModel;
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
		public NotificationEditorView()
		{
			InitializeComponent();
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Selects the page bound to the checked button
		/// </summary>
		private void OnChecked(object sender, RoutedEventArgs e)
		{
			// Checked can fire while the template is being built, before DataContext is set, so
			// every cast is guarded.
			if ( ViewModel == null ) return;

			FrameworkElement element = sender as FrameworkElement;
			if ( element == null ) return;

			NotificationEditorPageViewModel page = element.DataContext as NotificationEditorPageViewModel;
			if ( page == null ) return;

			// Setting SelectedPage here also revalidates the editor.
			ViewModel.SelectedPage = page;
		}

		#endregion
	}
}
