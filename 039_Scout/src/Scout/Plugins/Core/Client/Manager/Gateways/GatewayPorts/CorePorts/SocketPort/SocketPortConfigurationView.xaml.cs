/*
 * WPF control for socket port settings; assigning ViewModel sets DataContext, which the XAML
 * bindings read, and reading it casts DataContext back, giving null for any other type.
 */
#region using...

using System.Windows;
using System.Windows.Controls;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.SocketPort
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public partial class SocketPortConfigurationView: UserControl
    {
        #region Properties...

        public SocketPortConfigurationViewModel ViewModel
        {
            get { return DataContext as SocketPortConfigurationViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Constructors...

        public SocketPortConfigurationView()
        {
            // Builds the control from its XAML.
            InitializeComponent();
        }

        #endregion
    }
}
