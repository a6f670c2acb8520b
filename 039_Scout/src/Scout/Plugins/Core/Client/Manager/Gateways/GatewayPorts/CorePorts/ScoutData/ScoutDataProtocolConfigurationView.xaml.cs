/*
 * WPF control for editing ScoutData settings. Its ViewModel property only wraps DataContext, so
 * assigning it binds the control, and reading it yields null whenever DataContext holds another
 * type.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.ScoutData;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutData
{
	/// <summary>
	/// ScoutDataProtocolConfigurationView.xaml 的交互逻辑
	/// </summary>
	public partial class ScoutDataProtocolConfigurationView : UserControl
	{
		public ScoutDataProtocolConfigurationView()
		{
			InitializeComponent();
		}
		public ScoutDataProtocolConfigurationViewModel ViewModel
		{
			get { return this.DataContext as ScoutDataProtocolConfigurationViewModel; }
			set { this.DataContext = value; }
		}
	}
}
