/*
 * View model for the single-geofence delete question, carrying the selected geofence name; setting
 * it raises a change notification so the bound view shows the new name.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Geofences.DeleteQuestions
{
    public class DeleteGeofenceQuestionViewModel : ViewModelBase
    {
        #region Private fields

        private string _geofencesName;

        #endregion 

        #region Public property

        /// <summary>
        /// Текущее выделенное название геозоны
        /// </summary>
        public string GeofenceName
        {
            get { return _geofencesName; }
            set
            {
                _geofencesName = value; 
                // Must match the property name for bindings to refresh.
                RaisePropertyChanged("GeofenceName");
            }
        }

        #endregion

        #region Constructor

        public DeleteGeofenceQuestionViewModel()
        {
        }

        #endregion

    }
}
