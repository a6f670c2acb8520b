/*
 * Code-behind for the finish page view, exposing its DataContext as a typed
 * ExtensionFinishPageViewModel, or null for any other DataContext type.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard
{
	/// <summary>
	/// Interaction logic for ExtensionFinishPageView.xaml
	/// </summary>
	public partial class ExtensionFinishPageView
	{
		public ExtensionFinishPageView()
		{
			InitializeComponent();
		}

		public ExtensionFinishPageViewModel ViewModel
		{
			get
			{
				return DataContext as ExtensionFinishPageViewModel;
			}
			set
			{
				DataContext = value;
			}
		}
	}
}
