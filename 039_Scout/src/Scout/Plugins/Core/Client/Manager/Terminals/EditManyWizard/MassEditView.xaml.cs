using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard
{
    public partial class MassEditView : UserControl
    {
        public MassEditView()
        {
            InitializeComponent();
        }

        public MassEditViewModel Model
        {
            get { return DataContext as MassEditViewModel; }
            set { DataContext = value; }
        }
    }
}
