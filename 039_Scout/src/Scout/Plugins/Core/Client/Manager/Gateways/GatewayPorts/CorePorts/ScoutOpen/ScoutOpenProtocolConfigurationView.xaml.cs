/*
 * Code-behind for the ScoutOpen settings control, where setting ViewModel feeds the XAML bindings
 * through DataContext.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutOpen
{
    #region Using Directives

    using System.Windows.Controls;

    #endregion

    public partial class ScoutOpenProtocolConfigurationView : UserControl
    {
        #region Constructors

        public ScoutOpenProtocolConfigurationView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public ScoutOpenProtocolConfigurationViewModel ViewModel
        {
            // Returns null when DataContext holds anything other than this view model type.
            get { return DataContext as ScoutOpenProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
