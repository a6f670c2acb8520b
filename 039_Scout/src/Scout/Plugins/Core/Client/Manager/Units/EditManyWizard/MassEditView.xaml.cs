/*
 * Code-behind whose Model property exposes the DataContext as a MassEditViewModel; reading it
 * gives null when the DataContext holds another type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Logika interakcji dla klasy MassEditView.xaml
    /// </summary>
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
