using Scout.Platform.Library.Collections;
namespace Scout.Explorer.Modules.Charts.Controller
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    using Scout.Explorer.Modules.Charts.ChartsSelector.Charts;
    using Scout.Explorer.Modules.Charts.Properties;
    using Scout.Infrastructure;
    using Scout.Infrastructure.Geo;
    using Scout.Plugins.Core.Charts;
    using Scout.Plugins.Core.ChartStatistics;
    using Scout.Plugins.Core.Client.Charts;
    using Scout.Plugins.Core.Client.Sensors;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Core.CoreStatistics.Navigation;
    using Scout.Plugins.Core.CoreStatistics.Stp;
    using Scout.Plugins.Core.Olap.Core;
    using Scout.Plugins.Core.Sensors;
    using Scout.Plugins.Core.Sensors.Base;
    using Scout.Plugins.Core.TerminalProfiles;
    using ChartPoint = Scout.Plugins.Core.Charts.ChartPoint;

    #endregion

    /// <summary>
    ///     Поставщик вычисляемотх для профиля данных.
    /// </summary>
    internal sealed class ChartsComputedDataProvider
    {
        #region Constructors

        public ChartsComputedDataProvider()
        {
            _chartStatisticsModel = new ChartStatisticsModel();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Запрашивает создание профиля данных.
        /// </summary>
        /// <param name="request">Запрос для создания профиля данных.</param>
        /// <param name="callback">Функция вызываемая после создания профиля данных.</param>
        public void RequestCreateChartsProfile(ChartsRequest request, Action<ChartGroupViewModel[]> callback = null)
        {
            // A missing unit still invokes the callback, with an empty array, so the caller always
            // gets an answer.
            if (request?.Unit == null)
            {
                callback?.Invoke(new ChartGroupViewModel[0]);
                return;
            }

            var charts = new List<ChartGroupViewModel>();
            UnitsModel.Instance.RequestTerminalProfile(
                request.Unit,
                terminalProfile =>
                    {
                        // The profile is stored on the request even when it is null, clearing any
                        // earlier one.
                        request.Profile = terminalProfile;
                        if (terminalProfile?.SensorsSettings != null)
                        {
                            var baseSensors = terminalProfile.SensorsSettings.GetBaseSensors();
                            var logicalSensors = terminalProfile.SensorsSettings.GetLogicalSensors();
                            var baseChartViewModelGroup = CreateSensorsChartViewModelGroup(baseSensors, Resources.ChartSelector_PhysicalParamsGroupHeader);
                            // Empty groups are left out, so the callback may receive zero, one or
                            // two groups, physical before logical.
                            if (baseChartViewModelGroup.Charts.Count > 0)
                            {
                                charts.Add(baseChartViewModelGroup);
                            }

                            var logicalChartViewModelGroup = CreateSensorsChartViewModelGroup(logicalSensors, Resources.ChartSelector_LogicalSensorsGroupHeader);
                            if (logicalChartViewModelGroup.Charts.Count > 0)
                            {
                                charts.Add(logicalChartViewModelGroup);
                            }
                        }

                        callback?.Invoke(charts.ToArray());
                    });
        }

        /// <summary>
        ///     Запрашивает статистику графиков.
        /// </summary>
        /// <param name="request">Запрос для создания профиля данных.</param>
        /// <param name="callback">Функция вызываемая после вычисления статистики графиков.</param>
        /// <param name="onErrorCallback">Функция вызываемая при ошибке.</param>
        public void RequestChartStatistics(
            ChartsRequest request,
            Action<ChartsRequest> callback,
            Action<ChartsErrorCode> onErrorCallback)
        {
            var unitViewModel = request?.Unit;
            // Unlike profile creation, a missing unit is reported as an error; onErrorCallback is
            // assumed non-null.
            if (unitViewModel == null)
            {
                onErrorCallback(ChartsErrorCode.ProcessingError);
                return;
            }

            // A missing chart set still sends a request with no sensors, which keeps track periods
            // and navigation points coming.
            var sensorCharts = request.SensorCharts ?? new Dictionary<SensorDefinition, ChartInfo>();
            var sensorDefinitions = new SensorDefinition[sensorCharts.Count];
            var sensorCount = 0;
            foreach (var sensorChart in sensorCharts)
            {
                sensorDefinitions[sensorCount] = sensorChart.Key;
                sensorCount++;
            }

            var statisticsRequest = new StartChartStatisticsRequest(
                unitViewModel.UnitId,
                request.RequestPeriod,
                sensorDefinitions);

            // A null task from the model ends the call silently with no callback.
            _chartStatisticsModel.RequestStatisticsAsync(statisticsRequest)?.ContinueWith(
                task =>
                    {
                        // Reading Result on a faulted task rethrows, so a failed request reaches
                        // neither callback. The continuation is not marshalled to the UI thread.
                        var result = task?.Result;
                        if (result == null)
                        {
                            onErrorCallback(ChartsErrorCode.ProcessingError);
                            return;
                        }

                        if (result.ErrorCode != null)
                        {
                            onErrorCallback(ConvertErrorCode(result.ErrorCode.Value));
                            return;
                        }

                        var chartStatistics = result.ChartStatistics;
                        if (chartStatistics == null)
                        {
                            onErrorCallback(ChartsErrorCode.ProcessingError);
                            return;
                        }

                        // Throws if two entries share a sensor definition, and the exception is
                        // left inside the continuation task, so neither callback runs.
                        var computedSensorStatistics = chartStatistics.SensorStatistics.ToDictionary(stat => stat.SensorDefinition);
                        // The three cached results are replaced together for the latest request
                        // only; a second call overwrites what an earlier one produced.
                        _computedSensorStatistics = new ReadOnlyDictionary<SensorDefinition, ChartSensorPoints>(computedSensorStatistics);
                        _computedTrackPeriods = chartStatistics.TrackPeriods;
                        _computedNavigationPoints = chartStatistics.NavigationPoints.ToArray();
                        // The request is passed back unchanged; charts are built afterwards
                        // through CreateSensorChartInfo from the cached statistics.
                        callback(request);
                    });
        }

        /// <summary>
        ///     Создает информацию о графике датчика.
        /// </summary>
        /// <param name="request">Запрос для создания графика.</param>
        /// <param name="sensorDefinition">Определение датчика.</param>
        /// <returns>Информация о графике.</returns>
        public ChartInfo CreateSensorChartInfo(ChartsRequest request, SensorDefinition sensorDefinition)
        {
            // Every missing input yields an empty ChartInfo rather than null, so callers can
            // always render the result.
            if (request == null)
            {
                return new ChartInfo();
            }

            // Statistics must have been received first through RequestChartStatistics.
            if (_computedSensorStatistics == null)
            {
                return new ChartInfo();
            }

            // The profile is set by RequestCreateChartsProfile, so that call must have completed
            // for this request.
            var terminalProfile = request.Profile;
            if (terminalProfile == null)
            {
                return new ChartInfo();
            }

            var sensor = terminalProfile.SensorsSettings?.GetSensor(sensorDefinition);
            if (sensor == null)
            {
                return new ChartInfo();
            }

            var isBoolean = sensorDefinition.SensorType == SensorType.Movement;
            double? lastValue = null;
            var chartPoints = new List<ChartPoint>();
            var trackPoints = _computedNavigationPoints ?? new NavigationPoint[0];
            // Shared across all samples and only moves forward, which assumes the navigation
            // points are sorted by timestamp.
            var trackPointIndex = 0;

            ChartSensorPoints chartSensorPointsStat;

            if (_computedSensorStatistics.TryGetValue(sensorDefinition, out chartSensorPointsStat))
            {
                if (chartSensorPointsStat != null)
                {
                    {
                        foreach (var chartSensorPointStat in chartSensorPointsStat.Points)
                        {
                            if (lastValue != null)
                            {
                                // Fills the gap since the previous sample with one point per track
                                // point timestamped before this sample, each holding the previous
                                // value, so a line drawn smooth cannot slope between two readings.
                                for (; trackPointIndex < trackPoints.Length && trackPoints[trackPointIndex].Timestamp < chartSensorPointStat.Timestamp; trackPointIndex++)
                                {
                                    // Only a navigation point explicitly marked invalid is
                                    // skipped; a null validity still produces a point.
                                    if (trackPoints[trackPointIndex].IsNavigationValid != false)
                                    {
                                        chartPoints.Add(new ChartPoint(trackPoints[trackPointIndex].Timestamp, lastValue.Value));
                                    }
                                }
                            }
                            else
                            {
                                while (trackPointIndex < trackPoints.Length && trackPoints[trackPointIndex].Timestamp < chartSensorPointStat.Timestamp)
                                {
                                    trackPointIndex++;
                                }
                            }

                            // Motion sensors are forced onto 0 or 1: a raw value of 1 gives 1 and
                            // any other byte gives 0, so a value outside the byte range throws
                            // here.
                            var value = isBoolean ? (Convert.ToByte(chartSensorPointStat.Value) == 1 ? 1 : 0) : Convert.ToDouble(chartSensorPointStat.Value);

                            lastValue = value;
                            var chartPointStat = new ChartPoint(chartSensorPointStat.Timestamp, value);
                            chartPoints.Add(chartPointStat);
                        }
                    }
                }
            }

            // Carries the last reading forward over the remaining track points to the end of the
            // track; a sensor with no samples gets no points at all.
            if (lastValue != null)
            {
                for (; trackPointIndex < trackPoints.Length; trackPointIndex++)
                {
                    if (trackPoints[trackPointIndex].IsNavigationValid != false)
                    {
                        chartPoints.Add(new ChartPoint(trackPoints[trackPointIndex].Timestamp, lastValue.Value));
                    }
                }
            }

            var lineInfo = new ChartLineInfo
                               {
                                   Points = chartPoints.ToArray(),
                                   Stroke = new ChartColorInfo(0, 0, 255),
                                   LineType =
                                       ChartLineType.SmoothLine
                               };

            var sensorViewModel = new SensorViewModel(sensor, true);
            var result = new ChartInfo { Lines = new[] { lineInfo }, Title = sensorViewModel.Name, DateTimeRange = request.RequestPeriod };

            return result;
        }

        /// <summary>
        ///     Возвращает местоположение объекта на определенную дату.
        /// </summary>
        /// <param name="date">Дата.</param>
        /// <returns>Местоположение объекта, если таковое имеется.</returns>
        public Location? GetLocationByDateTime(DateTime date, out TrackPeriodType? trackPeriodType)
        {
            Location? location = null;
            trackPeriodType = null;

            // можно в давно прошедших датах не искать
            {
                foreach (var navPoint in _computedNavigationPoints ?? new NavigationPoint[0])
                {
                    // Skips points before the date, so the first valid point at or after it is
                    // used, not the nearest one.
                    if (navPoint.Timestamp < date)
                    {
                        continue;
                    }

                    // Here a null validity counts as invalid, unlike in chart building.
                    if (navPoint.IsNavigationValid == true)
                    {
                        location = navPoint.Navigation.Location;

                        // The phase is taken from the first track period that contains the date
                        // itself, not the point's timestamp, and stays null if none does.
                        foreach (var trackPeriod in _computedTrackPeriods ?? new ReadOnlyList<ChartTrackPeriod>())
                        {
                            var dateTimeRange = trackPeriod.Period;
                            if (dateTimeRange.Contains(date))
                            {
                                trackPeriodType = trackPeriod.PeriodType;
                                break;
                            }
                        }

                        break;
                    }
                }
            }

            return location;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Создает модель представления группы графиков с датчиками.
        /// </summary>
        /// <param name="sensors">Датчики.</param>
        /// <param name="name">Наименование.</param>
        /// <returns>Модель представления группы графиков.</returns>
        private static ChartGroupViewModel CreateSensorsChartViewModelGroup(IEnumerable<Sensor> sensors, string name)
        {
            var result = new ChartGroupViewModel(name, false);
            foreach (var sensor in sensors ?? new Sensor[0])
            {
                if (sensor == null)
                {
                    continue;
                }

#if OLAP_CORE_SENSORS
                var sensorType = CoreSensors.ConvertFromObsolete(sensor.SensorType);
#else
                // Every sensor type counts as current: only the registered-info check below drops
                // sensors.
                object sensorType = sensor.SensorType;
#endif
                // Sensors whose type has no current equivalent or no registered info are dropped
                // from the selector.
                if (sensorType == null || SensorManager.Instance.GetSensorInfo(sensor.SensorType) == null)
                {
                    continue;
                }

                var sensorViewModel = new SensorViewModel(sensor, true);

                result.Charts.Add(new SensorChartViewModel(sensorViewModel, SensorValueFormat.ValueWithAbbreviation));
            }

            return result;
        }

        private static ChartsErrorCode ConvertErrorCode(ChartStatisticsErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ChartStatisticsErrorCode.Timeout:
                    return ChartsErrorCode.Timeout;
                case ChartStatisticsErrorCode.NotLicensed:
                    return ChartsErrorCode.NotLicensed;
                case ChartStatisticsErrorCode.NoData:
                    return ChartsErrorCode.NoData;
                case ChartStatisticsErrorCode.ProcessingError:
                // An inactive archive file is shown as an ordinary processing error.
                case ChartStatisticsErrorCode.InactiveArchiveFileError:
                    return ChartsErrorCode.ProcessingError;
            }

            // Any code not listed above falls through to Unknown.
            return ChartsErrorCode.Unknown;
        }

        #endregion

        #region Fields

        /// <summary>
        ///     Сервис вычисления статистик графиков.
        /// </summary>
        private readonly ChartStatisticsModel _chartStatisticsModel;

        /// <summary>
        ///     Вычисленные статистики для графиков.
        /// </summary>
        private IReadOnlyDictionary<SensorDefinition, ChartSensorPoints> _computedSensorStatistics;

        /// <summary>
        ///     Вычисленные периоды трека.
        /// </summary>
        private IReadOnlyCollection<ChartTrackPeriod> _computedTrackPeriods;

        /// <summary>
        ///     Вычисленные точки навигации.
        /// </summary>
        private NavigationPoint[] _computedNavigationPoints;

        #endregion
    }
}
