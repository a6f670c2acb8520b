/*
 * Immutable bundle of the statistics inputs gathered for one request period. These are the fuel
 * sensor, track period, navigation filtration and motor mode statistics, plus the allowing-sensor
 * points. The constructor is the only place values are set, and each getter returns its backing
 * field as is. Nothing is copied or validated, so nulls pass straight through to consumers.
 */
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.CoreStatistics.Navigation.Snf;
using Scout.Plugins.Core.CoreStatistics.Smm;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.CoreStatistics.Stp;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    /// <summary>
    /// Сыройбработки датчика
    /// </summary>
    internal sealed class StatisticsData
    {
        /// <summary>
        /// Readonly fields keep the bundle fixed after construction. The list is stored by
        /// reference, though, so later changes by whoever owns it are visible through
        /// `AllowingPoints`.
        /// </summary>
        private readonly DateTimeRange _requestPeriod;
        private readonly SensorStatistics _fuelSensorStatistics;
        private readonly TrackPeriodsStatistics _trackPeriodStatistics;
        private readonly NavigationFiltrationStatistics _navigationStatistics;
        private readonly MotorModesStatistics _motorModesStatistics;
        private readonly IReadOnlyList<AllowingSensorPoint> _allowingPoints;

        /// <summary>
        /// Arguments map one-to-one onto the fields in declaration order. There is no check that
        /// the statistics actually cover `requestPeriod`.
        /// </summary>
        public StatisticsData(DateTimeRange requestPeriod, 
            SensorStatistics fuelSensorStatistics, 
            TrackPeriodsStatistics trackPeriodStatistics, 
            NavigationFiltrationStatistics navigationStatistics, 
            MotorModesStatistics motorModesStatistics,
            IReadOnlyList<AllowingSensorPoint> allowingPoints)
        {
            _requestPeriod = requestPeriod;
            _fuelSensorStatistics = fuelSensorStatistics;
            _trackPeriodStatistics = trackPeriodStatistics;
            _navigationStatistics = navigationStatistics;
            _motorModesStatistics = motorModesStatistics;
            _allowingPoints = allowingPoints;
        }

        public DateTimeRange RequestPeriod
        {
            get { return _requestPeriod; }
        }

        public SensorStatistics FuelSensorStatistics
        {
            get { return _fuelSensorStatistics; }
        }

        public TrackPeriodsStatistics TrackPeriodStatistics
        {
            get { return _trackPeriodStatistics; }
        }

        public NavigationFiltrationStatistics NavigationStatistics
        {
            get { return _navigationStatistics; }
        }

        public MotorModesStatistics MotorModesStatistics
        {
            get { return _motorModesStatistics; }
        }

        /// <summary>
        /// Признак активности датчиков при выполнении алгоритмов
        /// </summary>
        public IReadOnlyList<AllowingSensorPoint> AllowingPoints
        {
            get { return _allowingPoints; }
        }
    }
}
