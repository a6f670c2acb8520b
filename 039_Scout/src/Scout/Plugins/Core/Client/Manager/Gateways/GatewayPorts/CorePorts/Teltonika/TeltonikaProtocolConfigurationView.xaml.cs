/*
 * Hosts the Teltonika settings layout; its ViewModel property only casts and stores DataContext
 * and keeps no state of its own.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Teltonika
{
    #region Using Directives

    using System.Windows.Controls;

    #endregion

    public partial class TeltonikaProtocolConfigurationView : UserControl
    {
        #region Constructors

        public TeltonikaProtocolConfigurationView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public TeltonikaProtocolConfigurationViewModel ViewModel
        {
            // A DataContext of any other type reads back as null.
            get { return DataContext as TeltonikaProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
