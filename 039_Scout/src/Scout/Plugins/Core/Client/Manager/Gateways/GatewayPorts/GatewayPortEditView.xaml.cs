/*
 * WPF view for a gateway port edit dialog. The constructor loads the XAML and builds settings with
 * the Scout line hidden, and Model reads and writes the DataContext as a GatewayPortEditViewModel.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts
{
	public partial class GatewayPortEditView : UserControl, IDialogView
	{
		#region Private fields

		private readonly DialogViewSetttings mViewSettings;

		#endregion

		#region Construct and destruct

		public GatewayPortEditView()
		{
			InitializeComponent();

			// Built once per view, so ViewSettings always returns this same instance.
			mViewSettings = new DialogViewSetttings
			{
				IsScoutLineVisible = false
			};
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reading yields null whenever the DataContext is not a GatewayPortEditViewModel. Setting
		/// it replaces the DataContext that the XAML bindings resolve against.
		/// </summary>
		public GatewayPortEditViewModel Model { get { return DataContext as GatewayPortEditViewModel; } set { DataContext = value; } }
		public DialogViewSetttings ViewSettings { get { return mViewSettings; } }

		#endregion
	}
}
