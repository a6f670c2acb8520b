/*
 * A settings editor control whose Model property is simply its DataContext. Reading Model returns
 * null whenever the DataContext holds anything other than a GMapSettingViewModel.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Maps.GMap.Settings
{
	/// <summary>
	/// Interaction logic for GMapSettingView.xaml
	/// </summary>
	public partial class GMapSettingView : UserControl
	{
		public GMapSettingView()
		{
			InitializeComponent();
		}

		public GMapSettingViewModel Model
		{
			get
			{
				return DataContext as GMapSettingViewModel;
			}

			set
			{
				DataContext = value;
			}
		}
	}
}
