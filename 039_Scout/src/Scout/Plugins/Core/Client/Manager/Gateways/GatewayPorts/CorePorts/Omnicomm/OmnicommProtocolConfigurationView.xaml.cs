/*
 * WPF control for editing Omnicomm settings. Its ViewModel property only wraps DataContext, so
 * setting it binds the control, and reading it gives null when DataContext holds another type.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.Omnicomm;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Omnicomm
{
	/// <summary>
	/// OmnicommProtocolConfigurationView.xaml 的交互逻辑
	/// </summary>
	public partial class OmnicommProtocolConfigurationView : UserControl
	{
		public OmnicommProtocolConfigurationView()
		{
			InitializeComponent();
		}
		public OmnicommProtocolConfigurationViewModel ViewModel
		{
			get { return this.DataContext as OmnicommProtocolConfigurationViewModel; }
			set { this.DataContext = value; }
		}
	}
}
