/*
 * Wraps one track view model as a row of a tracks list. It copies the track's request, error and
 * drawing state, mirrors later property changes from it by reflection, and writes unit, visibility
 * and cancel changes back to it. Init runs the setup steps in a fixed order, because the player is
 * built from the base model and the default coloring reads the request period copied in the first
 * step. Around that shared state it adds speed-band coloring, text summaries of movement, parking
 * and period, a playback controller, quick report building and a dialog flow that saves the track
 * as a corridor geozone. Most commands do not act themselves but raise events for the owner of the
 * row: center, remove, cancel, show charts, and player start, resume and stop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Scout.Explorer.Modules.Tracks.Controller.GeozonesFromTracks;
using Scout.Explorer.Modules.Tracks.Controller.ReportsFromTracks;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Statistics;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    public class TracksControllerItemViewModel : TrackViewModel
    {
        /// <summary>
        /// Shared by every row: the image shown on the visibility button when the track is hidden
        /// or has an error; VisibleStateButtonImage is used otherwise.
        /// </summary>
        private static readonly ImageSource InvisibleStateButtonImage;
        private static readonly ImageSource VisibleStateButtonImage;

        #region static constructor

        /// <summary>
        /// Loads both button images once per type from relative resource URIs. If loading throws,
        /// both fall back to empty bitmaps, so the type initializer does not fail and the class
        /// stays usable.
        /// </summary>
        static TracksControllerItemViewModel()
        {
            try
            {
                VisibleStateButtonImage = new BitmapImage(new Uri("/CymeVia;Component/Images/controller_visible.png", UriKind.Relative));
                InvisibleStateButtonImage = new BitmapImage(new Uri("/CymeVia;Component/Images/controller_invisible.png", UriKind.Relative));
            }
            catch (Exception)
            {
                VisibleStateButtonImage = new BitmapImage();
                InvisibleStateButtonImage = new BitmapImage();
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// A row for a track of the tracks model: it shares the model track's data and unit and
        /// mirrors its view model (see Init).
        /// </summary>
        public TracksControllerItemViewModel(TrackViewModel track)
            : base(track.Track, track.Unit)
        {
            // All the state copying, subscriptions and command creation happen in Init, which
            // ChangeTrack reuses for a later track.
            Init(track);
        }

        #endregion

        #region common

        /// <summary>
        /// Order matters here. InitBaseViewModel must run first, because InitColors relies on the
        /// RequestPeriod it copies for the default coloring and InitPlayer builds the player from
        /// BaseViewModel. Every step can be rerun by ChangeTrack; the steps that subscribe to
        /// events detach from the previous objects before attaching to new ones.
        /// </summary>
        private void Init(TrackViewModel track)
        {
            InitBaseViewModel(track);
            InitColors(track);
            InitGraphics();
            InitPlayer();
            InitCommands();
            InitReports();
            InitGeozoneCreation();
        }

        public override UnitViewModel Unit
        {
            get { return base.Unit; }
            // Ignores an unchanged value and otherwise also pushes the unit to BaseViewModel so
            // both models stay on the same unit; if the base model reports the change back through
            // BaseTrackPropertyChanged, the equality check ends the round trip.
            set
            {
                if (Unit == value) return;
                base.Unit = value;
                if (BaseViewModel != null)
                    BaseViewModel.Unit = value;
            }
        }

        /// <summary>
        /// The track model this row mirrors; it is replaced on ChangeTrack and is the object whose
        /// PropertyChanged is handled by BaseTrackPropertyChanged.
        /// </summary>
        public TrackViewModel BaseViewModel { get; private set; }

        public bool HasError
        {
            get { return _hasError; }
            set
            {
                _hasError = value;
                RaisePropertyChanged("HasError");
            }
        }

        /// <summary>
        /// True when the copied track has no error code; its setter also refreshes
        /// VisibilityButtonImage, which shows the hidden image for an incorrect track.
        /// </summary>
        public bool IsCorrectTrack
        {
            get { return _isCorrectTrack; }
            set
            {
                _isCorrectTrack = value;
                RaisePropertyChanged("IsCorrectTrack");
                RaisePropertyChanged("VisibilityButtonImage");
            }
        }

        public string ErrorDescription
        {
            get { return _errorDescription; }
            set
            {
                _errorDescription = value;
                RaisePropertyChanged("ErrorDescription");
            }
        }

        /// <summary>
        /// Copies the request data and error state from the track and derives the three error
        /// properties from ErrorCode: a null code gives HasError false, IsCorrectTrack true and an
        /// empty description, while any code gives the opposite flags and its mapped text.
        /// </summary>
        private void InitBaseViewModel(TrackViewModel track)
        {
            if (BaseViewModel != null)
                BaseViewModel.PropertyChanged -= BaseTrackPropertyChanged;

            BaseViewModel = track;
            // Goes through the Unit override above, which also writes the unit to the new
            // BaseViewModel when it differs.
            Unit = track.Unit;
            RequestId = track.RequestId;
            RequestPeriod = track.RequestPeriod;
            ErrorCode = track.ErrorCode;
            ErrorText = track.ErrorText;
            HasError = ErrorCode.HasValue;
            IsCorrectTrack = !ErrorCode.HasValue;
            ErrorDescription = GetErrorDescription(track.ErrorCode, track.ErrorText);
            // The speed format of this row's current draw options is carried onto the incoming
            // track's draw options before those options replace the row's own, so a rerun through
            // ChangeTrack keeps the row's speed format.
            var speedFormat = DrawOptions.SpeedFormat;
            track.DrawOptions.SpeedFormat = speedFormat;
            var customModel = DrawOptions;
            // Detaches the handler from the old options; together with the remove-then-add pair
            // below, this leaves the handler attached exactly once to the new options, even when
            // both are the same object.
            if (customModel != null)
                customModel.PropertyChanged -= OnDrawOptionsPropertyChanged;
            customModel = track.DrawOptions;
            if (customModel != null)
            {
                customModel.PropertyChanged -= OnDrawOptionsPropertyChanged;
                customModel.PropertyChanged += OnDrawOptionsPropertyChanged;
            }
            DrawOptions = customModel;
            Customization = track.Customization;
            // Subscribed only after the copies above are done; the subscription to the previous
            // base model was removed at the top, so only the current base model feeds this row.
            BaseViewModel.PropertyChanged += BaseTrackPropertyChanged;
        }

        /// <summary>
        /// Maps an error code to display text: null gives an empty string, CustomError passes
        /// errorText through unchanged, each listed code maps to its localized resource string, and
        /// any other value falls back to the unknown-error text.
        /// </summary>
        private static string GetErrorDescription(StatisticsErrorCode? errorCode, string errorText)
        {
            if (errorCode == null)
                return string.Empty;
            if (errorCode == StatisticsErrorCode.CustomError)
                return errorText;
            switch (errorCode.Value)
            {
                case StatisticsErrorCode.NotFound:
                    return Plugins.Core.Properties.Resources.StatisticsError_NotFound;
                case StatisticsErrorCode.NotAccessed:
                    return Plugins.Core.Properties.Resources.StatisticsError_NotAccessed;
                case StatisticsErrorCode.NotLicensed:
                    return Plugins.Core.Properties.Resources.StatisticsError_NotLicensed;
                case StatisticsErrorCode.QueueingError:
                    return Plugins.Core.Properties.Resources.StatisticsError_QueueingError;
                case StatisticsErrorCode.ProcessingError:
                    return Plugins.Core.Properties.Resources.StatisticsError_ProcessingError;
                case StatisticsErrorCode.BadRequest:
                    return Plugins.Core.Properties.Resources.StatisticsError_BadRequest;
                case StatisticsErrorCode.Timeout:
                    return Plugins.Core.Properties.Resources.StatisticsError_Timeout;
                case StatisticsErrorCode.Canceled:
                    return Plugins.Core.Properties.Resources.StatisticsError_Canceled;
                case StatisticsErrorCode.NoDataAccess:
                    return Plugins.Core.Properties.Resources.StatisticsError_NoDataAccess;
                case StatisticsErrorCode.TransportError:
                    return Plugins.Core.Properties.Resources.StatisticsError_TransportError;
                case StatisticsErrorCode.DataOverflow:
                    return Plugins.Core.Properties.Resources.StatisticsError_DataOverflow;
                default:
                    return Plugins.Core.Properties.Resources.StatisticsError_Unknown;
            }
        }

        /// <summary>
        /// Any draw-option change refreshes the four info texts, because they depend on
        /// IsSecondsVisible read from these options; IsVisible is forwarded only when that property
        /// itself changed.
        /// </summary>
        private void OnDrawOptionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("InfoToolTipText");
            RaisePropertyChanged("MovingInfoText");
            RaisePropertyChanged("ParkingInfoText");
            RaisePropertyChanged("PeriodInfoText");
            if (e.PropertyName == "IsVisible")
                RaisePropertyChanged("IsVisible");
        }

        #endregion

        #region change track

        /// <summary>
        /// Repoints this row at another track. A track view model whose Track is null is ignored;
        /// otherwise the base state is switched and Init reruns, replacing colors, player, commands
        /// and report lists.
        /// </summary>
        public void ChangeTrack(TrackViewModel track)
        {
            if (track.Track == null)
                return;
            base.ChangeTrack(track.Track, track.Unit);
            Init(track);
        }

        /// <summary>
        /// Mirrors a change of the base model. It looks up the public property with the reported
        /// name on the base model's runtime type and, if that property has both a getter and a
        /// setter, copies its value onto this row and re-raises the name. Names with no such
        /// property, or a property lacking either accessor, are skipped. Because the setter runs on
        /// this object, overridden setters such as Unit apply.
        /// </summary>
        private void BaseTrackPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BaseViewModel == null)
                return;
            var property = BaseViewModel.GetType().GetProperty(e.PropertyName);
            if (property == null || !property.CanRead || !property.CanWrite) return;
            var value = property.GetValue(BaseViewModel, null);
            property.SetValue(this, value, null);
            RaisePropertyChanged(e.PropertyName);
        }
        #endregion

        #region commands

        /// <summary>
        /// Writes the cancelled flag both to the base class state and to BaseViewModel, so
        /// BaseViewModel must be set before this is assigned.
        /// </summary>
        public bool IsCancelled
        {
            get { return base.IsCancelled; }
            set
            {
                base.IsCancelled = value;
                BaseViewModel.IsCancelled = value;
            }
        }

        /// <summary>
        /// These commands only forward to the handlers below; cancel, remove and center raise
        /// events for the owner of the row to act on.
        /// </summary>
        private void InitCommands()
        {
            _cancelTrackCommand = new DelegateCommand(OnCancelTrack);
            _removeTrackCommand = new DelegateCommand(OnRemoveTrack);
            _centerTrackCommand = new DelegateCommand(OnCenterTrack);
            _applyColorationCommand = new DelegateCommand(UpdateDrawOptions);
        }

        public ICommand CancelTrackCommand { get { return _cancelTrackCommand; } }
        public ICommand RemoveTrackCommand { get { return _removeTrackCommand; } }
        public ICommand CenterTrackCommand { get { return _centerTrackCommand; } }
        public ICommand ApplyColorationCommand { get { return _applyColorationCommand; } }

        public event EventHandler TrackCentering;
        public event EventHandler TrackRemoving;
        public event EventHandler TrackCancelling;

        private void OnCancelTrack()
        {
            var handler = TrackCancelling;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops listening for report type changes before announcing removal, so the shared reports
        /// model keeps no handler from a removed row.
        /// </summary>
        private void OnRemoveTrack()
        {
            UnSubscribeFromReportsEvents();
            var handler = TrackRemoving;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void OnCenterTrack()
        {
            var handler = TrackCentering;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region drawing

        /// <summary>
        /// Reads and writes the row's draw options. The setter also writes BaseViewModel's draw
        /// options and refreshes the properties that depend on visibility: state color, tooltip and
        /// button image.
        /// </summary>
        public bool IsVisible
        {
            get { return DrawOptions.IsVisible; }
            set
            {
                if (DrawOptions.IsVisible == value) return;
                DrawOptions.IsVisible = value;
                BaseViewModel.DrawOptions.IsVisible = value;

                RaisePropertyChanged("IsVisible");
                RaisePropertyChanged("TrackStateColor");
                RaisePropertyChanged("StateButtonTooltipText");
                RaisePropertyChanged("VisibilityButtonImage");
            }
        }

        /// <summary>
        /// The private setter writes into the current draw options; it is assigned only by
        /// InitColors and OnColorationPropertyChanged.
        /// </summary>
        public Color[] DrawColors
        {
            get { return DrawOptions.DrawColors; }
            private set
            {
                DrawOptions.DrawColors = value;
                RaisePropertyChanged("DrawColors");
            }
        }

        public Color[] DrawBorderColors
        {
            get { return DrawOptions.DrawBorderColors; }
            private set
            {
                DrawOptions.DrawBorderColors = value;
                RaisePropertyChanged("DrawBorderColors");
            }
        }

        #endregion

        #region coloration

        /// <summary>
        /// Builds five colors. Index 0 is the track's customized default color, or the green
        /// fallback when the track, its customization or that color is missing; indexes 1 to 4 are
        /// the speed bands used by CreateMultiColoring. Each color gets a TrackColorViewModel whose
        /// Color changes rebuild DrawColors and DrawBorderColors. Old entries are detached first,
        /// so a rerun leaves no stale handlers.
        /// </summary>
        private void InitColors(TrackViewModel track)
        {
            var trackColor = track?.Customization?.DefaultColor;

            if (Coloration != null)
                foreach (var colorColoration in Coloration)
                    colorColoration.PropertyChanged -= OnColorationPropertyChanged;

            DrawColors = new[]
            {
                trackColor ?? Color.FromArgb(255, 0, 122, 55),
                Color.FromArgb(255, 0, 122, 55),
                Color.FromArgb(255, 255, 245, 0),
                Color.FromArgb(255, 255, 192, 0),
                Color.FromArgb(255, 218, 37, 29),
            };
            Coloration = new[]
            {
                new TrackColorViewModel(0, DrawColors[0]),
                new TrackColorViewModel(60, DrawColors[1]),
                new TrackColorViewModel(90, DrawColors[2]),
                new TrackColorViewModel(110, DrawColors[3]),
                new TrackColorViewModel(0, DrawColors[4]),
            };
            foreach (var colorColoration in Coloration)
                colorColoration.PropertyChanged += OnColorationPropertyChanged;

            // Border colors come from the coloration entries, so they can only be read after those
            // entries are built.
            DrawBorderColors = Coloration.Select(c => c.BorderColor).ToArray();
            // Resets the coloring to the single default segment regardless of NeedColoration;
            // multi-color segments are only rebuilt by UpdateDrawOptions.
            base.DrawOptions.Coloring = CreateDefaultTrackDrawOptions();
        }

        /// <summary>
        /// Only Color changes of coloration entries matter. Both arrays are rebuilt from all
        /// entries in their current order, so their indexes stay aligned with the coloring indexes.
        /// </summary>
        private void OnColorationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is TrackColorViewModel)) return;
            
            if (e.PropertyName == "Color")
            {
                DrawColors = Coloration.Select(c => c.Color).ToArray();
                DrawBorderColors = Coloration.Select(c => c.BorderColor).ToArray();
            }
        }

        public TrackColorViewModel[] Coloration
        {
            get { return _coloration; }
            set
            {
                _coloration = value;
                RaisePropertyChanged("Coloration");
            }
        }

        /// <summary>
        /// Switching the value on or off rebuilds the coloring at once; setting the same value does
        /// nothing.
        /// </summary>
        public bool NeedColoration
        {
            get { return _needColoration; }
            set
            {
                if (_needColoration == value) return;
                _needColoration = value;
                RaisePropertyChanged("NeedColoration");
                UpdateDrawOptions();
            }
        }

        /// <summary>
        /// Chooses between speed-band segments and the single default segment, then raises Track so
        /// views redraw. It is also bound to ApplyColorationCommand, so edited speed limits can be
        /// applied without toggling NeedColoration.
        /// </summary>
        protected void UpdateDrawOptions()
        {
            base.DrawOptions.Coloring = NeedColoration ? CreateMultiColoring() : CreateDefaultTrackDrawOptions();
            RaisePropertyChanged("Track");
        }

        /// <summary>
        /// One segment from the period start, using color index 0, the track's own color.
        /// </summary>
        private TrackColoringInfo[] CreateDefaultTrackDrawOptions()
        {
            return new[] { new TrackColoringInfo(RequestPeriod.Begin, 0) };
        }

        /// <summary>
        /// Walks the points in order and starts a new segment each time a moving point's speed band
        /// changes; the first segment starts at the request period begin with band 1. The band
        /// comes from three checks against the limits of Coloration[1] to Coloration[3], and the
        /// last exceeded limit wins. With limits 60, 90 and 110, speeds 50, 70, 70, 120 give
        /// segments at the begin (1), the first 70 point (2) and the 120 point (4).
        /// </summary>
        private TrackColoringInfo[] CreateMultiColoring()
        {
            var colorInfos = new List<TrackColoringInfo>();
            var currentPartColorIndex = 1;

            colorInfos.Add(new TrackColoringInfo(Track.RequestPeriod.Begin, currentPartColorIndex));

            // A null point list counts as empty, which yields only the opening segment; null
            // points, points without speed and points not marked as movement keep the current
            // band.
            foreach (var trackPoint in Track.Points ?? new TrackPoint[0])
            {
                if (trackPoint == null) continue;

                if (trackPoint.Speed != null && trackPoint.IsMovement)
                {
                    var partColorIndex = 1;
                    if (trackPoint.Speed.Value > Coloration[1].SpeedLimit)
                        partColorIndex = 2;
                    if (trackPoint.Speed.Value > Coloration[2].SpeedLimit)
                        partColorIndex = 3;
                    if (trackPoint.Speed.Value > Coloration[3].SpeedLimit)
                        partColorIndex = 4;
                    if (currentPartColorIndex != partColorIndex)
                    {
                        currentPartColorIndex = partColorIndex;
                        var coloringInfo = new TrackColoringInfo(trackPoint.Timestamp, partColorIndex);
                        colorInfos.Add(coloringInfo);
                    }
                }
            }

            return colorInfos.ToArray();
        }

        public bool IsTrackViewSettingsEditorVisible
        {
            get { return _isTrackViewSettingsEditorVisible; }
            set
            {
                if (_isTrackViewSettingsEditorVisible == value)
                    return;
                _isTrackViewSettingsEditorVisible = value;
                RaisePropertyChanged("IsTrackViewSettingsEditorVisible");
            }
        }

        /// <summary>
        /// Mileage with one decimal, where a missing value shows as 0: 12.34 gives "12.3" followed
        /// by the unit text.
        /// </summary>
        public string MileageInfoText
        {
            get { return string.Format("{0:f1} {1}", Track.MileageKm ?? 0, Properties.Resources.Track_MileageUnit); }
        }

        /// <summary>
        /// Hidden image when the track is hidden or has an error, visible image otherwise.
        /// </summary>
        public ImageSource VisibilityButtonImage
        {
            get { return !IsVisible || !IsCorrectTrack ? InvisibleStateButtonImage : VisibleStateButtonImage; }
        }

        
        /// <summary>
        /// Movement time as hours, minutes and, optionally, seconds, followed by its share of the
        /// whole track. Hours are truncated TotalHours, so they may exceed 24: 26 h 5 min 7 s shows
        /// as "26:05:07". Seconds are shown when the draw options are missing.
        /// </summary>
        public string MovingInfoText
        {
            get
            {
                var duration = Track.MovementDuration;
                var durationPercent = CalculateDurationPercent(duration);
                var durationHours = (int)duration.TotalHours;
                var isSecondsVisible = DrawOptions?.IsSecondsVisible ?? true;

                if (!isSecondsVisible)
                    return string.Format("{0}:{1:d2} ({2:f1}%)", durationHours, duration.Minutes, durationPercent);
                else
                    return string.Format("{0}:{1:d2}:{2:d2} ({3:f1}%)", durationHours, duration.Minutes, duration.Seconds, durationPercent);
            }
        }

        /// <summary>
        /// Returns the part as a rounded whole percent of the track's total duration, or 0 for an
        /// empty total, which also avoids dividing by zero: 30 min out of 2 h gives 25.
        /// </summary>
        private double CalculateDurationPercent(TimeSpan partDuration)
        {
            var totalDuration = Track.TotalDuration;
            return totalDuration == TimeSpan.Zero ? 0 :
                Math.Round(partDuration.TotalMilliseconds / totalDuration.TotalMilliseconds * 100);
        }

        /// <summary>
        /// Same layout as MovingInfoText, but for parking time; the != false test likewise shows
        /// seconds when the draw options are missing.
        /// </summary>
        public string ParkingInfoText
        {
            get
            {
                var duration = Track.ParkingDuration;
                var durationPercent = CalculateDurationPercent(duration);
                var durationHours = (int)duration.TotalHours;
                var isSecondsVisible = DrawOptions?.IsSecondsVisible != false;

                if (!isSecondsVisible)
                    return string.Format("{0}:{1:d2} ({2:f1}%)", durationHours, duration.Minutes, durationPercent);
                else
                    return string.Format("{0}:{1:d2}:{2:d2} ({3:f1}%)", durationHours, duration.Minutes, duration.Seconds, durationPercent);
            }
        }

        /// <summary>
        /// Two labeled lines, movement then stops, rebuilt from the current texts on each read.
        /// </summary>
        public string InfoToolTipText
        {
            get
            {
                return $"{Properties.Resources.Controller_MovingTimeLabel}{MovingInfoText}{Environment.NewLine}" +
                       $"{Properties.Resources.Controller_StopsTimeLabel}{ParkingInfoText}";
            }
        }

        #endregion

        #region info text

        public string Title
        {
            get
            {
                return Unit != null ? Unit.Name : string.Empty;
                
            }
        }

        /// <summary>
        /// Begin and end as a short date plus a time in the current culture, joined by " - "; the
        /// time is long when seconds are visible and short otherwise.
        /// </summary>
        public string PeriodInfoText
        {
            get
            {
                var begin = RequestPeriod.Begin;
                var end = RequestPeriod.End;

                var sb = new StringBuilder();
                var isSecondsVisible = DrawOptions.IsSecondsVisible;
                var beginTime = isSecondsVisible ? begin.ToLongTimeString() : begin.ToShortTimeString();
                var endTime = isSecondsVisible ? end.ToLongTimeString() : end.ToShortTimeString();
                sb.Append($"{begin.ToShortDateString()} {beginTime}");
                sb.Append(" - ");
                sb.Append($"{end.ToShortDateString()} {endTime}");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Black while the player is stopped, blue while it is playing or paused; a new brush is
        /// made on each read.
        /// </summary>
        public Brush TitleBrush
        {
            get
            {
                return PlayerModel.State == TrackPlayerState.Stop
                    ? new SolidColorBrush(Colors.Black)
                    : new SolidColorBrush(Colors.Blue);
            }
        }

        #endregion

        #region graphic report

        private void InitGraphics()
        {
            _showGraphicsCommand = new DelegateCommand(ShowGraphics);
        }

        public ICommand ShowGraphicsCommand { get { return _showGraphicsCommand; } }

        public event EventHandler GraphicsVisibilityChanged;

        /// <summary>
        /// Built on first read and then cached, so later changes to RequestPeriod or Unit,
        /// including those from ChangeTrack, do not alter it. Each chart in the base model's
        /// customization is marked as enabled; without a customization or charts, CustomCharts
        /// stays null.
        /// </summary>
        public ChartsRequest ChartsRequest
        {
            get
            {
                if (_chartsRequest != null)
                    return _chartsRequest;
                var customization = BaseViewModel.Customization;
                var charts = customization?.Charts;
                _chartsRequest = new ChartsRequest
                {
                    RequestPeriod = RequestPeriod,
                    CustomCharts = charts?.ToDictionary(c => c, c => true),
                    Unit = Unit
                };

                return _chartsRequest;
            }
        }

        private void ShowGraphics()
        {
            var handler = GraphicsVisibilityChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region player

        /// <summary>
        /// Showing the player also opens the track view settings editor; hiding the player leaves
        /// the editor as it is.
        /// </summary>
        public bool IsPlayerVisible
        {
            get { return _isPlayerVisible; }
            set
            {
                if (_isPlayerVisible == value)
                    return;

                _isPlayerVisible = value;
                if (_isPlayerVisible)
                    IsTrackViewSettingsEditorVisible = true;
                RaisePropertyChanged("IsPlayerVisible");
            }
        }

        /// <summary>
        /// Detaches from the previous player before replacing it, so a rerun through ChangeTrack
        /// does not keep forwarding that player's Stopped event. The new player is built on
        /// BaseViewModel, which must already be set.
        /// </summary>
        private void InitPlayer()
        {
            if (PlayerModel != null)
                PlayerModel.Stopped -= PlayerModelStopped;
            _playCommand = new DelegateCommand(Play);
            _pauseCommand = new DelegateCommand(Pause);
            _stopCommand = new DelegateCommand(Stop);
            PlayerModel = new TrackPlayerViewModel(BaseViewModel);
            PlayerModel.Stopped += PlayerModelStopped;
        }

        public TrackPlayerViewModel PlayerModel { get; private set; }

        public ICommand PlayCommand { get { return _playCommand; } }
        public ICommand PauseCommand { get { return _pauseCommand; } }
        public ICommand StopCommand { get { return _stopCommand; } }

        public event EventHandler PlayerStarted;
        public event EventHandler PlayerResumed;
        public event EventHandler PlayerStopped;

        /// <summary>
        /// These follow the player state and are re-read by views after InvalidateCommands.
        /// </summary>
        public bool CanPlay { get { return PlayerModel.State != TrackPlayerState.Play; } }
        public bool CanStop { get { return PlayerModel.State != TrackPlayerState.Stop; } }
        public bool CanPause { get { return PlayerModel.State == TrackPlayerState.Play; } }

        /// <summary>
        /// Does nothing for an empty track. From Stop it creates the animation if none exists and
        /// raises PlayerStarted; from Pause it raises PlayerResumed. In both cases, and also when
        /// already playing, it then tells the player to play and refreshes command state.
        /// </summary>
        public void Play()
        {
            if (Track.IsEmpty)
                return;

            var sourceState = PlayerModel.State;
            if (sourceState == TrackPlayerState.Stop)
            {
                if (PlayerModel.Animation == null)
                    PlayerModel.CreateStoryboard();
                var handler = PlayerStarted;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            if (sourceState == TrackPlayerState.Pause)
            {
                var handler = PlayerResumed;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            PlayerModel.Play();
            InvalidateCommands();
        }

        public void Pause()
        {
            PlayerModel.Pause();
            InvalidateCommands();
        }

        public void Stop()
        {
            PlayerModel.Stop();
            InvalidateCommands();
        }

        /// <summary>
        /// Forwards a stop reported by the player itself to listeners of this row, then refreshes
        /// command state.
        /// </summary>
        private void PlayerModelStopped(object sender, EventArgs e)
        {
            var handler = PlayerStopped;
            if (handler != null)
                handler(this, EventArgs.Empty);
            InvalidateCommands();
        }

        public int PlayerSpeed
        {
            get { return PlayerModel.Speed; }
            set
            {
                if (PlayerModel.Speed == value) return;
                PlayerModel.Speed = value;
                RaisePropertyChanged("PlayerSpeed");
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Changing this while playing or paused stops playback, applies the value and starts
        /// playback again, so a paused player ends up playing. When stopped, the value is just
        /// stored.
        /// </summary>
        public bool IsHideStops
        {
            get { return PlayerModel.IsHideStops; }
            set
            {
                if (PlayerModel.IsHideStops == value) return;
                var needRebuild = PlayerModel.State != TrackPlayerState.Stop;
                if (needRebuild)
                    Stop();
                PlayerModel.IsHideStops = value;
                if (needRebuild)
                    Play();

                RaisePropertyChanged("IsVisible");
                RaisePropertyChanged("IsHideStops");
                InvalidateCommands();
            }
        }

        /// <summary>
        /// A new image is created on each read, chosen by IsHideStops.
        /// </summary>
        public BitmapImage StopsImage
        {
            get { return new BitmapImage(IsHideStops ? new Uri("/CymeVia;Component/Images/without_stops_2.png", UriKind.Relative) : new Uri("/CymeVia;Component/Images/with_stops.png", UriKind.Relative)); }
        }

        /// <summary>
        /// When the player is not playing, it is started, moved to the time, paused and shown, so
        /// the time appears as a paused frame. The final seek then runs in every state, and it is
        /// the only step taken when already playing.
        /// </summary>
        public void SetCurrentTime(DateTime time)
        {
            if (PlayerModel.State != TrackPlayerState.Play)
            {
                Play();
                PlayerModel.SetCurrentTime(time);
                Pause();
                IsPlayerVisible = true;
            }
            PlayerModel.SetCurrentTime(time);
        }

        #endregion

        #region Reports from tracks

        /// <summary>
        /// Fills the quick report list from the shared reports model and creates the build command;
        /// the AvailableReports setter also preselects the first entry.
        /// </summary>
        private void InitReports()
        {
            var reportTypeInfos = ReportsModel.Instance.GetQuickBuildReportTypeInfos();
            AvailableReports = ConvertToQuickReportTypeInfos(reportTypeInfos);
            BuildReportCommand = new DelegateCommand<TracksReportTypeInfo>(BuildReport);
        }

        private void SubscribeToReportsEvents()
        {
            ReportsModel.Instance.ReportTypeInfosChanged += OnReportTypeInfosChanged;
        }

        private void UnSubscribeFromReportsEvents()
        {
            ReportsModel.Instance.ReportTypeInfosChanged -= OnReportTypeInfosChanged;
        }

        /// <summary>
        /// Rebuilds the list when the reports model reports new types; the setter already raises
        /// AvailableReports and resets the selection to the first entry.
        /// </summary>
        private void OnReportTypeInfosChanged(object sender, EventArgs e)
        {
            var reportTypeInfos = ReportsModel.Instance.GetQuickBuildReportTypeInfos();
            AvailableReports = ConvertToQuickReportTypeInfos(reportTypeInfos);
            RaisePropertyChanged("AvailableReports");
        }

        /// <summary>
        /// Null or empty input gives an empty array, and null entries are skipped. Each result
        /// carries the template picked by GetTemplateForReportBuild, which may be null.
        /// </summary>
        private TracksReportTypeInfo[] ConvertToQuickReportTypeInfos(IReadOnlyList<ReportTypeInfo> reportTypeInfos)
        {
            if (reportTypeInfos == null || reportTypeInfos.Count == 0) return new TracksReportTypeInfo[0];
            var reports = new List<TracksReportTypeInfo>();
            foreach (var typeInfo in reportTypeInfos)
            {
                if (typeInfo == null) continue;
                var report = new TracksReportTypeInfo
                {
                    Description = typeInfo.Description,
                    ReportTypeId = typeInfo.ReportTypeId,
                    Title = typeInfo.Title,
                    ReportDataSourceType = typeInfo.DataSourceType,
                    ReportTemplateInfo = GetTemplateForReportBuild(typeInfo.Templates, typeInfo.StandardTemplateId, typeInfo.QuickBuildTemplateId)
                };
                reports.Add(report);
            }
            return reports.ToArray();
        }

        /// <summary>
        /// Picks the template to build with: the quick-build default if found, else the standard
        /// one, else the first template, and null when there are none. With templates A, B and C, a
        /// quick-build id that matches none of them and a standard id of B, B is chosen.
        /// </summary>
        private ReportSettingsTemplateInfo GetTemplateForReportBuild(IReadOnlyList<ReportSettingsTemplateInfo> templates, Guid? standardTemplateId, Guid? quickBuildDefaultTemplateId)
        {
            if (templates == null || templates.Count == 0)
                return null;
            ReportSettingsTemplateInfo customDefault = null;
            ReportSettingsTemplateInfo standardDefault = null;
            foreach (var template in templates)
            {
                if (template == null) continue;
                if (standardTemplateId != null && standardTemplateId.Value == template.Id)
                    standardDefault = template;
                if (quickBuildDefaultTemplateId != null && quickBuildDefaultTemplateId.Value == template.Id)
                    customDefault = template;
            }
            return customDefault ?? standardDefault ?? templates[0];
        }

        public TracksReportTypeInfo[] AvailableReports
        {
            get { return _availableReports; }
            set
            {
                _availableReports = value;
                RaisePropertyChanged("AvailableReports");
                SelectedReport = _availableReports == null || _availableReports.Length == 0 ? null : _availableReports[0];
            }
        }

        public TracksReportTypeInfo SelectedReport
        {
            get { return _selectedReport; }
            set
            {
                _selectedReport = value;
                RaisePropertyChanged("SelectedReport");
            }
        }

        public DelegateCommand<TracksReportTypeInfo> BuildReportCommand { get; private set; }

        /// <summary>
        /// Requests a report on this track's single unit over the request period, using the chosen
        /// template's settings, columns, culture and time zone. A null report type or a missing
        /// template returns without making a request.
        /// </summary>
        public void BuildReport(TracksReportTypeInfo tracksReportTypeInfo)
        {
            if (tracksReportTypeInfo == null) return;
            var template = tracksReportTypeInfo.ReportTemplateInfo;
            if (template == null) return;
            var reportRequestInfo = new ReportRequestInfo(tracksReportTypeInfo.ReportTypeId, RequestPeriod,
                new ReportTargetCollection(
                    new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.One),
                    new [] { Track.UnitId }), template.ReportSettings, template.ReportColumns, tracksReportTypeInfo.ReportDataSourceType,
                    template.CustomCultureName, template.CustomUiCultureName, template.CustomTimezoneOlsonId);
            ReportsModel.Instance.RequestReport(reportRequestInfo);
        }

        #endregion

        #region Geozone creation from track 

        public void InitGeozoneCreation()
        {
            CreateGeozoneCommand = new DelegateCommand(CreateGeozone);
        }

        public ICommand CreateGeozoneCommand { get; private set; }

        /// <summary>
        /// Starts the geozone flow; group loading is asynchronous and continues in
        /// GeozoneCreationRequestGroupsFinished.
        /// </summary>
        private  void CreateGeozone()
        {
            GeoZonesModel.Instance.RequestGeoGroups(GeozoneCreationRequestGroupsFinished);
        }

        /// <summary>
        /// A null response means loading failed. The dialog opens only if there is a group to add
        /// to or a group may be created, and its result continues in GeozoneCreationWindowClosed.
        /// </summary>
        private void GeozoneCreationRequestGroupsFinished(GeoZonesCollectionViewModel geoGroupsResponse)
        {
            if(geoGroupsResponse == null)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_FailedToLoadGroupsError);
                return;
            }

            var viewModel = new GeozoneCreationViewModel(geoGroupsResponse);
            if(!viewModel.HasGroups && !viewModel.CanCreateGroup)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_NotAllowedToAddGeozoneError);
                return;
            }

            var view = new GeozoneCreationView(viewModel);
            DialogHelper.ShowWindow(view, viewModel, result=>GeozoneCreationWindowClosed(viewModel, result));
        }

        /// <summary>
        /// Any result but OK ends the flow. Otherwise a corridor zone is built from every point of
        /// the base track with the chosen width, checked against the chosen group, added to it and
        /// given the group's color. An existing group is saved at once together with the new zone;
        /// a new group first needs the user's writable scopes, which are fetched before saving.
        /// </summary>
        private void GeozoneCreationWindowClosed(GeozoneCreationViewModel viewModel, bool? result)
        {
            if(viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));

            if(result != true)
                return;

            var zone = new GeoZoneViewModel(Plugins.Core.GeoZones.GeozoneType.Corridor, viewModel.GeozoneName)
            {
                Locations = BaseViewModel.Points.Select(point=>point.Location).ToArray(),
                Thickness = viewModel.CorridorWidth
            };

            var groupViewModel = viewModel.GetGroupViewModel();
            if(groupViewModel == null)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_NullGroupError);
                return;
            }

            if(!groupViewModel.CanAddZone)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_NotAllowedToAddGeozoneError);
                return;
            }

            groupViewModel.AddGeoZone(zone);

            zone.Color = groupViewModel.Color;

            if(viewModel.IsSelectingExistedGroup)
                GeoZonesModel.Instance.RequestSaveGeoZonesChanges(new Plugins.Core.GeoZones.Changes.GeozonesChangesRequest
                {
                    UpdatedGroups = new[] { groupViewModel.GetGroup() },
                    AddedZones = new[] { zone.GetGeozone() }
                }, saveResponse=>GeozoneCreationRequestSaveGeozonesChangesFinished(saveResponse, new int[0], true), callbackInUiThread: true);
            else
                ScopesModel.Instance.RequestGetAvailableScopes(scopes=>GeozoneCreationRequestGetAvailableScopesFinished(scopes, groupViewModel.GetGroup(), zone.GetGeozone()));
        }

        /// <summary>
        /// Reports the result of a save. For an existing group, success means at least one added
        /// zone id. For a new group, the first added group must be present; the given scopes are
        /// then assigned to it, and the final message depends on whether that group came back with
        /// zones.
        /// </summary>
        private static void GeozoneCreationRequestSaveGeozonesChangesFinished(Plugins.Core.GeoZones.Changes.GeozonesChangesResponse saveResponse, int[] validScopes, bool isExistedGroup)
        {
            if(saveResponse == null)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_FailedToSaveChangesError);
                return;
            }

            if(validScopes == null)
                throw new ArgumentNullException(nameof(validScopes));

            if(isExistedGroup)
            {
                if(saveResponse.AddedZonesIds.Length == 0)
                    DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_GeozoneNotCreated);
                else
                    DialogHelper.ShowMessage(Properties.Resources.GeozoneCreation_GeozoneCreated);
                return;
            }

            var added = saveResponse.AddedGroupsInfo?.FirstOrDefault();
            if(added == null)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_GroupNotCreated);
                return;
            }

            // The new group gets the valid scopes, with an empty second list.
            var scopesAssignment = new Plugins.Core.Scopes.ObjectScopesAssignment(added.GroupId, validScopes, new int[0]);

            GeoZonesModel.Instance.RequestAssignScopes(scopesAssignment, response=>
            {
                if(!response.Result)
                    DialogHelper.ShowAlertMessage(response.ErrorText);
                else
                {
                    if(added.ZonesIds.Length == 0)
                        DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_GroupCreatedGeozoneNot);
                    else
                        DialogHelper.ShowMessage(Properties.Resources.GeozoneCreation_GroupAndGeozoneCreated);
                }
            });
        }

        /// <summary>
        /// Saves the new group with its single zone, passing on the usable scope ids so that the
        /// created group can be assigned to them after the save.
        /// </summary>
        private static void GeozoneCreationRequestGetAvailableScopesFinished(Plugins.Core.Scopes.ScopeDtoCollection scopes, Plugins.Core.GeoZones.GeozoneGroupDto group, Plugins.Core.GeoZones.GeozoneDto geozone)
        {
            if(scopes == null)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_FailedToLoadScopesError);
                return;
            }

            if(group == null)
                throw new ArgumentNullException(nameof(group));

            if(geozone == null)
                throw new ArgumentNullException(nameof(geozone));

            var saveRequest = new Plugins.Core.GeoZones.Changes.GeozonesChangesRequest
            {
                AddedGroups = new[]
                {
                    new Plugins.Core.GeoZones.Changes.GeozonesGroupCreateRequest
                    {
                        Group = group,
                        Zones = new[]{ geozone }
                    }
                }
            };
            // Reader and Unknown roles are left out. A missing scope list gives an empty array,
            // which, like an all-excluded list, stops the flow with the scope error.
            var validScopes = scopes.Scopes?.Where(scope => scope.Role != Plugins.Core.Scopes.PositionRole.Reader && scope.Role != Plugins.Core.Scopes.PositionRole.Unknown)
                     .Select(scope => scope.ScopeId)
                     .ToArray() ?? new int[0];

            if(validScopes.Length == 0)
            {
                DialogHelper.ShowAlertMessage(Properties.Resources.GeozoneCreation_FailedToLoadScopesError);
                return;
            }

            GeoZonesModel.Instance.RequestSaveGeoZonesChanges(saveRequest, saveResponse=>GeozoneCreationRequestSaveGeozonesChangesFinished(saveResponse, validScopes, false), callbackInUiThread: true);
        }

        #endregion

        private void OnSelfPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Track")
                RaisePropertyChanged("InfoToolTipText");
        }

        /// <summary>
        /// Refreshes everything that depends on player state: the can-execute state of the play,
        /// pause, stop and cancel commands, plus property notifications so views re-read the
        /// commands and visibility.
        /// </summary>
        private void InvalidateCommands()
        {
            RaisePropertyChanged("IsVisible");
            _playCommand.RaiseCanExecuteChanged();
            _pauseCommand.RaiseCanExecuteChanged();
            _stopCommand.RaiseCanExecuteChanged();
            _cancelTrackCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("PlayCommand");
            RaisePropertyChanged("StopCommand");
            RaisePropertyChanged("PauseCommand");
        }

        /// <summary>
        /// Backing fields for the properties above; the command fields are replaced each time Init
        /// runs.
        /// </summary>
        private bool _hasError;
        private bool _isCorrectTrack;
        private string _errorDescription;
        private DelegateCommand _cancelTrackCommand;
        private DelegateCommand _removeTrackCommand;
        private DelegateCommand _centerTrackCommand;
        private DelegateCommand _applyColorationCommand;
        private TrackColorViewModel[] _coloration;
        private bool _needColoration;
        private bool _isTrackViewSettingsEditorVisible;
        private DelegateCommand _showGraphicsCommand;
        private ChartsRequest _chartsRequest;
        private bool _isPlayerVisible;
        private DelegateCommand _playCommand;
        private DelegateCommand _pauseCommand;
        private DelegateCommand _stopCommand;
        private TracksReportTypeInfo[] _availableReports;
        private TracksReportTypeInfo _selectedReport;
    }
}
