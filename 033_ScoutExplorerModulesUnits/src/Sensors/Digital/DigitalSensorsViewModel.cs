/*
 * Presents the digital sensors of a terminal profile as an editable list for one unit. Setting
 * TerminalProfile keeps only the profile's DigitalSensor entries, wraps each one in a
 * DigitalSensorViewModel with the unit's edit right, and replaces Sensors. Deleting goes through
 * DeleteCommand: CanDelete allows only removable rows, and DeleteExecute asks for confirmation in
 * a dialog before removing the sensor from both the list and the profile. Property changes on the
 * sensors built at construction, and every confirmed delete, set IsChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Units.Sensors.DeleteQuestions;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Message = Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Digital
{
    public class DigitalSensorsViewModel : ViewModelBase
    {
        private Scout.Plugins.Core.Client.Units.UnitViewModel _unit;

        /// <summary>
        /// Gets the unit.
        /// </summary>
        public UnitViewModel Unit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _unit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _unit = value; }
        }

        private TerminalProfileDto _terminalProfile;

        /// <summary>
        /// Gets or sets the terminal profile.
        /// </summary>
        /// <value>
        /// The terminal profile.
        /// </value>
        public TerminalProfileDto TerminalProfile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _terminalProfile; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _terminalProfile = value;
                // A null profile yields null items and so a null Sensors; CanEdit is read here, so
                // Unit must already be set for the items to be editable.
                var items = _terminalProfile?.SensorsSettings.Sensors.OfType<DigitalSensor>().Select(x => new DigitalSensorViewModel(x, CanEdit)).ToList();
                Sensors = items != null ? new ObservableCollection<DigitalSensorViewModel>(items) : null;
                RaisePropertyChanged("Sensors");
            }
        }

        private ObservableCollection<DigitalSensorViewModel> _sensors;

        /// <summary>
        /// Gets or sets the sensors.
        /// </summary>
        /// <value>
        /// The sensors.
        /// </value>
        public ObservableCollection<DigitalSensorViewModel> Sensors
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sensors; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _sensors = value;
                RaisePropertyChanged("Sensors");
            }
        }

        /// <summary>
        /// get if the terminal is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !CanEdit; }
        }

        public bool CanEdit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Unit != null && Unit.CanEdit; }
        }

        private DelegateCommand<DigitalSensorViewModel> _deleteCommand;

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        public DelegateCommand<DigitalSensorViewModel> DeleteCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _deleteCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _deleteCommand = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalSensorsViewModel" /> class.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="terminalProfile">The terminal profile.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DigitalSensorsViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile)
        {
            Unit = unit;
            // Order matters: Unit is assigned first because the TerminalProfile setter reads
            // CanEdit; if the two were swapped, every sensor would be built with canEdit false and
            // none could be removed.
            TerminalProfile = terminalProfile;

            if (Sensors != null)
            {
                foreach (var sensor in Sensors)
                {
                    // Any property change raised by one of these sensors marks this view model as
                    // changed.
                    sensor.PropertyChanged += SensorPropertyChanged;
                }
            }

            // CanDelete gates the command, so the view's CanExecute call applies the removable
            // rule.
            DeleteCommand = new DelegateCommand<DigitalSensorViewModel>(DeleteExecute, CanDelete);
        }

        /// <summary>
        /// Determines whether this instance can delete the specified sensor.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can delete] the specified sensor; otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanDelete(DigitalSensorViewModel sensor)
        {
            if (sensor == null)
            {
                return false;
            }

            // IsRemoveable is true only when the sensor is disabled and editable; for example,
            // IsEnabled false with CanEdit true gives true, and IsEnabled true gives false.
            return sensor.IsRemoveable;
        }

        /// <summary>
        /// Deletes the execute.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteExecute(DigitalSensorViewModel sensor)
        {
            if (sensor == null)
            {
                return;
            }

            // The confirmation view shows the sensor's name; the dialog's callback does the
            // removal.
            var viewModel = new DeletePhysicalSensorQuestionViewModel(sensor.Name);
            var view = new DeletePhysicalSensorQuestionView { Model = viewModel };

            DialogHelper.ShowCustomMessage(Resources.DeleteConfirmationTitle, Message.MessageButtons.OKCancel, view, dialogResult =>
            {
                // dialogResult is a nullable bool and only true proceeds; false or null leaves
                // both the list and the profile unchanged.
                if (dialogResult == true)
                {
                    // Sensors and TerminalProfile are read when the dialog closes, not when it
                    // opened, and are copied to locals so the null checks and the removal use the
                    // same instances.
                    var sensors = Sensors;
                    var profile = TerminalProfile;

                    if (sensors == null)
                        return;

                    if (sensor.Sensor == null)
                        return;

                    if (profile?.SensorsSettings == null)
                        return;

                    // Removing from the observable collection updates the grid, removing from
                    // SensorsSettings changes the profile data itself, and IsChanged records the
                    // edit.
                    sensors.Remove(sensor);
                    profile.SensorsSettings.RemoveSensor(sensor.Sensor);
                    IsChanged = true;
                }
            });
        }

        /// <summary>
        /// Sensors the property changed.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SensorPropertyChanged(object s, PropertyChangedEventArgs e)
        {
            // Ignores which property changed; any change counts as an edit.
            IsChanged = true;
        }
    }
}
