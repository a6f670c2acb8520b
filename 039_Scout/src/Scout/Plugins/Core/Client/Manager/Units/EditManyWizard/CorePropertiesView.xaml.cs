/*
 * Hosts the core-properties editor control and exposes its view model as Model, which reads and
 * writes DataContext; reading returns null when DataContext holds another type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
    /// <summary>
    /// Interaction logic for CorePropertiesView.xaml
    /// </summary>
    public partial class CorePropertiesView : UserControl
    {
        public CorePropertiesView()
        {
            InitializeComponent();
        }

        public CorePropertiesViewModel Model
        {
            get { return DataContext as CorePropertiesViewModel; }
            set { DataContext = value; }
        }
    }
}
