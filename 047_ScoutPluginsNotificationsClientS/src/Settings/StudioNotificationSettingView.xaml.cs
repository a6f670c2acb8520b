/*
 * Code-behind for the notification settings view; its ViewModel property reads and writes the view
 * model through DataContext, so XAML bindings see it.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Settings
{
	/// <summary>
	/// Логика взаимодействия для StudioNotificationSettingView.xaml
	/// </summary>
	public partial class StudioNotificationSettingView : UserControl
	{
		public StudioNotificationSettingView()
		{
			InitializeComponent();
		}	
		internal StudioNotificationSettingViewModel ViewModel
		{
			// Yields null when DataContext is empty or holds another type.
			get { return DataContext as StudioNotificationSettingViewModel; }
			set { DataContext = value; }
		}
	}
}
