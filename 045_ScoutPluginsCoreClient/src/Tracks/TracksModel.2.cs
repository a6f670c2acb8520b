/*
 * Lazily created singleton that relays track display requests as events and loads tracks on
 * background tasks. RequestTrack reuses whichever mileage, sensor and navigation statistics the
 * caller supplies, asks TrackStatisticsProxyModel only for the missing ones, and builds a Track
 * from the combined set with CreateTrack. While the request runs, a placeholder view model can be
 * announced through TrackShowLoadingEvent. That placeholder listens for its own cancellation so
 * that CancelTrack can abort the server session. The finished view model is announced through
 * TrackShowLoadedEvent unless the placeholder was cancelled. Removal, chart and position methods
 * only raise events for subscribers to act on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.TrackStatistics;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Navigation;
using Scout.Plugins.Core.CoreStatistics.Navigation.Snf;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.CoreStatistics.Ss.Analog;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.CoreStatistics.Stpm;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Properties;

namespace Scout.Plugins.Core.Client.Tracks
{
    public class TracksModel
    {
        /// <summary>
        /// The true flag makes creation thread-safe, so concurrent first reads of Instance share
        /// one object; the private constructor leaves this as the only way to get one.
        /// </summary>
        private static readonly Lazy<TracksModel> InstanceFactory = new Lazy<TracksModel>(() => new TracksModel(), true);
        public static TracksModel Instance {
            get {
                return InstanceFactory.Value;
            }
        }

        /// <summary>
        /// The definitions are shared static instances, so the HashSet and ExceptWith in
        /// RequestTrack match the same objects each time; the sensors request covers only the speed
        /// sensor.
        /// </summary>
        private static readonly SensorDefinition SpeedSensorDefinition = new SensorDefinition(SensorType.Speed);
        private static readonly StatisticsDefinition TracksPeriodMileageDefinition = new StatisticsDefinition(CoreStatisticsId.TrackPeriodsMileage);
        private static readonly StatisticsDefinition SensorsDefinition = new StatisticsDefinition(CoreStatisticsId.Sensors, new SensorsStatisticsSettings {
            Sensors = new[] {
                SpeedSensorDefinition
            }
        });
        private static readonly StatisticsDefinition NavigationFiltrationDefinition = new StatisticsDefinition(CoreStatisticsId.NavigationFiltration);
            
        private TracksModel() {}

        #region Track visualization

        public event EventHandler<TrackEventArgs> TrackRemoveRequestEvent;

        private void RaiseTrackRemoveRequestEvent(TrackEventArgs e)
        {
            // The delegate is copied to a local before the null check so an unsubscribe between
            // check and call cannot leave a null to invoke; the other raise methods do the same.
            EventHandler<TrackEventArgs> handler = TrackRemoveRequestEvent;
            if (handler != null) handler(this, e);
        }

        public event EventHandler TrackRemoveAllRequestEvent;

        /// <summary>
        /// AllTrackRemovedEvent is raised only after every remove-all request handler has returned.
        /// </summary>
        private void RaiseTrackRemoveAllRequestEvent()
        {
            EventHandler handler = TrackRemoveAllRequestEvent;
            if (handler != null) handler(this, EventArgs.Empty);

            RaiseAllTracksRemovedEvent();
        }

        public event EventHandler<ChartPositionInfoEventArgs> TrackPositionChangedEvent;

        private void RaiseTrackPositionChangedEvent(ChartPositionInfoEventArgs e)
        {
            EventHandler<ChartPositionInfoEventArgs> handler = TrackPositionChangedEvent;
            if (handler != null) handler(this, e);
        }

        public event EventHandler<TrackEventArgs> TrackShowLoadedEvent;

        private void RaiseTrackShowLoadedEvent(TrackEventArgs e)
        {
            EventHandler<TrackEventArgs> handler = TrackShowLoadedEvent;
            if (handler != null) handler(this, e);
        }

        public event EventHandler<TrackEventArgs> TrackShowLoadingEvent;

        private void OnTrackShowLoadingEvent(TrackEventArgs e)
        {
            EventHandler<TrackEventArgs> handler = TrackShowLoadingEvent;
            if (handler != null) handler(this, e);
        }

        public event EventHandler AllTrackRemovedEvent;

        private void RaiseAllTracksRemovedEvent()
        {
            EventHandler handler = AllTrackRemovedEvent;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler<ChartsRequestEventArgs> ChartsRemoveEvent;

        private void RaiseChartsRemoveEvent(ChartsRequestEventArgs e)
        {
            EventHandler<ChartsRequestEventArgs> handler = ChartsRemoveEvent;
            if (handler != null) handler(this, e);
        }

        public void RemoveAllTracks()
        {
            RaiseTrackRemoveAllRequestEvent();
        }

        public void RemoveCharts(ChartsRequest chartsRequest)
        {
            RaiseChartsRemoveEvent(new ChartsRequestEventArgs { ChartsRequest = chartsRequest});
        }

        public void ChangeTrackCurrentTime(object eventSender, ChartsRequest currentRequest, DateTime value)
        {
            // The caller-supplied sender travels as EventSource, letting listeners tell who moved
            // the position.
            RaiseTrackPositionChangedEvent(new ChartPositionInfoEventArgs { ChartRequest = currentRequest, Position = value, EventSource = eventSender});
        }

        /// <summary>
        /// Raises the same event that RequestTrack raises when a shown track finishes loading.
        /// </summary>
        public void ShowTrackLoaded(TrackViewModel oldTrack)
        {
            RaiseTrackShowLoadedEvent(new TrackEventArgs(oldTrack));
        }

        public void RemoveTrack(TrackViewModel track)
        {
            RaiseTrackRemoveRequestEvent(new TrackEventArgs(track));
        }

        public event EventHandler<TrackEventArgs> UserTrackRemoveEvent;

        private void RaiseUserTrackRemoveEvent(TrackEventArgs e)
        {
            EventHandler<TrackEventArgs> handler = UserTrackRemoveEvent;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Raises a separate event from RemoveTrack, so subscribers can treat removal started by
        /// the user differently.
        /// </summary>
        public void UserRemoveTrack(TrackViewModel track)
        {
            RaiseUserTrackRemoveEvent(new TrackEventArgs(track));
        }

        #endregion

        #region Request track
        
        /// <summary>
        /// Runs on a thread-pool task; an exception from processMethod goes to ExceptionPolicy if
        /// one exists, then fallbackMethod is tried; its exceptions are only logged. When both are
        /// missing or fail the result is default(TOut), so these methods never fault the task.
        /// </summary>
        private static Task<TOut> Process<TOut>(Func<TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
            {
                if (processMethod != null)
                {
                    try
                    {
                        return processMethod();
                    }
                    catch (Exception ex)
                    {
                        ExceptionPolicy.Instance?.HandleException(ex);
                    }
                }

                if (fallbackMethod != null)
                {
                    try
                    {
                        return fallbackMethod();
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog?.ErrorException(ex);
                    }
                }

                return default(TOut);
            });
        }
        /// <summary>
        /// The task result is null for a null unit, a timed-out or faulted statistics load, or a
        /// null track from CreateTrack.
        /// </summary>
        public Task<TrackViewModel> RequestTrack(UnitViewModel unit, DateTimeRange period, bool showOnMap, bool openTrackModule, bool needToCenter, TrackCustomizationInfo customization = null, IStatistics[] statistics = null) 
        {
            return Process(() => {
                if (unit == null) return null;
                int unitId = unit.UnitId;
                var definitionsToLoad = new System.Collections.Generic.HashSet<StatisticsDefinition> {TracksPeriodMileageDefinition, SensorsDefinition, NavigationFiltrationDefinition};
                var existingStatisticsDefinitions = new System.Collections.Generic.HashSet<StatisticsDefinition>();

                var existingStatistics = new System.Collections.Generic.List<IStatistics>(3);
                // Statistics of other types are ignored; if two of one type are supplied both are
                // kept, and the later one wins in the selection loop below.
                foreach (IStatistics statistic in statistics ?? new IStatistics[0]) {
                    if (statistic is TrackPeriodsMileageStatistics || statistic is SensorsStatistics || statistic is NavigationFiltrationStatistics) {
                        if (statistic is TrackPeriodsMileageStatistics) existingStatisticsDefinitions.Add(TracksPeriodMileageDefinition);
                        if (statistic is SensorsStatistics) existingStatisticsDefinitions.Add(SensorsDefinition);
                        if (statistic is NavigationFiltrationStatistics) existingStatisticsDefinitions.Add(NavigationFiltrationDefinition);
                        existingStatistics.Add(statistic);
                    }
                }
                
                // Example: if only a SensorsStatistics is supplied, the mileage and navigation
                // definitions remain to be loaded.
                definitionsToLoad.ExceptWith(existingStatisticsDefinitions);

                // This empty track backs only the placeholder view model shown while loading; the
                // real track is built later.
                var track = new Track {
                    IsEmpty = true,
                    RequestPeriod = period,
                    Periods = new TrackPeriod[] {}, 
                    Points = new TrackPoint[] {},
                    UnitId = unitId
                };

                var requestViewModel = new TrackViewModel(track, unit) {
                    Customization = customization,
                    RequestPeriod = period,
                    NeedToCenterMap = needToCenter,
                    NeedToOpenController = openTrackModule
                };
                StatisticsErrorCode? errorCode = null;
                string errorText = null;
                // When all three statistics are supplied no server request is made, so no
                // RequestId is assigned and no loading event is raised.
                if (definitionsToLoad.Count > 0) {
                    // Only the statistics that were not supplied are requested.
                    Task<IStatistics[]> loadStatisticsTask = TrackStatisticsProxyModel.Instance.RequestStatistics(unitId, period, definitionsToLoad.ToArray(),
                        response => {
                            // Only on a successful response with a session id, and only when the
                            // track is to be shown, does the placeholder get the session id,
                            // listen for cancellation and get announced as loading.
                            if (showOnMap && response != null && response.Status == StatisticsResponseStatus.Success && response.SessionId != null) {
                                requestViewModel.RequestId = response.SessionId.Value;
                                requestViewModel.PropertyChanged += RequestViewModelPropertyChanged;
                                OnTrackShowLoadingEvent(new TrackEventArgs(requestViewModel));
                            }
                        }, finalResponse => {
                            // The final response's error code and text are captured into locals
                            // and used for the finished view model.
                            if (finalResponse == null) return;
                            errorCode = finalResponse.ErrorCode;
                            errorText = finalResponse.ErrorText;
                        });
                    // A timeout returns null. A null task skips the wait because null is not equal
                    // to false, and the load continues with no loaded statistics. A faulted task
                    // makes Wait throw, which Process catches, so the result is again null.
                    if (loadStatisticsTask?.Wait(TimeSpan.FromHours(1)) == false) return null;
                    
                    var loadedStatistics = loadStatisticsTask?.Result ?? new IStatistics[0];
                    existingStatistics.AddRange(loadedStatistics);
                }

                TrackPeriodsMileageStatistics periodsStatistics = null;
                SensorsStatistics sensorsStatistics = null;
                NavigationFiltrationStatistics navigationFiltrationStatistics = null;
                // If several statistics of one type exist, the last in the list is used.
                foreach (IStatistics statistic in existingStatistics) {
                    if (statistic is TrackPeriodsMileageStatistics) periodsStatistics = statistic as TrackPeriodsMileageStatistics;
                    if (statistic is SensorsStatistics) sensorsStatistics = statistic as SensorsStatistics;
                    if (statistic is NavigationFiltrationStatistics) navigationFiltrationStatistics = statistic as NavigationFiltrationStatistics;
                }
                Track requestTrack = CreateTrack(unitId, period, periodsStatistics, sensorsStatistics, navigationFiltrationStatistics);
                if (requestTrack == null) return null;

                // A server error takes precedence; only when none was reported does an empty or
                // missing navigation point list become NotFound with the no-points message.
                if (errorCode == null) {
                    if (navigationFiltrationStatistics?.Points == null || navigationFiltrationStatistics.Points.Length == 0) {
                        errorCode = StatisticsErrorCode.NotFound;
                        errorText = Resources.TrackViewModel_NoPointsError;
                    }
                }

                // The placeholder's RequestId is copied so CancelTrack on the finished view model
                // targets the same server session.
                var trackViewModel = new TrackViewModel(requestTrack, unit) {
                    RequestId = requestViewModel.RequestId,
                    RequestPeriod = period,
                    Customization = customization,
                    ErrorCode = errorCode,
                    ErrorText = errorText,
                    NeedToCenterMap = requestViewModel.NeedToCenterMap,
                    NeedToOpenController = requestViewModel.NeedToOpenController
                };

                // Cancellation is read from the placeholder; a cancelled track is still returned
                // to the caller but not announced.
                if (showOnMap && !requestViewModel.IsCancelled) RaiseTrackShowLoadedEvent(new TrackEventArgs(trackViewModel));
                return trackViewModel;
            });
        }

        /// <summary>
        /// Shortcut that always opens the track module and centers the map.
        /// </summary>
        public Task<TrackViewModel> RequestTrack(UnitViewModel unit, DateTimeRange period, bool showOnMap, TrackCustomizationInfo customization = null, IStatistics[] statistics = null)
        {
            return RequestTrack(unit, period, showOnMap, true, true, customization, statistics);
        }

        private static Track CreateTrack(int unitId, DateTimeRange requestPeriod, TrackPeriodsMileageStatistics periodsStatistics, SensorsStatistics sensorsStatistics, NavigationFiltrationStatistics navigationStatistics) {
            // The track starts empty. Durations and mileage are copied only when there are
            // periods, and IsEmpty becomes false once any parking or movement period is seen.
            var track = new Track {
                UnitId = unitId,
                RequestPeriod = requestPeriod,
                Periods = new TrackPeriod[] {},
                Points = new TrackPoint[] {},
                IsEmpty = true
            };

            var periodsList = new System.Collections.Generic.List<TrackPeriod>(periodsStatistics?.Periods?.Length ?? 0);
            if (periodsStatistics?.Periods != null && periodsStatistics.Periods.Length > 0) {
                track.MovementDuration = periodsStatistics.MovementDuration;
                track.ParkingDuration = periodsStatistics.ParkingDuration;
                track.BreakDuration = periodsStatistics.BreakDuration;
                track.TotalDuration = periodsStatistics.TotalDuration;
                track.MileageKm = periodsStatistics.TotalMileageKm;

                foreach (TrackPeriodMileage period in periodsStatistics.Periods) {
                    periodsList.Add(new TrackPeriod(period.PeriodType, period.Period));
                    if (period.PeriodType == TrackPeriodType.Parking || period.PeriodType == TrackPeriodType.Movement) track.IsEmpty = false;
                }
                track.Periods = periodsList.ToArray();
            }

            if (navigationStatistics?.Points != null && navigationStatistics.Points.Length > 0) {
                var pointList = new System.Collections.Generic.List<TrackPoint>(navigationStatistics.Points.Length);
                int currentPeriodIndex = 0;
                // Periods and points are walked together in one pass, so both are expected in time
                // order; the period index only moves forward.
                TrackPeriod? currentPeriod = currentPeriodIndex < periodsList.Count ? periodsList[currentPeriodIndex] : (TrackPeriod?)null;
                foreach (NavigationPoint point in navigationStatistics.Points) {
                    // Points without valid navigation or without a location are dropped, so Points
                    // can be shorter than the navigation list.
                    if (point.IsNavigationValid == true && point.Navigation.Location != null) {
                        // Skips every non-parking period and every parking period that ended
                        // before the point. Example: periods Movement 10:00–10:30, Parking
                        // 10:30–11:00, Movement 11:00–12:00. A point at 10:45 stops at the parking
                        // period. A point at 11:15 then moves past it and the last movement period
                        // to null.
                        while (currentPeriod != null && (currentPeriod.Value.PeriodType != TrackPeriodType.Parking || currentPeriod.Value.Period.End < point.Timestamp)) {
                            currentPeriodIndex++;

                            if (currentPeriodIndex < periodsList.Count) {
                                currentPeriod = periodsList[currentPeriodIndex];
                            }
                            else {
                                currentPeriod = null;
                            }
                        }

                        TrackPoint trackPoint = new TrackPoint {
                            Location = point.Navigation.Location.Value,
                            Angle = point.Navigation.Angle,
                            Timestamp = point.Timestamp,
                            IsMovement = !currentPeriod?.Period.Contains(point.Timestamp) ?? true
                        };
                        pointList.Add(trackPoint);
                    }
                }
                track.Points = pointList.ToArray();
            }

            // Each track point takes the last speed sample at or before its time, and points
            // before the first sample take the first sample. Example: samples 10:00=30 and
            // 10:05=50 give 30 at 09:58 and 10:03, and 50 at 10:07.
            SensorStatistics speedSensorStatistics = sensorsStatistics?.FindSensor(SpeedSensorDefinition);
            AnalogSensorStatistics speedStatistics = speedSensorStatistics != null ? AnalogSensorStatistics.GetSensorValues(speedSensorStatistics) : null;
            if (speedStatistics?.Points != null && speedStatistics.Points.Length > 0) {
                int currentSpeedPointIndex = 0;
                AnalogSensorValuePoint currentSpeedPointInfo = speedStatistics.Points[currentSpeedPointIndex];
                TrackPoint[] trackPoints = track.Points ?? new TrackPoint[0];
                foreach (TrackPoint trackPoint in trackPoints) {
                    // The speed index only moves forward, so this is one merge pass that relies on
                    // both lists being in time order.
                    while (currentSpeedPointIndex < speedStatistics.Points.Length - 1) {
                        if (trackPoint.Timestamp < speedStatistics.Points[currentSpeedPointIndex + 1].Timestamp) break;
                        currentSpeedPointIndex++;
                        currentSpeedPointInfo = speedStatistics.Points[currentSpeedPointIndex];
                    }
                    
                    trackPoint.Speed = currentSpeedPointInfo.Value;
                }
            }

            return track;
        }

        /// <summary>
        /// Attached only to placeholders announced as loading; on cancellation it sends the server
        /// cancel and detaches itself so later IsCancelled changes send nothing more.
        /// </summary>
        private void RequestViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var track = sender as TrackViewModel;

            if (track == null) return;

            if (e?.PropertyName == nameof(TrackViewModel.IsCancelled))
            {
                CancelTrack(track);
                track.PropertyChanged -= RequestViewModelPropertyChanged;
            }
        }

        /// <summary>
        /// Null tracks are ignored; otherwise a cancel is sent for the track's RequestId through
        /// the statistics proxy.
        /// </summary>
        public void CancelTrack(TrackViewModel track)
        {
            if (track == null) return;
            TrackStatisticsProxyModel.Instance.RequestCancelStatistics(track.RequestId);
        }

        #endregion
    }
}
