/*
 * Code-behind for the terminals license configuration view; Model reads and writes DataContext and
 * yields null for any other type.
 */
#region using

using System.Windows.Controls;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
	public partial class TerminalsLicenseConfigurationView : UserControl
	{
		public TerminalsLicenseConfigurationView()
		{
			InitializeComponent();
		}

		public LicenseConfigurationViewModel Model
		{
			get { return DataContext as LicenseConfigurationViewModel; }
			set { DataContext = value; }
		}
	}
}
