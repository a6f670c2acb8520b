/*
 * Wraps a unit view model for a driver's list of available units. Most display properties read
 * straight through to the wrapped unit, and only the group text is held here. The unit is fixed by
 * the constructor and cannot be replaced from outside.
 */
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Units;
using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    /// <summary>
    /// Класс  - обертка для UnitViewModel
    /// </summary>
    public class DriverAvailaibleUnitViewModel : ViewModelBase
    {
        private UnitViewModel _unitViewModel;

        public UnitViewModel UnitViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _unitViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {

                _unitViewModel = value;

            }
        }

        /// <summary>
        /// Returns 0 when no unit is wrapped, while the other pass-through properties dereference
        /// the unit and throw on null.
        /// </summary>
        public int UnitId { [MethodImpl(MethodImplOptions.NoInlining)] get { return (UnitViewModel == null ? 0 : UnitViewModel.UnitId); } }
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return UnitViewModel.Name; } }
        public string StateNumber { [MethodImpl(MethodImplOptions.NoInlining)] get { return UnitViewModel.StateNumber; } }
        public string CompositeName { [MethodImpl(MethodImplOptions.NoInlining)] get { return UnitViewModel.CompositeName; } }
        /// <summary>
        /// Black marks a unit with a terminal and gray one without, and each read builds a new
        /// brush.
        /// </summary>
        public Brush TextColor { [MethodImpl(MethodImplOptions.NoInlining)] get { return UnitViewModel.HasTerminal ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.Gray); } }

        private string _groups;
        /// <summary>
        /// Only this property raises change notification; the pass-through values do not.
        /// </summary>
        public string Groups { [MethodImpl(MethodImplOptions.NoInlining)] get { return _groups; } [MethodImpl(MethodImplOptions.NoInlining)] set { _groups = value;  RaisePropertyChanged("Groups"); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriverAvailaibleUnitViewModel(UnitViewModel unit)
        {
            UnitViewModel = unit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Uses the name, then the state number, then an empty string, so a null name with
            // state number "A1" gives "A1".
            return (Name ?? StateNumber) ?? String.Empty;
        }
    }
}
