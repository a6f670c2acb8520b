/*
 * Code-behind for the Taltetix IPS 2.0 settings control; assigning ViewModel sets DataContext,
 * which the XAML bindings read.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.TaltetixIPS_2_0
{
    #region Using Directives

    using System.Windows.Controls;

    #endregion

    public partial class TaltetixIPS_2_0_ProtocolConfigurationView : UserControl
    {
        #region Constructors

        public TaltetixIPS_2_0_ProtocolConfigurationView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public TaltetixIPS_2_0_ProtocolConfigurationViewModel ViewModel
        {
            // Gives null if DataContext was set to some other object.
            get { return DataContext as TaltetixIPS_2_0_ProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
