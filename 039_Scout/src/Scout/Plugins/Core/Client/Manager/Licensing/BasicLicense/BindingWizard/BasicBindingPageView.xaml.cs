/*
 * Code-behind for the binding page: it sets the same search placeholder text on both trees and
 * exposes its view model through DataContext.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard
{
    using System.Windows.Controls;
    using Scout.Plugins.Core.Client.Manager.Properties;

    public partial class BasicBindingPageView : UserControl
    {
        public BasicBindingPageView()
        {
            this.InitializeComponent();

            this.FirstTree.SearchTextBoxEmptyText = Properties.Resources.BasicBindingPageViewModel_SearchTextBoxEmptyText;
            this.SecondTree.SearchTextBoxEmptyText = Properties.Resources.BasicBindingPageViewModel_SearchTextBoxEmptyText;
        }

        public BasicBindingPageViewModel ViewModel
        {
            get
            {
                // Returns null when DataContext is not a BasicBindingPageViewModel, for example
                // when it is inherited from a parent element.
                return this.DataContext as BasicBindingPageViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
