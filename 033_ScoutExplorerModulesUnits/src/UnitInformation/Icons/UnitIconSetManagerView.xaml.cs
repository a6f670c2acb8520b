using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.UnitInformation.Icons
{
    /// <summary>
    /// The view for the UnitIconSetManager.
    /// </summary>
    public partial class UnitIconSetManagerView : UserControl
    {
        /// <summary>
        /// The ViewModel associated with this View.
        /// </summary>
        public UnitIconSetManagerViewModel Model
        {
            // Returns null when the DataContext is unset or of another type, so callers must check
            // before use.
            get { return this.DataContext as UnitIconSetManagerViewModel; }
            set { this.DataContext = value; }
        }

        public UnitIconSetManagerView()
        {
            InitializeComponent();
        }

    }
}
