/*
 * Code-behind user control that exposes its DataContext as a typed ViewModel property.
 */
using System.Windows.Controls;
using Scout.Explorer.Modules.Units.TerminalInformation;

namespace Scout.Explorer.Modules.Units.TerminalInformation
{
    public partial class TerminalInformationView : UserControl
    {
        public TerminalInformationViewModel ViewModel
        {
            // Yields null when DataContext is unset or holds another type.
            get { return DataContext as TerminalInformationViewModel; }
            set { DataContext = value; }
        }

        public TerminalInformationView()
        {
            InitializeComponent();
        }
    }
}
