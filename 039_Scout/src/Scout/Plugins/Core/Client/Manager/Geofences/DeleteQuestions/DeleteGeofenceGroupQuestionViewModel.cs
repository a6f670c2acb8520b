/*
 * View model for the group delete question, holding the selected group name and the number of
 * geofences in it. Each setter stores the value and raises a change notification, so bound view
 * elements refresh.
 */
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Geofences.DeleteQuestions
{
    public class DeleteGeofenceGroupQuestionViewModel : ViewModelBase
    {
        #region Private fields

        private string _geofencesGroupName;
        /// <summary>
        /// Held as text, so the caller formats the count before assigning it.
        /// </summary>
        private string _geofencesCount;

        #endregion 

        #region Public property

        /// <summary>
        /// Текущее выделенное название группы геозон
        /// </summary>
        public string GroupName
        {
            get { return _geofencesGroupName; }
            set
            {
                _geofencesGroupName = value; 
                // The string must match the property name exactly, or bindings on GroupName will
                // not update.
                RaisePropertyChanged("GroupName");
            }
        }

        /// <summary>
        /// Текущее количество геозон в группе
        /// </summary>
        public string GeofencesCount
        {
            get { return _geofencesCount; }
            set
            {
                _geofencesCount = value;
                RaisePropertyChanged("GeofencesCount");
            }
        }

        #endregion

        #region Constructor

        public DeleteGeofenceGroupQuestionViewModel()
            : base()
        {
        }

        #endregion

    }
}
