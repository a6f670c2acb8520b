/*
 * Code-behind for the licenses list view. Model wraps DataContext, and double-clicking an
 * organization item header shows the selected license's info when a model is set.
 */
#region using

using System.Windows.Controls;
using System.Windows.Input;
using LicenseScopes;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
	public partial class TerminalLicensesView : UserControl
	{
		public TerminalLicensesView()
		{
			InitializeComponent();
		}

		internal LicenseScopesViewModel Model
		{
			get { return DataContext as LicenseScopesViewModel; }
			set { DataContext = value; }
		}

		private void OrganizationItemHeaderDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (Model != null) Model.ShowSelectedLicenseInfo();
		}
	}
}
