/*
 * Holds the per-statistic settings of a custom report as a list of settings objects. Each settings
 * class reports the statistic type id it belongs to and clones itself by copying its own fields.
 * CustomReportSettings.Clone relies on those item clones to produce an independent copy of the
 * whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.Reports.CustomReports
{
    public class CustomReportSettings : IReportSettings
    {
        public List<ICustomReportSettings> Settings { get; }

        public CustomReportSettings(IEnumerable<ICustomReportSettings> settings)
        {
            // ToList copies the sequence into a new list, so later changes to the caller's
            // collection do not show here, though the items are the same objects; a null argument
            // yields an empty list, so Settings is never null after construction.
            var convertedSettings = settings?.ToList();

            if (convertedSettings == null)
            {
                convertedSettings = new List<ICustomReportSettings>(); 
            }

            Settings = convertedSettings;
        }

        public string Test { get; set; }

        #region Implementation of IReportSettings
        /// <summary>
        /// Each item is cloned into a new list, so editing the copy's items or list leaves this
        /// instance untouched.
        /// </summary>
        public IReportSettings Clone()
        {
            return new CustomReportSettings(Settings.Select(x => x.Clone()));
        }
        #endregion
    }

    public class DefaultSettingsDto : ICustomReportSettings
    {
        /// <summary>
        /// Unlike the other settings classes, whose ids are fixed, this one takes its statistic id
        /// from the caller and keeps it for its lifetime.
        /// </summary>
        private Guid _statisticTypeId;
        public Guid StatisticTypeId { get { return _statisticTypeId; } }

        public DefaultSettingsDto(Guid statisticTypeId)
        {
            _statisticTypeId = statisticTypeId;
        }

        public ICustomReportSettings Clone()
        {
            return new DefaultSettingsDto(_statisticTypeId);
        }
    }

    public class FuelDefuelSettingsDto : ICustomReportSettings
    {
        /// <summary>
        /// Every instance reports the fueling/defueling statistic id, whatever its field values.
        /// </summary>
        public Guid StatisticTypeId { get { return CoreStatistics.CoreStatisticsId.FuelingDefueling; } }

        public string FuelEventType { get; set; }

        public double FuelMaxConsuption { get; set; }

        public ICustomReportSettings Clone()
        {
            // FuelEventType and FuelMaxConsuption are carried over to the clone.
            return new FuelDefuelSettingsDto
            {
                FuelEventType = FuelEventType,
                FuelMaxConsuption = FuelMaxConsuption
            };
        }
    }

    public class MoveParkingSettingsDto : ICustomReportSettings
    {
        public Guid StatisticTypeId { get { return CoreStatistics.CoreStatisticsId.MovementAndParkings; } }

        public ICustomReportSettings Clone()
        {
            // Duration is carried over to the clone.
            return new MoveParkingSettingsDto { Duration = Duration };
        }

        public double Duration { get; set; }
    }

    public class SensorValueSettingsDto : ICustomReportSettings
    {
        public Guid StatisticTypeId { get { return CoreStatistics.CoreStatisticsId.Sensors; } }

        public ICustomReportSettings Clone()
        {
            // SensorType and SensorNumber are carried over to the clone.
            return new SensorValueSettingsDto { SensorType = SensorType, SensorNumber = SensorNumber };
        }

        public string SensorType { get; set; }

        public int SensorNumber { get; set; }
    }

    public class MovementAndParkingsSummarySettingsDto : ICustomReportSettings
    {
        public Guid StatisticTypeId => CoreStatistics.CoreStatisticsId.MovementAndParkingsSummary;

        public ICustomReportSettings Clone()
        {
            // All three shift fields are copied, so the clone matches the original's shift times
            // and flag.
            return new MovementAndParkingsSummarySettingsDto
            {
                ShiftBeginTime = ShiftBeginTime,
                ShiftEndTime = ShiftEndTime,
                IsShiftsConsidered = IsShiftsConsidered
            };
        }

        public TimeSpan ShiftBeginTime { get; set; }

        public TimeSpan ShiftEndTime { get; set; }

        public bool IsShiftsConsidered { get; set; }
    }
}
