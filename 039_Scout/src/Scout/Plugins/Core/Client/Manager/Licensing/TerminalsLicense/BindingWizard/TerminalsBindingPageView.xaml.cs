/*
 * Sets the search-box hint text on the page's two checkable trees once XAML initialization has
 * created them, and exposes the DataContext as the page's typed view model.
 */
#region Namespaces

using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Plugins.Core.Client.Manager.Properties;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard
{
    /// <summary>
    /// Interaction logic for TerminalsBindingPageView.xaml
    /// </summary>
    public partial class TerminalsBindingPageView : UserControl
    {
        #region Init

        public TerminalsBindingPageView()
        {
            InitializeComponent();

            // Both trees use the same resource string; this must follow InitializeComponent,
            // because FirstTree and SecondTree are only created there.
            FirstTree.SearchTextBoxEmptyText = Scout.Plugins.Core.Client.Manager.Properties.Resources.ExtensionTerminalBindingPageViewModel_SearchTextBoxEmptyText;
            SecondTree.SearchTextBoxEmptyText = Scout.Plugins.Core.Client.Manager.Properties.Resources.ExtensionTerminalBindingPageViewModel_SearchTextBoxEmptyText;
        }

        public TerminalsBindingPageViewModel ViewModel
        {
            // The as-cast yields null when the DataContext is not set or is another type, rather
            // than throwing.
            get { return DataContext as TerminalsBindingPageViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
