/*
 * Code-behind for the overwrite-masks dialog, exposing its DataContext as a typed view model.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    /// <summary>
    /// Interaction logic for OverwriteMasksDialogView.xaml
    /// </summary>
    public partial class OverwriteMasksDialogView : UserControl
    {
        public OverwriteMasksDialogView()
        {
            InitializeComponent();
        }

        public OverwriteMasksDialogViewModel Model
        {
            // Returns null when DataContext holds another type.
            get { return DataContext as OverwriteMasksDialogViewModel; }
            set { DataContext = value; }
        }
    }
}
