/*
 * WPF control for Navtelecom settings. Its ViewModel property is a typed wrapper over DataContext
 * and reads as null for any other type.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Navtelecom
{
	public partial class NavtelecomProtocolConfigurationView : UserControl
	{
		public NavtelecomProtocolConfigurationView()
		{
			InitializeComponent();
		}
		public NavtelecomProtocolConfigurationViewModel ViewModel
		{
			get { return this.DataContext as NavtelecomProtocolConfigurationViewModel; }
			set { this.DataContext = value; }
		}
	}
}
