/*
 * Holds a terminal profile's discrete sensors as an editable list and removes a sensor once the
 * user confirms. Setting the profile rebuilds the list from the profile's sensor settings and
 * passes the current edit permission to each item, so the unit must be set before the profile.
 * Edits to the items loaded at construction mark the model changed. Deletion goes through a
 * command that is available only for sensors flagged as removable. It shows a yes/no dialog, and
 * on a yes it removes the sensor from both the displayed list and the profile's settings.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Units.Sensors.DeleteQuestions;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Discrete
{
    public class DiscreteSensorsViewModel : ViewModelBase
    {
        public UnitViewModel Unit { get; private set; }

        private TerminalProfileDto _terminalProfile;

        public TerminalProfileDto TerminalProfile
        {
            get { return _terminalProfile; }
            set
            {
                _terminalProfile = value;
                
                // A null profile gives a null list rather than an empty one. The edit flag is
                // copied into each item here, so a later change in permission does not reach
                // existing items.
                var sensors = _terminalProfile != null ? _terminalProfile.SensorsSettings.Sensors.OfType<DiscreteSensor>().Select(sensor => new DiscreteSensorViewModel(sensor, CanEdit)).ToList() : null;

                Sensors = sensors != null ? new ObservableCollection<DiscreteSensorViewModel>(sensors) : null;
                RaisePropertyChanged("Sensors");
            }
        }

        public DelegateCommand<DiscreteSensorViewModel> DeleteCommand { get; private set; }

        private ObservableCollection<DiscreteSensorViewModel> _sensors;

        public ObservableCollection<DiscreteSensorViewModel> Sensors
        {
            get { return _sensors; }
            set
            {
                _sensors = value;
                RaisePropertyChanged("Sensors");
            }
        }

        public bool IsReadOnly
        {
            get { return !CanEdit; }
        }

        public bool CanEdit
        {
            get { return Unit != null && Unit.CanEdit; }
        }

        public DiscreteSensorsViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile)
        {
            Unit = unit;
            // The unit is assigned first because the profile setter reads CanEdit while building
            // the list.
            TerminalProfile = terminalProfile;
            
            if (Sensors != null)
            {
                foreach (var sensor in Sensors)
                {
                    // Only the sensors present at construction get this handler; items built by a
                    // later profile assignment do not mark the model changed.
                    sensor.PropertyChanged += (s, e) => IsChanged = true;
                }
            }

            DeleteCommand = new DelegateCommand<DiscreteSensorViewModel>(DeleteExecute, CanDelete);
        }
        
        private bool CanDelete(DiscreteSensorViewModel sensor)
        {
            if (sensor == null)
                return false;

            return sensor.IsRemoveable;
        }

        private void DeleteExecute(DiscreteSensorViewModel sensor)
        {
            if (sensor == null)
                return;

            var model = new DeletePhysicalSensorQuestionViewModel(sensor.Name);
            var deleteQuestionView = new DeletePhysicalSensorQuestionView() { Model = model };
            // Removal happens in the dialog callback and only when the result is true; a no or a
            // null result leaves the list and the profile untouched.
            DialogHelper.ShowCustomMessage(Resources.DeleteConfirmationTitle, MessageButtons.YesNo, deleteQuestionView, dialogResult =>
            {
                if (dialogResult == true)
                {
                    var sensors = Sensors;
                    var terminalProfile = TerminalProfile;

                    if (sensors == null)
                        return;

                    if (sensor.Sensor == null)
                        return;

                    if (terminalProfile?.SensorsSettings == null)
                        return;
                    
                    sensors.Remove(sensor);
                    terminalProfile.SensorsSettings.RemoveSensor(sensor.Sensor);
                    IsChanged = true;
                }
            });
        }
    }
}
