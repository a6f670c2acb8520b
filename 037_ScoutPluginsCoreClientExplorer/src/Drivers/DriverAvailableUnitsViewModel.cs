/*
 * Two view models back a list of units that a driver can choose from.
 * DriverAvailableUnitsViewModel holds the observable list. Each DriverAvailableUnitViewModel wraps
 * one UnitViewModel and forwards its id, names and state number, derives a text colour from the
 * unit's terminal flag, and keeps its own groups string that notifies bindings when it changes.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    /// <summary>
    /// DriverAvailableUnitsViewModel
    /// </summary>
    public class DriverAvailableUnitsViewModel : ViewModelBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriverAvailableUnitsViewModel(ObservableCollection<DriverAvailableUnitViewModel> units = null)
        {
            // A null argument yields a new empty collection, so Units is never null. A collection
            // that is passed in is assigned by reference, so later changes the caller makes to it
            // show in bound lists.
            Units = units ?? new ObservableCollection<DriverAvailableUnitViewModel>();
        }

        /// <summary>
        /// Units to be displayed to choose from
        /// </summary>
        public ObservableCollection<DriverAvailableUnitViewModel> Units
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            // The private setter fixes the collection after construction, so views bind once and
            // then follow item changes through the collection's own notifications.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
    }


    /// <summary>
    /// ViewModel representing unit suitable for onLogin unit assignment
    /// </summary>
    public class DriverAvailableUnitViewModel : ViewModelBase
    {
        /// <summary>
        /// The wrapped unit, which every display property except Groups reads from.
        /// </summary>
        private readonly UnitViewModel _unit;


        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriverAvailableUnitViewModel(UnitViewModel unit)
        {
            _unit = unit;
        }

        /// <summary>
        /// UnitViewModel
        /// </summary>
        public UnitViewModel UnitViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _unit; }
        }

        /// <summary>
        /// Unit Id
        /// </summary>
        public int UnitId
        {
            // Falls back to 0 when no unit is wrapped, whereas the other forwarding properties
            // read the unit directly.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (UnitViewModel == null) ? 0 : UnitViewModel.UnitId; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UnitViewModel.Name; }
        }

        /// <summary>
        /// State number
        /// </summary>
        public string StateNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UnitViewModel.StateNumber; }
        }

        /// <summary>
        /// Combined unit name
        /// </summary>
        public string CompositeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UnitViewModel.CompositeName; }
        }





        /// <summary>
        /// Units without a terminal are greyed out
        /// </summary>
        public Brush TextColor
        {
            // Each read builds a new brush: black when the unit has a terminal and gray when it
            // does not.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UnitViewModel.HasTerminal ? new SolidColorBrush(System.Windows.Media.Colors.Black) : new SolidColorBrush(System.Windows.Media.Colors.Gray); }
        }







        /// <summary>
        /// Backing field for Groups, stored on this wrapper rather than on the wrapped unit.
        /// </summary>
        private string _groups;

        /// <summary>
        /// Groups
        /// </summary>
        public string Groups
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _groups; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _groups = value;
                // Raised on every set, even when the value has not changed, so anything bound to
                // Groups refreshes.
                RaisePropertyChanged("Groups");
            }
        }



        /// <summary>
        /// ToString override
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Falls back from Name to StateNumber and then to an empty string, so the result is
            // never null; for example, a null Name with state number "12" gives "12".
            return Name ?? StateNumber ?? string.Empty;
        }
    }
}
