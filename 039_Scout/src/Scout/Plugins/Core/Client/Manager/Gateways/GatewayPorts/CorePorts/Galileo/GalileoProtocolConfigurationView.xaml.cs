/*
 * WPF control for editing Galileo settings. Its ViewModel property only wraps DataContext, so
 * setting it binds the control, and reading it gives null when DataContext holds another type.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.Omnicomm;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Galileo
{
	/// <summary>
	/// GalileoProtocolConfigurationView.xaml 的交互逻辑
	/// </summary>
	public partial class GalileoProtocolConfigurationView : UserControl
	{
		public GalileoProtocolConfigurationView()
		{
			InitializeComponent();
		}
		public GalileoProtocolConfigurationViewModel ViewModel
		{
			get { return this.DataContext as GalileoProtocolConfigurationViewModel; }
			set { this.DataContext = value; }
		}
	}
}
