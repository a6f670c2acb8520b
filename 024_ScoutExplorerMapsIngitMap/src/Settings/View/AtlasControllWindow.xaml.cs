using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Maps.IngitMap.Settings.View
{
	/// <summary>
	/// Interaction logic for AtlasControllWindow.xaml
	/// </summary>
	public partial class AtlasControllWindow : UserControl
	{
		public AtlasControllWindow()
		{
			// Loads the XAML, which declares no child elements.
			InitializeComponent();
		}
	}
}
