namespace Scout.Plugins.Core.Client.Tracks
{
	using System;
	using System.Linq;

	using Scout.Infrastructure;
	using Scout.Infrastructure.Client;
	using Scout.Infrastructure.Geo;
	using Scout.Plugins.Core.Client.Tracks.Customization;
	using Scout.Plugins.Core.Client.Units;
	using Scout.Plugins.Core.CoreStatistics.Stp;
	using Scout.Plugins.Core.Statistics;

	/// <summary>
	/// View model to represent track
	/// </summary>
	public class TrackViewModel : ViewModelBase
	{
		/// <summary>
		/// Source unit view model
		/// </summary>
		private UnitViewModel _unit;

		private bool _isCancelled;
		
		/// <summary>
		/// Draw settings for track
		/// </summary>
		private TrackDrawOptions _drawOptions;

		/// <summary>
		/// Track customization
		/// </summary>
		private TrackCustomizationInfo _customization;

		/// <summary>
		/// Outer railing area of track
		/// </summary>
		private Area? _outerArea;

		/// <summary>
		/// Check this flag to show track controller
		/// </summary>
		private bool _needToOpenController;

		/// <summary>
		/// Check this flag to center track at the map
		/// </summary>
		private bool _needToCenterMap;

		/// <summary>
		/// Ctor. Creates view model from track model and unit view model
		/// </summary>
		public TrackViewModel(Track track, UnitViewModel unit) {
			// SetTrack runs before the flags are set, so a null track throws before any change
			// notification is raised.
			SetTrack(track, unit);
			NeedToCenterMap = true;
			NeedToOpenController = true;
		}

		/// <summary>
		/// Sets track and perform initialization
		/// </summary>
		/// <param name="track">Track to set</param>
		/// <param name="unit">Track unit view model to set</param>
		private void SetTrack(Track track, UnitViewModel unit) {
			if (track == null) {
				throw new ArgumentNullException("track");
			}
			
			// The cached outer area is reset here because it was computed from the previous
			// track's points.
			Track = track;
			_unit = unit;
			_outerArea = null;

			// Null periods or points become empty arrays, so bindings and OuterArea never see null
			// collections.
			Periods = track.Periods ?? new TrackPeriod[0];
			Points = track.Points ?? new TrackPoint[0];
			IsEmpty = track.IsEmpty;
			UnitId = track.UnitId;
		}

		/// <summary>
		/// Changes track <see cref="TrackViewModel"/>:<br />
		///  1. Changes track model;<br />
		///  2. Invokes update models.
		/// </summary>
		/// <param name="track">New track</param>
		/// <param name="unit">Track unit view model</param>
		public void ChangeTrack(Track track, UnitViewModel unit) {
			SetTrack(track, unit);
			// Every dependent property may have changed with the new track, so a single
			// notification refreshes them all instead of one per property.
			RaiseAllPropertiesChanged();
		}

		#region Properties

		/// <summary>
		/// Gets source unit view model
		/// </summary>
		public virtual UnitViewModel Unit {
			get { return _unit; }
			// UnitName and UnitStateNumber are also notified, since bindings to them depend on the
			// unit being replaced.
			set {
				_unit = value;
				RaisePropertyChanged("Unit");
				RaisePropertyChanged("UnitName");
				RaisePropertyChanged("UnitStateNumber");
			}
		}

		/// <summary>
		/// The error code.
		/// </summary>
		public StatisticsErrorCode? ErrorCode { get; set; }

		/// <summary>
		/// The error text.
		/// </summary>
		public string ErrorText { get; set; }

		/// <summary>
		/// Gets source track
		/// </summary>
		public Track Track {
			get; private set;
		}

		public Guid RequestId {
			get; set;
		}

		public DateTimeRange RequestPeriod {
			get; set;
		}

		/// <summary>
		/// Gets a flag that track is empty (track's points are empty)
		/// </summary>
		public bool IsEmpty {
			get; private set;
		}

		/// <summary>
		/// Gets track unit's id
		/// </summary>
		public int UnitId {
			get; private set;
		}

		/// <summary>
		/// Gets track's periods
		/// </summary>
		public TrackPeriod[] Periods {
			get; private set;
		}

		/// <summary>
		/// Gets track's points
		/// </summary>
		public TrackPoint[] Points {
			get; private set;
		}

		/// <summary>
		/// Gets or sets value indicating whether this track is cancelled.
		/// </summary>
		public bool IsCancelled {
			get { return _isCancelled; }
			set
			{
				if (_isCancelled != value)
				{
					_isCancelled = value;
					RaisePropertyChanged("IsCancelled");
				}
			}
		}

		/// <summary>
		/// Gets draw options for track
		/// </summary>
		public TrackDrawOptions DrawOptions
		{
			get
			{
				// The options are created on first read, so this getter never returns null, and
				// creating them raises no change notification.
				return _drawOptions ?? (_drawOptions = new TrackDrawOptions());
			}
			protected set
			{
				_drawOptions = value;
				RaisePropertyChanged("DrawOptions");
			}
		}

		/// <summary>
		/// Gets track customization
		/// </summary>
		public TrackCustomizationInfo Customization {
			get { return _customization; }
			set {
				_customization = value;
				RaisePropertyChanged("Customization");
			}
		}

		/// <summary>
		/// Gets outer railing area (if track's exists)
		/// </summary>
		public Area? OuterArea {
			get
			{
				// The area is computed once from the points and cached until the next SetTrack; an
				// empty track keeps returning null and is tried again on every read.
				var area = _outerArea;
				var points = Points ?? new TrackPoint[0];
				if (area == null && points.Length != 0)
				{
					area = Area.GetOuterArea(points.Select(point => point.Location));
					_outerArea = area;
				}
				return area;
			}
		}

		/// <summary>
		/// TrackController will be opened if "NeedToOpenController" == true
		/// </summary>
		public bool NeedToOpenController {
			get { return _needToOpenController; }
			set {
				// Notification is raised only on an actual change, so setting the same value again
				// does not retrigger opening the controller.
				if (_needToOpenController != value) {
					_needToOpenController = value;
					RaisePropertyChanged("NeedToOpenController");
				}
			}
		}

		/// <summary>
		/// Map will be centred if "NeedToCenterMap" == true
		/// </summary>
		public bool NeedToCenterMap {
			get { return _needToCenterMap; }
			set {
				// As with NeedToOpenController, setting the same value raises no notification and
				// does not center the map again.
				if (_needToCenterMap != value) {
					_needToCenterMap = value;
					RaisePropertyChanged("NeedToCenterMap");
				}
			}
		}

		#endregion
	}
}
