/*
 * Code-behind for the binding page view, whose DataContext holds the page's view model;
 * GetViewModel returns null when the DataContext is anything other than an
 * ExtensionBindingPageViewModel.
 */
using ExtensionBindingViewModels;

namespace Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard
{
	/// <summary>
	/// Interaction logic for ExtensionBindingPageView.xaml
	/// </summary>
	public partial class ExtensionBindingPageView
	{
		public ExtensionBindingPageView()
		{
			InitializeComponent();
		}

		internal ExtensionBindingPageViewModel GetViewModel()
		{
			return DataContext as ExtensionBindingPageViewModel;
		}

		internal void SetViewModel(ExtensionBindingPageViewModel value)
		{
			DataContext = value;
		}
	}
}
