/*
 * Code-behind for the Adm settings view; ViewModel is a typed wrapper over DataContext and returns
 * null for any other data context.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Adm
{
    public partial class AdmProtocolConfigurationView
    {
        public AdmProtocolConfigurationView()
        {
            InitializeComponent();
        }

        public AdmProtocolConfigurationViewModel ViewModel
        {
            get { return DataContext as AdmProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }
    }
}
