/*
 * Code-behind for a WPF user control that asks whether to delete a geofence group; it loads the
 * XAML content and exposes its view model through DataContext.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Geofences.DeleteQuestions
{
    /// <summary>
    /// Логика взаимодействия для DeleteGeofenceGroupQuestionView.xaml
    /// </summary>
    public partial class DeleteGeofenceGroupQuestionView : UserControl
    {
        #region Constructor

        public DeleteGeofenceGroupQuestionView()
        {
            InitializeComponent();
        }

        #endregion

        #region Public property

        public DeleteGeofenceGroupQuestionViewModel Model
        {
            // Returns null when DataContext is unset or holds another type.
            get { return DataContext as DeleteGeofenceGroupQuestionViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
