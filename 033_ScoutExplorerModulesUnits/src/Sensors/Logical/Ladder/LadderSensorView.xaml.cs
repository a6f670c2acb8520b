/*
 * Code-behind for the ladder sensor view. The constructor loads the XAML content, and Model reads
 * or replaces the DataContext, returning null when the DataContext holds some other type.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Ladder
{
    /// <summary>
    /// Логика взаимодействия для LadderSensorView.xaml
    /// </summary>
    public partial class LadderSensorView : UserControl
    {
        public LadderSensorView()
        {
            InitializeComponent();
        }

        public LadderSensorViewModel Model
        {
            get { return DataContext as LadderSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
