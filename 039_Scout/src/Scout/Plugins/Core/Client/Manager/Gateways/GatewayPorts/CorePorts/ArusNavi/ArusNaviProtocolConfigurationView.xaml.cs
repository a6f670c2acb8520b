/*
 * Code-behind for the ArusNavi settings view; ViewModel reads and writes DataContext and returns
 * null when DataContext holds anything else.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ArusNavi
{
    public partial class ArusNaviProtocolConfigurationView : UserControl
    {
        public ArusNaviProtocolConfigurationView()
        {
            InitializeComponent();
        }

        public ArusNaviProtocolConfigurationViewModel ViewModel
        {
            get { return DataContext as ArusNaviProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }
    }
}
