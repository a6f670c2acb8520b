/*
 * Holds the ordered list of picked map locations and derives the path length and enclosed area
 * from it for display. Every change to the list raises change notices. On each read, bound text is
 * recomputed through DistanceMeasureModel from a fresh copy of the list. Two commands remove the
 * last point or clear all, and each raises its own event so the owner can update the map drawings.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.DistanceMeasure.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Geo;

namespace Scout.Explorer.Modules.DistanceMeasure
{
    public class DistanceMeasureViewModel : ViewModelBase
    {
        private ObservableCollection<Location> _locations;
        private string _title;
        private DelegateCommand _removeLastLocationCommand;
        private DelegateCommand _clearLocationsCommand;
        private System.EventHandler<LocationEventArgs> _locationRemoved;
        private System.EventHandler _cleared;

        public ObservableCollection<Location> Locations
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _locations; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _locations = value; }
        }

        /// <summary>
        /// Path length in metres, recomputed on each read from a copy of the list; with fewer than
        /// two points it is 0.
        /// </summary>
        public double Distance => DistanceMeasureModel.GetDistance(Locations.ToList());

        public string DistanceText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var distance = Distance;
                // Values of 1000 m and above are shown in kilometres: 1523.4 becomes 1.5234 with
                // the kilometre unit, while 999.9 stays in metres. The number uses the current
                // culture's format.
                return distance >= 1000
                    ? string.Format("{0} {1}", distance / 1000, Resources.UnitKilometeres)
                    : string.Format("{0} {1}", distance, Resources.UnitMeteres);
            }
        }

        public double Square => DistanceMeasureModel.GetSquare(Locations.ToList());

        public string SquareText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var square = Square;
                // From one million square metres on, the area is shown in square kilometres, so
                // 2500000 becomes 2.5.
                return square >= 1000000
                    ? string.Format("{0} {1}", square / 1e+6, Resources.UnitSquareKilometers)
                    : string.Format("{0} {1}", square, Resources.UnitSquareMeters);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DistanceMeasureViewModel()
        {
            Locations = new ObservableCollection<Location>();
            // Every add, remove or clear raises change notices for the list, the distance and the
            // area values.
            Locations.CollectionChanged += (s, e) =>
            {
                RaisePropertyChanged(nameof(Locations));
                RaisePropertyChanged(nameof(Distance));
                RaisePropertyChanged(nameof(Square));
                RaisePropertyChanged(nameof(DistanceText));
                RaisePropertyChanged(nameof(SquareText));
            };
            RemoveLastLocationCommand = new DelegateCommand(RemoveLastCommandExecute);
            ClearCommand = new DelegateCommand(ClearCommandExecute);
            // The title comes from the module's resources and becomes the dialog window header.
            Title = Resources.Module_Title;
        }

        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _title; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _title = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLocation(Location location)
        {
            // Unlike the commands, adding raises no event of its own; only the collection notices
            // fire.
            Locations.Add(location);
        }

        /// <summary>
        /// Clears without raising Cleared, so map drawings are left for the caller to remove.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearLocations()
        {
            Locations.Clear();
        }

        public DelegateCommand RemoveLastLocationCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _removeLastLocationCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _removeLastLocationCommand = value; }
        }

        public DelegateCommand ClearCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _clearLocationsCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _clearLocationsCommand = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RemoveLastCommandExecute()
        {
            // Does nothing on an empty list, so no event is raised.
            if (Locations.Count == 0) return;
            var result = Locations.Last();
            Locations.Remove(result);
            // Raised after the removal and carries the removed location, so a handler can erase
            // that one point from the map.
            _locationRemoved?.Invoke(
                this,
                new LocationEventArgs(result, 0, 0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClearCommandExecute()
        {
            Locations.Clear();
            // Listeners hear Cleared after the list is already empty.
            _cleared?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Explicit accessors store handlers in the private field that the commands invoke.
        /// </summary>
        public event System.EventHandler<LocationEventArgs> LocationRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { _locationRemoved += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { _locationRemoved -= value; }
        }

        public event System.EventHandler Cleared
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { _cleared += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { _cleared -= value; }
        }
    }
}
