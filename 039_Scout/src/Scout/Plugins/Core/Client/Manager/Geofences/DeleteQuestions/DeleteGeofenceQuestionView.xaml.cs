/*
 * Code-behind for the WPF user control that asks whether to delete a single geofence; its view
 * model is read and written through DataContext.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Geofences.DeleteQuestions
{
    /// <summary>
    /// Логика взаимодействия для DeleteGeofenceQuestionView.xaml
    /// </summary>
    public partial class DeleteGeofenceQuestionView : UserControl
    {
        #region Constructor

        public DeleteGeofenceQuestionView()
        {
            InitializeComponent();
        }

        #endregion

        #region Public property

        public DeleteGeofenceQuestionViewModel Model
        {
            // Null when DataContext holds anything other than this view model.
            get { return DataContext as DeleteGeofenceQuestionViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
