/*
 * Code-behind for the geofence deletion question control. Model reads and writes its DataContext,
 * and the getter returns null when the context holds another type.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController.Questions
{
    public partial class GeofenceDeleteQuestionsView : UserControl
    {
        public GeofenceDeleteQuestionsView()
        {
            InitializeComponent();
        }

        public GeofenceDeleteQuestionsViewModel Model
        {
            get { return DataContext as GeofenceDeleteQuestionsViewModel; }
            set { DataContext = value; }
        }
    }
}
