/*
 * Code-behind that initializes the unit group source editor and exposes its DataContext as the
 * matching view model, or null when the DataContext holds another type.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.UnitGroups
{
    public partial class UnitGroupSourceSettingView : UserControl
    {
        public UnitGroupSourceSettingView()
        {
            InitializeComponent();
        }

        public UnitGroupSourceSettingViewModel Model
        {
            get { return (DataContext as UnitGroupSourceSettingViewModel); }
            set { DataContext = value; }
        }
    }
}
