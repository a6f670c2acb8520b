/*
 * Code-behind for a WPF user control whose Model property reads and writes the control's
 * DataContext as a CopyMasksDialogViewModel.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    public partial class CopyMasksDialogView : UserControl
    {
        public CopyMasksDialogView()
        {
            InitializeComponent();
        }

        public CopyMasksDialogViewModel Model
        {
            get
            {
                // Yields null when DataContext is unset or holds another type.
                return DataContext as CopyMasksDialogViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
