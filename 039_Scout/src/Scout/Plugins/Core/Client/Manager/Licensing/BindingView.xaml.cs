/*
 * Code-behind for the binding view. Model is a typed wrapper over DataContext, which yields null
 * unless a BindingViewModel is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    /// <summary>
    /// Interaction logic for BindingView.xaml
    /// </summary>
    public partial class BindingView : UserControl
    {
        public BindingView()
        {
            InitializeComponent();
        }

        public BindingViewModel Model
        {
            get { return this.DataContext as BindingViewModel; }
            set { this.DataContext = value; }
        }
    }
}
