/*
 * Translates custom report settings in three directions: statistic type ids become settings
 * objects, named template filters become settings objects filled from their values, and settings
 * objects become template filters again. The two forward overloads create each kind of settings
 * object at most once per call, checking the matching instance field, and return a new list. The
 * reverse overload is a lazy iterator that yields filters for each settings object it recognises.
 * Both forward overloads share the instance fields, so each call overwrites what the previous one
 * left there.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Reports.CustomReports.Template;
using static Scout.Plugins.Core.Reports.CustomReports.Template.FuelingDefuelingEventsStatisticsSettings;
using Scout.Plugins.Core.Reports.CustomReports.Template.Settings;

namespace Scout.Plugins.Core.Reports.CustomReports
{
    /// <summary>
    /// Converts between statistic ids, template filters and custom report settings. The settings
    /// objects are held in instance fields, which are reset at the start of each call.
    /// </summary>
    public class CustomReportTemplateSettingsConverter
    {
        /// <summary>
        /// ! КОСТЫЛЬ - замена List<CoreStatisticsType> 
        /// Преобразует статистику в список настроек
        /// </summary>
        public List<ICustomReportSettings> Convert(IReadOnlyCollection<Guid> statisticsType)
        {
            var result = new List<ICustomReportSettings>();
            // Only these two fields are reset, since this overload never reads the fuel or sensor
            // fields.
            _moveParkingSettingsDto = null;
            _movementAndParkingsSummarySettingsDto = null;

            // A null collection gives an empty list, not null.
            if (statisticsType == null)
            {
                return result;
            }

            // Ids other than movement-and-parkings and its summary produce nothing. Example:
            // [MovementAndParkings, Summary, MovementAndParkings] yields two objects,
            // movement-and-parkings first, because the field check skips the repeat.
            foreach (var type in statisticsType)
            {

                if (type == CoreStatistics.CoreStatisticsId.MovementAndParkings)
                {
                    if (_moveParkingSettingsDto == null)
                    {
                        _moveParkingSettingsDto = new MoveParkingSettingsDto();
                        result.Add(_moveParkingSettingsDto);
                    }
                }
                else if (type == CoreStatistics.CoreStatisticsId.MovementAndParkingsSummary)
                {
                    if (_movementAndParkingsSummarySettingsDto == null)
                    {
                        _movementAndParkingsSummarySettingsDto = new MovementAndParkingsSummarySettingsDto();
                        result.Add(_movementAndParkingsSummarySettingsDto);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// ! КОСТЫЛЬ - замена List<FilterSettings>
        /// Преобразует фильтры в список настроек
        /// </summary>
        public List<ICustomReportSettings> Convert(IReadOnlyCollection<IFilterSettings> filterSettings)
        {
            var result = new List<ICustomReportSettings>();
            _fuelDefuelSettingsDto = null;
            _moveParkingSettingsDto = null;
            _sensorValueSettingsDto = null;
            _movementAndParkingsSummarySettingsDto = null;
            if (filterSettings == null)
            {
                return result;
            }

            // Filters match by exact, case-sensitive name and unknown names are ignored. A
            // repeated name overwrites the value set earlier. Both fuel filters fill the same fuel
            // object, so either one alone is enough to create it.
            foreach (var filter in filterSettings)
            {
                if (filter.FilterName == "Settings_Fuel_EventType")
                {
                    if (_fuelDefuelSettingsDto == null)
                    {
                        _fuelDefuelSettingsDto = new FuelDefuelSettingsDto();
                    }

                    _fuelDefuelSettingsDto.FuelEventType = filter.FilterValue?.ToString();
                }
                else if (filter.FilterName == "Settings_Fuel_Consumption")
                {
                    if (_fuelDefuelSettingsDto == null)
                    {
                        _fuelDefuelSettingsDto = new FuelDefuelSettingsDto();
                    }

                    // A null or unparsable value leaves value at 0, which the reverse Convert
                    // drops because it emits consumption only above 0. Example: "12.5" parses with
                    // the current culture to 12.5.
                    double.TryParse(filter.FilterValue?.ToString(), out double value);
                    _fuelDefuelSettingsDto.FuelMaxConsuption = value;
                }
                else if (filter.FilterName == "Settings_MoveParking_Duration")
                {
                    if (_moveParkingSettingsDto == null)
                    {
                        _moveParkingSettingsDto = new MoveParkingSettingsDto();
                    }

                    // The value must be a boxed double; an int, a string or null makes this
                    // unboxing cast throw.
                    _moveParkingSettingsDto.Duration = (double)filter.FilterValue;
                }
                else if (filter.FilterName == "Settings_SensorValues_SensorType")
                {
                    if (_sensorValueSettingsDto == null)
                    {
                        _sensorValueSettingsDto = new SensorValueSettingsDto();
                    }

                    _sensorValueSettingsDto.SensorType = filter.FilterValue?.ToString();
                }
                else if (filter.FilterName == "Settings_MovementAndParkingsSummary")
                {
                    // Only the filter's presence matters here; the summary object keeps its
                    // default shift times and flag.
                    if (_movementAndParkingsSummarySettingsDto == null)
                    {
                        _movementAndParkingsSummarySettingsDto = new MovementAndParkingsSummarySettingsDto();
                    }
                }
            }

            // The output order is fixed: fuel, movement-and-parkings, sensors, then summary. Only
            // objects made in this call are added here.
            if (_fuelDefuelSettingsDto != null)
            {
                result.Add(_fuelDefuelSettingsDto);
            }

            if (_moveParkingSettingsDto != null)
            {
                result.Add(_moveParkingSettingsDto);
            }

            if (_sensorValueSettingsDto != null)
            {
                result.Add(_sensorValueSettingsDto);
            }

            if (_movementAndParkingsSummarySettingsDto != null)
            {
                result.Add(_movementAndParkingsSummarySettingsDto);
            }

            return result;
        }

        /// <summary>
        /// Обратное преобразование
        /// </summary>
        public IEnumerable<IFilterSettings> Convert(IEnumerable<ICustomReportSettings> customReportSettings)
        {
            // Nothing here runs until the result is enumerated, so a null argument fails at that
            // point rather than at the call. Each item is tested against every settings class, and
            // a DefaultSettingsDto or any other type yields nothing.
            foreach (var settings in customReportSettings)
            {
                var fuelDefuelSettings = settings as FuelDefuelSettingsDto;
                if (fuelDefuelSettings != null)
                {
                    // A null or empty event type produces no filter.
                    if (!string.IsNullOrEmpty(fuelDefuelSettings.FuelEventType))
                    {
                        yield return new FuelEventType()
                        {
                            FilterValue = fuelDefuelSettings.FuelEventType
                        };
                    }

                    // Zero or negative consumption is not written. The number is turned into text
                    // with the current culture, the same culture the TryParse in the filter
                    // overload uses.
                    if (fuelDefuelSettings.FuelMaxConsuption > 0)
                    {
                        yield return new FuelMaxConsumption()
                        {
                            FilterValue = fuelDefuelSettings.FuelMaxConsuption.ToString()
                        };
                    }
                }

                var moveParkingSettings = settings as MoveParkingSettingsDto;
                if (moveParkingSettings != null)
                {
                    // Duration is emitted even when it is 0, and the sensor type below is emitted
                    // even when null.
                    yield return new MoveParkingStatisticsSettings.Duration()
                    {
                        FilterValue = moveParkingSettings.Duration
                    };
                }

                var sensorValueSettings = settings as SensorValueSettingsDto;
                if (sensorValueSettings != null)
                {
                    yield return new SensorValueStatisticsSettings.SensorType()
                    {
                        FilterValue = sensorValueSettings.SensorType
                    };
                }

                var summarySettings = settings as MovementAndParkingsSummarySettingsDto;
                if (summarySettings != null)
                {
                    // The summary filter is built from the whole settings object, so shift times
                    // and flag travel together.
                    yield return new MovementAndParkingsSummaryStatisticsSettings(summarySettings);
                }
            }
        }

        #region Private fields, properties, constants, enums

        /// <summary>
        /// These objects are reset at the start of each call, so results from different calls do
        /// not share instances.
        /// </summary>
        private FuelDefuelSettingsDto _fuelDefuelSettingsDto;
        private MoveParkingSettingsDto _moveParkingSettingsDto;
        private SensorValueSettingsDto _sensorValueSettingsDto;
        private MovementAndParkingsSummarySettingsDto _movementAndParkingsSummarySettingsDto;

        #endregion
    }
}
