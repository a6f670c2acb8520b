/*
 * Code-behind for a WPF user control that loads its XAML in the constructor and exposes its
 * DataContext as a typed seat-belt loaders view model through Model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SeatBeltLoaders
{
	/// <summary>
	/// Description of SeatBeltLoadersSensorView.
	/// </summary>
	public partial class SeatBeltLoadersSensorView : UserControl
	{
        public SeatBeltLoadersSensorViewModel Model
        {
            // Returns null when the DataContext holds any other type.
            get { return DataContext as SeatBeltLoadersSensorViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
		/// Constructor.
		/// </summary>
		public SeatBeltLoadersSensorView()
		{
			InitializeComponent();
		}
	}
}
