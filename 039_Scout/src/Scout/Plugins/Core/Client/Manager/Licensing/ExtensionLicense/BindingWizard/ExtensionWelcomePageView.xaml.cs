/*
 * Code-behind for the welcome page view, exposing its DataContext as a typed
 * ExtensionWelcomePageViewModel, or null for any other DataContext type.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard
{
	/// <summary>
	/// Interaction logic for ExtensionWelcomePageView.xaml
	/// </summary>
	public partial class ExtensionWelcomePageView
	{
		public ExtensionWelcomePageView()
		{
			InitializeComponent();
		}

		public ExtensionWelcomePageViewModel ViewModel
		{
			get
			{
				return DataContext as ExtensionWelcomePageViewModel;
			}
			set
			{
				DataContext = value;
			}
		}
	}
}
