/*
 * Code-behind for the welcome page, exposing its DataContext as a ShareWelcomeViewModel; the
 * getter returns null when the DataContext holds another type.
 */
using System.Windows.Controls;
using ShareWelcomePages;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ScopesWizards
{
	/// <summary>
	/// Interaction logic for WelcomePageView.xaml
	/// </summary>
	public partial class WelcomePageView : UserControl
	{
		public WelcomePageView()
		{
			InitializeComponent();
		}

		internal ShareWelcomeViewModel GetWelcomeViewModel()
		{
			return DataContext as ShareWelcomeViewModel;
		}

		internal void SetWelcomeViewModel(ShareWelcomeViewModel value)
		{
			DataContext = value;
		}
	}
}
