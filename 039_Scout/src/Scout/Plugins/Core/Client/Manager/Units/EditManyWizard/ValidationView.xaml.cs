using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Interaction logic for ValidationView.xaml
    /// </summary>
    public partial class ValidationView : UserControl
    {
        public ValidationView()
        {
            InitializeComponent();
        }

        public ValidationViewModel Model
        {
            get { return DataContext as ValidationViewModel; }
            set { DataContext = value; }
        }
    }
}
