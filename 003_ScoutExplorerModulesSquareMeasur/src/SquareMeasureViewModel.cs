/*
 * Holds the points of the area being measured, the computed area and an undo history for the
 * measuring window. The points live in a GeozoneArea, and setting them refreshes bindings but does
 * not recompute the area. The area is recomputed only by UpdateSquare, on a background task where
 * earlier runs are cancelled and stale results ignored. SaveLocationsInHistory snapshots the
 * points and the cancel command restores and pops the last snapshot. Clear starts a new empty
 * area; clear and cancel each raise an event so the owner can clear or redraw the map layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Explorer.Modules.SquareMeasure.Layer.Styles;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;
using Scout.Platform.Library.Collections;

namespace Scout.Explorer.Modules.SquareMeasure
{
    public class SquareMeasureViewModel : ViewModelBase
    {
        #region Events

        public event EventHandler Cleared;
        public event EventHandler ActionCanceled;

        #endregion

        /// <summary>
        /// Starts with an empty Measure area, so Clear is disabled and Square stays 0 until the
        /// first recalculation.
        /// </summary>
        public SquareMeasureViewModel()
        {
            CancelActionCommand = new DelegateCommand(CancelActionCommandExecute, CancelActionCommandCanExecute);
            ClearCommand = new DelegateCommand(ClearCommandExecute, ClearCommandCanExecute);
            _area = new GeozoneArea(GeozoneType.Measure);
            Locations = new Location[0];
            Title = Properties.Resources.Module_Title;
        }

        private bool ClearCommandCanExecute()
        {
            return Locations != null && Locations.Length != 0;
        }

        private bool CancelActionCommandCanExecute()
        {
            // Enabled only while a snapshot exists; it is re-evaluated whenever a snapshot is
            // saved or restored.
            return _history?.Count > 0;
        }

        #region Public Properties

        private readonly List<Location[]> _history = new List<Location[]>();

        /// <summary>
        /// Setting also raises changes for Square and SquareText, but these keep their old value
        /// until UpdateSquare finishes.
        /// </summary>
        public Location[] Locations
        {
            get { return _area?.Locations ?? new Location[0]; }
            set
            {
                if (_area == null)
                    return;
                _area.Locations = value;
                RaisePropertyChanged(nameof(Locations));
                RaisePropertyChanged(nameof(Square));
                RaisePropertyChanged(nameof(SquareText));
                ClearCommand?.RaiseCanExecuteChanged();
            }
        }

        private double? _square = 0;

        public double? Square
        {
            get { return _square; }
        }

        /// <summary>
        /// Recomputes the area off the UI thread. Each call stamps itself with the current time and
        /// cancels the previous token, and only a result whose stamp is still the latest gets
        /// applied, so quick successive edits show only the last area. IsBusy stays true until such
        /// a result arrives.
        /// </summary>
        public void UpdateSquare()
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                var timestamp = DateTime.Now;
                _updateSquareTimestamp = timestamp;
                try
                {
                    _cancellation?.Cancel();
                }
                catch (Exception)
                {
                }

                IsBusy = true;
                var cancellation = new CancellationTokenSource();
                _cancellation = cancellation;
                Task<double?>.Factory.StartNew(() =>
                {
                    try
                    {
                        // Reads the points when the task runs; any exception becomes a null area,
                        // which shows as empty text.
                        return SquareMeasureModel.GetSquareHa(new ReadOnlyList<Location>(Locations), cancellation.Token);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }, cancellation.Token).ContinueWith<double?>(task =>
                {
                    // Applied back on the UI thread. The continuation never runs for a cancelled
                    // token, and a cancelled or faulted task or a stale stamp leaves Square as it
                    // was.
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        if (_updateSquareTimestamp == timestamp && task != null && task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
                        {
                            _square = task.Result;
                            RaisePropertyChanged(nameof(Square));
                            RaisePropertyChanged(nameof(SquareText));
                            IsBusy = false;
                        }
                    });
                    return null;
                }, cancellation.Token);
            });
        }

        public string SquareText
        {
            get
            {
                var square = Square;
                // A null area gives empty text; otherwise one decimal place and the unit, so
                // 12.345 shows as 12.3 followed by the unit text.
                if (square == null)
                    return "";
                return $"{square:0.0} {Properties.Resources.SquareMeasureViewModel_SquareText_Unit_Ha}";
            }
        }

        public Area? OuterArea
        {
            get { return _area?.OuterArea; }
            set
            {
                if (_area == null)
                    return;
                _area.OuterArea = value;
                // Only the corner properties are notified; OuterArea itself raises no change.
                RaisePropertyChanged(nameof(SouthEast));
                RaisePropertyChanged(nameof(NorthWest));
            }
        }

        public Location NorthWest
        {
            get
            {
                // With no outer area set, default(Area) supplies the corner values.
                Area a = OuterArea ?? default(Area);
                return new Location(a.NorthLatitude, a.WestLongitude);
            }
            set
            {
                if (_area == null)
                    return;
                Area a = _area.OuterArea ?? default(Area);
                // Keeps the south-east corner, replaces the north-west one and marks the model
                // changed.
                _area.OuterArea = new Area(value.Latitude, value.Longitude, a.SouthLatitude, a.EastLongitude);
                IsChanged = true;
                RaisePropertyChanged(nameof(NorthWest));
            }
        }

        public Location SouthEast
        {
            get
            {
                Area a = OuterArea ?? default(Area);
                return new Location(a.SouthLatitude, a.EastLongitude);
            }
            set
            {
                if (_area == null)
                    return;
                Area a = OuterArea ?? default(Area);
                // Keeps the north-west corner, replaces the south-east one and marks the model
                // changed.
                _area.OuterArea = new Area(a.NorthLatitude, a.WestLongitude, value.Latitude, value.Longitude);
                IsChanged = true;
                RaisePropertyChanged(nameof(SouthEast));
            }
        }

        public SquareMeasureStyle SquareMeasureStyle { get; } = SquareMeasureStyle.Default;

        #endregion

        #region Commands

        public string Title { get; }
        public DelegateCommand CancelActionCommand { get; }

        public DelegateCommand ClearCommand { get; }

        #endregion

        #region Private Command Executors

        private void CancelActionCommandExecute()
        {
            CancelAction();
        }

        private void ClearCommandExecute()
        {
            // A new area object drops the outer area as well as the points. The undo history is
            // kept, so the cancel command can still bring back points saved before the clear.
            _area = new GeozoneArea(GeozoneType.Measure);
            Locations = new Location[0];
            Cleared?.Invoke(this, EventArgs.Empty);
            // With no points, the recalculation yields 0.
            UpdateSquare();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the current points unless they equal the last snapshot element by element, so
        /// repeated saves of unchanged points add nothing. With an empty history the points are
        /// added whatever they are.
        /// </summary>
        public void SaveLocationsInHistory()
        {
            Location[] lastMemento = _history?.Count > 0 ? _history[_history.Count - 1] : null;
            if (lastMemento == null || _area?.Locations != null && !_area.Locations.SequenceEqual(lastMemento))
            {
                _history?.Add(_area?.Locations);
            }
            CancelActionCommand?.RaiseCanExecuteChanged();
        }

        private void CancelAction()
        {
            Location[] lastMemento = _history?.Count > 0 ? _history[_history.Count - 1] : null;
            // With no snapshot the points are emptied instead; with one, it is restored, removed
            // and the area recomputed. ActionCanceled fires in both cases.
            Locations = lastMemento ?? new Location[0];
            if (lastMemento != null)
            {
                _history.RemoveAt(_history.Count - 1);
                UpdateSquare();
            }
            CancelActionCommand?.RaiseCanExecuteChanged();
            OnActionCanceled();
        }

        /// <summary>
        /// False when no area object exists.
        /// </summary>
        public bool Contains(Location location)
        {
            return _area?.Contains(location) ?? false;
        }

        private CancellationTokenSource _cancellation;
        /// <summary>
        /// Stamp of the latest UpdateSquare request; the continuation compares against it to drop
        /// stale results.
        /// </summary>
        private DateTime? _updateSquareTimestamp;

        #endregion

        #region Protected Methods

        protected virtual void OnActionCanceled()
        {
            ActionCanceled?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Private members

        private GeozoneArea _area;

        #endregion
    }
}
