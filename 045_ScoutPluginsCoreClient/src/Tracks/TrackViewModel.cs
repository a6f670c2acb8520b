/*
 * Wraps a Track for binding, copying its periods, points, empty flag and unit id into properties
 * whose setters raise no notifications. ChangeTrack swaps in a new track and refreshes all
 * bindings at once. The outer area of the points is computed on demand and cached until the track
 * changes. The constructor sets both NeedToCenterMap and NeedToOpenController to true; IsCancelled
 * and the two flags raise PropertyChanged only when their value actually changes.
 */
using System;
using System.Linq;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.Client.Tracks
{
    public class TrackViewModel : ViewModelBase
    {
        private UnitViewModel _unit;
        private bool _isCancelled;
        private TrackDrawOptions _drawOptions;
        private TrackCustomizationInfo _customization;
        /// <summary>
        /// Cached result of OuterArea; null means it has not been computed yet for the current
        /// track.
        /// </summary>
        private Area? _outerArea;
        private bool _needToOpenController;
        private bool _needToCenterMap;

        public TrackViewModel(Track track, UnitViewModel unit)
        {
            SetTrack(track, unit);

            NeedToCenterMap = true;
            NeedToOpenController = true;
        }

        /// <summary>
        /// Shared by the constructor and ChangeTrack. It throws for a null track but accepts a null
        /// unit, and null Periods or Points become empty arrays. Resetting _outerArea makes
        /// OuterArea recompute for the new points.
        /// </summary>
        private void SetTrack(Track track, UnitViewModel unit)
        {
            if (track == null)
            {
                throw new ArgumentNullException("track");
            }

            Track = track;
            _unit = unit;
            _outerArea = null;

            Periods = track.Periods ?? new TrackPeriod[0];
            Points = track.Points ?? new TrackPoint[0];
            IsEmpty = track.IsEmpty;
            UnitId = track.UnitId;
        }

        /// <summary>
        /// SetTrack raises no notifications itself, so all properties are announced together after
        /// every value has been replaced.
        /// </summary>
        public void ChangeTrack(Track track, UnitViewModel unit)
        {
            SetTrack(track, unit);

            RaiseAllPropertiesChanged();
        }

        public virtual UnitViewModel Unit
        {
            get
            {
                return _unit;
            }
            // Raises Unit, UnitName and UnitStateNumber on every set, even when the same unit is
            // assigned again.
            set
            {
                _unit = value;

                RaisePropertyChanged("Unit");
                RaisePropertyChanged("UnitName");
                RaisePropertyChanged("UnitStateNumber");
            }
        }

        /// <summary>
        /// ErrorCode, ErrorText, RequestId and RequestPeriod are plain auto-properties whose
        /// changes raise no notifications.
        /// </summary>
        public StatisticsErrorCode? ErrorCode
        {
            get; set;
        }

        public string ErrorText
        {
            get; set;
        }

        public Track Track
        {
            get; private set;
        }

        public Guid RequestId
        {
            get; set;
        }

        public DateTimeRange RequestPeriod
        {
            get; set;
        }

        public bool IsEmpty
        {
            get; private set;
        }

        public int UnitId
        {
            get; private set;
        }

        public TrackPeriod[] Periods
        {
            get; private set;
        }

        public TrackPoint[] Points
        {
            get; private set;
        }

        public bool IsCancelled
        {
            get
            {
                return _isCancelled;
            }
            set
            {
                if (_isCancelled == value)
                {
                    return;
                }

                _isCancelled = value;

                RaisePropertyChanged("IsCancelled");
            }
        }

        public TrackDrawOptions DrawOptions
        {
            get
            {
                // Creates default draw options on first read, so this property never returns null.
                return _drawOptions ?? (_drawOptions = new TrackDrawOptions());
            }
            protected set
            {
                _drawOptions = value;

                RaisePropertyChanged("DrawOptions");
            }
        }

        public TrackCustomizationInfo Customization
        {
            get
            {
                return _customization;
            }
            set
            {
                _customization = value;

                RaisePropertyChanged("Customization");
            }
        }

        /// <summary>
        /// Computes the area on first read from Area.GetOuterArea over the point locations and
        /// caches it. With no points, null is returned and nothing is cached, so the check repeats
        /// on each read.
        /// </summary>
        public Area? OuterArea
        {
            get
            {
                var outerArea = _outerArea;

                // Points is never null after SetTrack, but the empty-array guard keeps the LINQ
                // call from receiving null.
                var points = Points ?? new TrackPoint[0];

                if (!outerArea.HasValue && points.Length != 0)
                {
                    outerArea = Area.GetOuterArea(points.Select(point => point.Location));

                    _outerArea = outerArea;

                    return outerArea;
                }

                return outerArea;
            }
        }

        public bool NeedToOpenController
        {
            get
            {
                return _needToOpenController;
            }
            set
            {
                if (_needToOpenController == value)
                {
                    return;
                }

                _needToOpenController = value;

                RaisePropertyChanged("NeedToOpenController");
            }
        }

        public bool NeedToCenterMap
        {
            get
            {
                return _needToCenterMap;
            }
            set
            {
                if (_needToCenterMap == value)
                {
                    return;
                }

                _needToCenterMap = value;

                RaisePropertyChanged("NeedToCenterMap");
            }
        }
    }
}
