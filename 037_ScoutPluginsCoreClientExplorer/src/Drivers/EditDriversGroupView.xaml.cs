/*
 * Dialog view for editing a drivers group. Model is typed access to DataContext and returns null
 * when the DataContext holds something else.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
	public partial class EditDriversGroupView : UserControl, IDialogView
	{
		private readonly DialogViewSetttings _viewSetttings;
		 
		public EditDriversGroupView()
		{
			InitializeComponent();
			// These dialog settings are created once and returned unchanged by ViewSettings.
			_viewSetttings = new DialogViewSetttings {IsScoutLineVisible = true};
		}

		public EditDriversGroupViewModel Model
		{
			get { return DataContext as EditDriversGroupViewModel; }
			set { DataContext = value; }
		}

		public DialogViewSetttings ViewSettings { get { return _viewSetttings; } }
	}
}
