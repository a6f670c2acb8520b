/*
 * WPF control for ScoutBeacon settings; its ViewModel property only casts and assigns DataContext,
 * which feeds the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutBeacon
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public partial class ScoutBeaconProtocolConfigurationView: UserControl
    {
        #region Constructors...

        public ScoutBeaconProtocolConfigurationView()
        {
            // Loads the XAML markup that defines the control's content.
            InitializeComponent();
        }

        #endregion


        #region Properties...

        public ScoutBeaconProtocolConfigurationViewModel ViewModel
        {
            // Null when DataContext holds any other type.
            get { return DataContext as ScoutBeaconProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
