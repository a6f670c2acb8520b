/*
 * Builds track view models from server statistics and passes track and chart requests to
 * subscribers through events, all through one shared, lazily created instance. RequestTrack runs
 * on a background task through Process. It asks TrackStatisticsModel only for the statistics the
 * caller did not pass in, then assembles a Track in CreateTrack from mileage periods, navigation
 * points and the speed sensor. While the request runs, a placeholder view model is raised through
 * TrackShowLoadingEvent once the server returns a session id, and setting IsCancelled on it
 * triggers CancelTrack. The remaining public methods only wrap their arguments in event args and
 * raise the matching event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.TrackStatistics;

using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Properties;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Navigation.Snf;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.CoreStatistics.Ss.Analog;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.CoreStatistics.Stpm;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.Client.Tracks
{
    public class TracksModel
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the instance on the first read of Instance and then returns that
        /// same object; with the default mode only one thread runs the constructor.
        /// </summary>
        private static readonly Lazy<TracksModel> InstanceFactory = new Lazy<TracksModel>(() => new TracksModel());
        public static TracksModel Instance => InstanceFactory.Value;

        /// <summary>
        /// This same definition is sent in SensorsDefinition and used again in FindSensor when the
        /// track is built, so the lookup matches what was requested.
        /// </summary>
        private static readonly SensorDefinition SpeedSensorDefinition =
            new SensorDefinition(SensorType.Speed, null, SensorValueFormat.Value);

        private static readonly StatisticsDefinition TracksPeriodMileageDefinition = 
            new StatisticsDefinition(CoreStatisticsId.TrackPeriodsMileage, null);

        /// <summary>
        /// Asks the sensors statistics for the speed sensor only.
        /// </summary>
        private static readonly StatisticsDefinition SensorsDefinition = 
            new StatisticsDefinition(CoreStatisticsId.Sensors, new SensorsStatisticsSettings { Sensors = new[] { SpeedSensorDefinition } });

        private static readonly StatisticsDefinition NavigationFiltrationDefinition =
            new StatisticsDefinition(CoreStatisticsId.NavigationFiltration, null);

        /// <summary>
        /// Событие, возникающее при необходимости удалить объект трека с физической карты 
        /// </summary>
        public event EventHandler<TrackEventArgs> TrackRemoveRequestEvent;
        private void RaiseTrackRemoveRequestEvent(TrackEventArgs e)
        {
            TrackRemoveRequestEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Событие, возникающее при необходимости удалить все объекты треков с физической карты 
        /// </summary>
        public event EventHandler TrackRemoveAllRequestEvent;
        /// <summary>
        /// Remove-all handlers run first, then AllTrackRemovedEvent is raised, so its subscribers
        /// see the tracks already removed.
        /// </summary>
        private void RaiseTrackRemoveAllRequestEvent()
        {
            TrackRemoveAllRequestEvent?.Invoke(this, EventArgs.Empty);

            RaiseAllTracksRemovedEvent();
        }

        /// <summary>
        /// Событие, возникающее при необходимости изменения текущей позиции трека, загруженного на карту
        /// </summary>
        public event EventHandler<ChartPositionInfoEventArgs> TrackPositionChangedEvent;
        private void RaiseTrackPositionChangedEvent(ChartPositionInfoEventArgs e)
        {
            TrackPositionChangedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Raised with a finished track view model that should be shown.
        /// </summary>
        public event EventHandler<TrackEventArgs> TrackShowLoadedEvent;
        private void RaiseTrackShowLoadedEvent(TrackEventArgs e)
        {
            TrackShowLoadedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Raised with the placeholder view model while its statistics are still loading.
        /// </summary>
        public event EventHandler<TrackEventArgs> TrackShowLoadingEvent;
        private void OnTrackShowLoadingEvent(TrackEventArgs e)
        {
            TrackShowLoadingEvent?.Invoke(this, e);
        }

        public event EventHandler AllTrackRemovedEvent;
        private void RaiseAllTracksRemovedEvent()
        {
            AllTrackRemovedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised so that subscribers drop the charts that belong to the given request.
        /// </summary>
        public event EventHandler<ChartsRequestEventArgs> ChartsRemoveEvent;
        private void RaiseChartsRemoveEvent(ChartsRequestEventArgs e)
        {
            ChartsRemoveEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Private, so Instance is the only way to get the model.
        /// </summary>
        private TracksModel()
        {
        }

        /// <summary>
        /// Удаляет все треки
        /// </summary>
        public void RemoveAllTracks()
        {
            RaiseTrackRemoveAllRequestEvent();
        }

        public void RemoveCharts(ChartsRequest chartsRequest)
        {
            RaiseChartsRemoveEvent(new ChartsRequestEventArgs
            {
                ChartsRequest = chartsRequest
            });
        }

        /// <summary>
        /// Изменяет текущее время трека
        /// </summary>
        /// <param name="eventSender">Источник события</param>
        /// <param name="currentRequest">Запрос источника</param>
        /// <param name="value">Время</param>
        public void ChangeTrackCurrentTime(object eventSender, ChartsRequest currentRequest, DateTime value)
        {
            RaiseTrackPositionChangedEvent(new ChartPositionInfoEventArgs
            {
                ChartRequest = currentRequest,
                Position = value,
                EventSource = eventSender
            });
        }

        /// <summary>
        /// Raises the loaded event again for a track that already exists, without fetching any
        /// data.
        /// </summary>
        public void ShowTrackLoaded(TrackViewModel oldTrack)
        {
            RaiseTrackShowLoadedEvent(new TrackEventArgs(oldTrack));
        }

        /// <summary>
        /// Удаляет выбранный трек
        /// </summary>
        /// <param name="track">Выбранный трек</param>
        public void RemoveTrack(TrackViewModel track)
        {
            RaiseTrackRemoveRequestEvent(new TrackEventArgs(track));
        }

        /// <summary>
        /// Событие, возникающее при необходимости удалить объект трека с физической карты 
        /// </summary>
        public event EventHandler<TrackEventArgs> UserTrackRemoveEvent;

        /// <summary>
        /// Kept apart from TrackRemoveRequestEvent, so subscribers can tell a removal the user
        /// started from one the program requested.
        /// </summary>
        private void RaiseUserTrackRemoveEvent(TrackEventArgs e)
        {
            this.UserTrackRemoveEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Удаляет выбранный трек
        /// </summary>
        /// <param name="track">выбранный трек</param>
        public void UserRemoveTrack(TrackViewModel track)
        {
            this.RaiseUserTrackRemoveEvent(new TrackEventArgs(track));
        }


        /// <summary>
        /// Runs on the thread pool. If processMethod throws, the exception goes to ExceptionPolicy
        /// and fallbackMethod is tried; an exception from the fallback is only logged. When both
        /// fail or are absent, the task result is default(TOut), which is null for view models. A
        /// normal return from processMethod, even null, skips the fallback.
        /// </summary>
        private static Task<TOut> Process<TOut>(Func<TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
            {
                if (processMethod != null)
                    try
                    {
                        return processMethod();
                    }
                    catch (Exception ex)
                    {
                        ExceptionPolicy.Instance?.HandleException(ex);
                    }

                if (fallbackMethod != null)
                    try
                    {
                        return fallbackMethod();
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog?.ErrorException(ex);
                    }

                return default(TOut);
            });
        }

        /// <summary>
        /// Запрашивает данные и создает трек
        /// </summary>
        /// <param name="unit">Объект наблюдения</param>
        /// <param name="period">Запрашиваемый период данных</param>
        /// <param name="showOnMap">Следует ли сразу выводить данные в контрол</param>
        /// <param name="openTrackModule">Следует ли открыть модуль трек</param>
        /// <param name="needToCenter">Следует ли центрировать карту на треке</param>
        /// <param name="customization">Параметры кастомизации трека</param>
        /// <param name="statistics">Уже полученные статистики, которые не нужно запрашивать повторно</param>
        public Task<TrackViewModel> RequestTrack(UnitViewModel unit, DateTimeRange period, bool showOnMap, bool openTrackModule, bool needToCenter, TrackCustomizationInfo customization = null, IStatistics[] statistics = null)
        {
            // This whole body runs on the background thread and blocks it while the statistics are
            // awaited.
            return Process(() =>
            {
                // A null unit ends the task with a null result, and no events are raised.
                if (unit == null)
                    return null;

                int unitId = unit.UnitId;

                // Statistics definitions are compared through the hash set. Because the static
                // instances are reused, each one can be removed by reference.
                var requested = new HashSet<StatisticsDefinition> { TracksPeriodMileageDefinition, SensorsDefinition, NavigationFiltrationDefinition };
                var included = new HashSet<StatisticsDefinition>();
                var result = new List<IStatistics>(3);
                // A null array counts as empty, and statistics of other types are ignored. If two
                // statistics of the same type are passed, both are kept, and the later one wins in
                // the loop after the request.
                foreach (var stat in statistics ?? new IStatistics[0])
                {
                    if (stat is TrackPeriodsMileageStatistics || stat is SensorsStatistics || stat is NavigationFiltrationStatistics)
                    {
                        if (stat is TrackPeriodsMileageStatistics)
                            included.Add(TracksPeriodMileageDefinition);
                        if (stat is SensorsStatistics)
                            included.Add(SensorsDefinition);
                        if (stat is NavigationFiltrationStatistics)
                            included.Add(NavigationFiltrationDefinition);
                        result.Add(stat);
                    }
                }

                // Example: if the caller passes only SensorsStatistics, the set still holds the
                // mileage and navigation definitions, and only those two are requested.
                requested.ExceptWith(included);

                // This empty track backs the placeholder view model that is shown while loading
                // and can be cancelled.
                var request = new Track
                {
                    IsEmpty = true,
                    RequestPeriod = period,
                    Periods = new TrackPeriod[0],
                    Points = new TrackPoint[0],
                    UnitId = unitId
                };

                var requestViewModel = new TrackViewModel(request, unit)
                {
                    Customization = customization,
                    RequestPeriod = period,
                    NeedToCenterMap = needToCenter,
                    NeedToOpenController = openTrackModule
                };

                StatisticsErrorCode? lastStatisticsErrorCode = null;
                string lastStatisticsErrorText = null;
                // The server is queried only for the statistics that were not supplied. If all
                // were supplied, the track is built from those alone.
                if (requested.Count > 0)
                {
                    // The first callback runs only when showOnMap is true and the response is OK
                    // with a session id. It stores the session id as RequestId, watches for
                    // cancellation, and raises the loading event. The second callback keeps the
                    // final error code and text so they can be read after the wait.
                    var getStatisticsTask = TrackStatisticsModel.Instance.RequestStatistics(unitId, period, requested.ToArray(),
                        response =>
                        {
                            if(!showOnMap)
                                return;
                            if (response == null || response.Status != StatisticsResponseStatus.OK || !response.SessionId.HasValue)
                                return;
                            requestViewModel.RequestId = response.SessionId.Value;
                            requestViewModel.PropertyChanged += RequestViewModelPropertyChanged;
                            OnTrackShowLoadingEvent(new TrackEventArgs(requestViewModel));
                        },
                        finalResponse =>
                        {
                            if (finalResponse == null)
                                return;
                            lastStatisticsErrorCode = finalResponse.ErrorCode;
                            lastStatisticsErrorText = finalResponse.ErrorText;
                        });
                    // Waits for at most one hour. On timeout the task returns null, and no loaded
                    // event is raised. If the call returns no task, the ?. operator skips both the
                    // wait and this return, and no statistics are added.
                    if (getStatisticsTask?.Wait(TimeSpan.FromHours(1)) == false) return null;
                    // If the statistics task faulted, Result throws an AggregateException, and
                    // Process hands it to ExceptionPolicy.
                    var newStatistics = getStatisticsTask?.Result ?? new IStatistics[0];
                    result.AddRange(newStatistics);
                }

                TrackPeriodsMileageStatistics periodsStatistics = null;
                SensorsStatistics sensorsStatistics = null;
                NavigationFiltrationStatistics navigationStatistics = null;

                // Sorts the collected statistics by type. If a type appears more than once, the
                // last one wins.
                foreach (var curStatistics in result)
                {
                    if (curStatistics is TrackPeriodsMileageStatistics)
                        periodsStatistics = curStatistics as TrackPeriodsMileageStatistics;
                    if (curStatistics is SensorsStatistics)
                        sensorsStatistics = curStatistics as SensorsStatistics;
                    if (curStatistics is NavigationFiltrationStatistics)
                        navigationStatistics = curStatistics as NavigationFiltrationStatistics;
                }

                var track = CreateTrack(unitId, period, periodsStatistics, sensorsStatistics, navigationStatistics);
                if (track == null)
                    return null;

                // A server error always takes precedence. Only when there was no error and there
                // are no navigation points is the no-points message set, so an empty period is
                // still shown with an explanation.
                if (!lastStatisticsErrorCode.HasValue)
                {
                    // если ошибки не было, но точек за период нет - выставляем ошибку об отсутствии точек
                    if (((navigationStatistics?.Points == null) || (navigationStatistics.Points.Length == 0)))
                    {
                        lastStatisticsErrorCode = StatisticsErrorCode.CustomError;
                        lastStatisticsErrorText = Resources.TrackViewModel_NoPointsError;
                    }
                }

                // The final view model copies RequestId and the flags from the placeholder, so a
                // later CancelTrack on it targets the same server session.
                var viewModel = new TrackViewModel(track, unit)
                {
                    RequestId = requestViewModel.RequestId,
                    RequestPeriod = period,
                    Customization = customization,
                    ErrorCode = lastStatisticsErrorCode,
                    ErrorText =  lastStatisticsErrorText,
                    NeedToCenterMap = requestViewModel.NeedToCenterMap,
                    NeedToOpenController = requestViewModel.NeedToOpenController
                };
                // If the user cancelled the placeholder, the loaded event is skipped, but the
                // built view model is still returned to the caller.
                if (showOnMap && !requestViewModel.IsCancelled)
                {
                    RaiseTrackShowLoadedEvent(new TrackEventArgs(viewModel));
                }

                return viewModel;
            });
        }

        /// <summary>
        /// Запрашивает данные и создает трек
        /// </summary>
        /// <param name="unit">Объект наблюдения</param>
        /// <param name="period">Запрашиваемый период данных</param>
        /// <param name="showOnMap">Следует ли сразу выводить данные в контрол</param>
        /// <param name="customization">Параметры кастомизации трека</param>
        /// <param name="statistics">Уже полученные статистики, которые не нужно запрашивать повторно</param>
        public Task<TrackViewModel> RequestTrack(UnitViewModel unit, DateTimeRange period, bool showOnMap, TrackCustomizationInfo customization = null, IStatistics[] statistics = null)
        {
            // Calls the full overload with openTrackModule and needToCenter both true.
            return RequestTrack(unit, period, showOnMap, true, true, customization, statistics);
        }

        /// <summary>
        /// Builds the track from the three statistics, each of which may be null. The result is at
        /// least an empty track with empty arrays and IsEmpty true.
        /// </summary>
        private static Track CreateTrack(int unitId, DateTimeRange requestPeriod, TrackPeriodsMileageStatistics periodsStatistics, SensorsStatistics sensorsStatistics, NavigationFiltrationStatistics navigationStatistics)
        {
            var result = new Track
            {
                UnitId = unitId,
                RequestPeriod = requestPeriod,
                Periods = new TrackPeriod[0],
                Points = new TrackPoint[0],
                IsEmpty = true
            };

            var periods = new List<TrackPeriod>(periodsStatistics?.Periods?.Length ?? 0);
            // Durations and mileage are set only when there is at least one period. IsEmpty
            // becomes false only when a Movement or Parking period exists; periods of other types
            // alone leave it true.
            if (periodsStatistics?.Periods != null && periodsStatistics.Periods.Length != 0)
            {
                result.MovementDuration = periodsStatistics.MovementDuration;
                result.ParkingDuration = periodsStatistics.ParkingDuration;
                result.BreakDuration = periodsStatistics.BreakDuration;
                result.TotalDuration = periodsStatistics.TotalDuration;
                result.MileageKm = periodsStatistics.TotalMileageKm;

                foreach (var period in periodsStatistics.Periods)
                {
                    periods.Add(new TrackPeriod(period.PeriodType, period.Period));

                    if (period.PeriodType == TrackPeriodType.Movement || period.PeriodType == TrackPeriodType.Parking)
                        result.IsEmpty = false;
                }

                result.Periods = periods.ToArray();
            }

            if (navigationStatistics?.Points != null && navigationStatistics.Points.Length != 0)
            {
                List<TrackPoint> points = new List<TrackPoint>(navigationStatistics.Points.Length);
                var periodIndex = 0;
                // Holds a single index into the periods, which only moves forward. This expects
                // both the points and the periods to be in time order.
                var currentPeriod = periodIndex < periods.Count ? periods[periodIndex] : (TrackPeriod?)null;

                foreach (var rawPoint in navigationStatistics.Points)
                {
                    // A null IsNavigationValid counts as invalid. Points without a location are
                    // dropped as well, so fewer track points than raw points may result.
                    if (rawPoint.IsNavigationValid != true || rawPoint.Navigation.Location == null) continue;
                    // Moves on to the first Parking period that ends at or after this point's
                    // time, skipping every period of another type.
                    while (currentPeriod.HasValue && (currentPeriod.Value.PeriodType != TrackPeriodType.Parking || currentPeriod.Value.Period.End < rawPoint.Timestamp))
                    {
                        periodIndex++;
                        currentPeriod = periodIndex < periods.Count ? periods[periodIndex] : (TrackPeriod?)null;
                    }
                    // A point counts as movement unless it falls inside the current parking
                    // period, as judged by DateTimeRange.Contains. Example: with parking from
                    // 10:00 to 10:30, a point at 09:55 and one at 10:40 (when no later parking
                    // exists) count as movement, and a point at 10:10 does not.
                    var point = new TrackPoint
                    {
                        Location = rawPoint.Navigation.Location.Value,
                        Angle = rawPoint.Navigation.Angle,
                        Timestamp = rawPoint.Timestamp,
                        IsMovement = currentPeriod == null || !currentPeriod.Value.Period.Contains(rawPoint.Timestamp)
                    };

                    points.Add(point);
                }

                result.Points = points.ToArray();
            }

            // The speed sensor is looked up with the same definition that was requested. When the
            // sensor or its values are missing, points keep a null Speed.
            var speedSensorStatistics = sensorsStatistics?.FindSensor(SpeedSensorDefinition);
            var chartInfo = speedSensorStatistics != null ? AnalogSensorStatistics.GetSensorValues(speedSensorStatistics) : null;

            // обогащаем трек спидом с датчика
            if (chartInfo?.Points != null && chartInfo.Points.Length != 0)
            {
                // Each point takes the latest speed sample at or before its own time; points
                // before the first sample take the first sample. Example: samples at 10:00 = 40
                // and 10:05 = 60 give 40 for points at 09:58 and 10:03, and 60 for a point at
                // 10:07.
                var speedValueIndex = 0;
                var speedValue = chartInfo.Points[speedValueIndex];
                foreach (var point in result.Points ?? new TrackPoint[0])
                {
                    while (speedValueIndex < chartInfo.Points.Length - 1 && point.Timestamp >= chartInfo.Points[speedValueIndex + 1].Timestamp)
                    {
                        speedValueIndex++;
                        speedValue = chartInfo.Points[speedValueIndex];
                    }

                    point.Speed = speedValue.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Reacts to any change notification for IsCancelled. It cancels the server statistics and
        /// then unsubscribes, so this runs once for each placeholder.
        /// </summary>
        private void RequestViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(!(sender is TrackViewModel track))
                return;
            if (e?.PropertyName == nameof(TrackViewModel.IsCancelled))
            {
                CancelTrack((TrackViewModel)sender);
                track.PropertyChanged -= RequestViewModelPropertyChanged;
            }
        }

        /// <summary>
        /// A null track is ignored. Otherwise the track's RequestId is passed to
        /// TrackStatisticsModel to cancel the statistics session.
        /// </summary>
        public void CancelTrack(TrackViewModel track)
        {
            if (track == null)
                return;
            TrackStatisticsModel.Instance.RequestCancelStatistics(track.RequestId);
        }
    }
}
