using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Sensors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ArbitraryAnalog
{
    /// <summary>
    /// Represents an item which is a single parameter needed for the formula of an arbitrary analog sensors formula.
    /// </summary>
    public class FormulaParameterItemVM : ViewModelBase
    {
        /// <summary>
        /// Holds the name of the selected unit sensor.
        /// </summary>
        private string _name;

        /// <summary>
        /// Holds the collection of sensors which are currently available for the selected group. 
        /// </summary>
        private ObservableCollection<SensorViewModel> _availableSensors;

        /// <summary>
        /// Holds the actually selected sensor instance.
        /// </summary>
        private SensorViewModel _selectedSensor;

        /// <summary>
        /// Gets or sets the name of the selected unit sensor.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Raises a notification on every assignment, even when the value is unchanged.
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the collection of sensors which are available for the selected group. 
        /// </summary>
        /// <value>The available sensors.</value>
        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get
            {
                return _availableSensors;
            }
            set
            {
                // Replacing the whole collection notifies the view, but edits to the collection
                // itself are reported by ObservableCollection, not by this property.
                _availableSensors = value;
                RaisePropertyChanged("AvailableSensors");
            }
        }

        /// <summary>
        /// Gets or sets the actually selected sensor instance.
        /// </summary>
        /// <value>The selected sensor.</value>
        public SensorViewModel SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }
            set
            {
                // Reference comparison on SensorViewModel: re-selecting the same instance (e.g.
                // the bound control echoing the current value back) neither raises a notification
                // nor marks the item as changed.
                if (_selectedSensor == value)
                {
                    return;
                }
                _selectedSensor = value;
                RaisePropertyChanged("SelectedSensor");
                // Set only after a real change of selection, so IsChanged never becomes true from
                // merely loading the item. The flag is never reset here; clearing it is left to
                // the owner.
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is edit enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is edit enabled; otherwise, <c>false</c>.</value>
        public bool IsEditEnabled { get; set; }
    }
}
