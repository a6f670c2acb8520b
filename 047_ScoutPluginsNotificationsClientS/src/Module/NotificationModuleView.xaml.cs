/*
 * Code-behind for the module's user control, whose view model is held in its DataContext.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Module
{
	/// <summary>
	/// Interaction logic for NotificationModuleView.xaml
	/// </summary>
	public partial class NotificationModuleView : UserControl
	{
		public NotificationModuleView()
		{
			InitializeComponent();
		}

		internal NotificationModuleViewModel ViewModel
		{
			// Returns null when DataContext holds anything other than this view model type.
			get { return DataContext as NotificationModuleViewModel; }
			set { DataContext = value; }
		}
	}
}
