/*
 * Code-behind for the recalculation finish page. It loads its XAML and exposes the page's view
 * model through DataContext.
 */
using System.Windows.Controls;
using RecalculationFinish;

namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards
{
    /// <summary>
    /// Interaction logic for FinishPageView.xaml
    /// </summary>
    public partial class FinishPageView : UserControl
    {
        public FinishPageView()
        {
            InitializeComponent();
        }

        internal RecalculationFinishViewModel ViewModel
        {
            get
            {
                // Returns null when DataContext holds any other type, because the as cast does not
                // throw.
                return this.DataContext as RecalculationFinishViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
