/*
 * Holds the geofence deletion question's texts, a plain message and a bold part. Each setter
 * raises a change notification so bound views update.
 */
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController.Questions
{
    public class GeofenceDeleteQuestionsViewModel : ViewModelBase
    {
        private string _messageText;
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                // No equality check is made, so assigning the same text still raises a
                // notification.
                _messageText = value;
                RaisePropertyChanged("MessageText");
            }
        }

        private string _messageBoldText;
        public string MessageBoldText
        {
            get { return _messageBoldText; }
            set
            {
                _messageBoldText = value;
                RaisePropertyChanged("MessageBoldText");
            }
        }
    }
}
