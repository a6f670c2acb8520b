/*
 * Dialog view for editing a gateway instance's terminals; it exposes its DataContext as the typed
 * view model and supplies fixed dialog settings.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    /// <summary>
    /// Interaction logic for TerminalsGatewayInstanceEditView.xaml
    /// </summary>
    public partial class TerminalsGatewayInstanceEditView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings _viewSettings;

        public TerminalsGatewayInstanceEditView()
        {
            InitializeComponent();
            // Built once per view, and the same object is returned on each read; the Scout line is
            // hidden.
            _viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false
            };
        }

        public TerminalsGatewayInstanceEditViewModel Model
        {
            // Returns null when DataContext holds any other type.
            get { return DataContext as TerminalsGatewayInstanceEditViewModel; }
            set { DataContext = value; }
        }

        public DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }
    }
}
