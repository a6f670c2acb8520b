/*
 * Dialog view whose view model lives in its DataContext, and which asks the dialog host to hide
 * the scout line and drop the content padding.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SensorSelector
{
	public partial class SensorSelectorView : UserControl, IDialogView
	{
		#region public properties

		internal SensorSelectorViewModel Model
		{ 
			get
			{
				// Yields null when DataContext holds anything else.
				return DataContext as SensorSelectorViewModel;
			}
			set
			{
				DataContext = value;
			}
		}

		#endregion

		#region constructor / methods

		public SensorSelectorView()
		{
			InitializeComponent();
		}

		public DialogViewSetttings ViewSettings
		{
			get
			{
				return new DialogViewSetttings
				{
					IsScoutLineVisible = false,
					ContentSidePadding = 0,
					ContentTopPadding = 0
				};
			}
		}

		#endregion
	}
}
