/*
 * Groups filter settings for fueling and defueling event statistics as nested IFilterSettings
 * classes. Each constructor fixes the filter name and the expected value type, while FilterValue
 * stays null until a caller sets it.
 */
using System;
using Scout.Plugins.Core.Reports.CustomReports.Template.Settings;

namespace Scout.Plugins.Core.Reports.CustomReports.Template
{
    public class FuelingDefuelingEventsStatisticsSettings
    {

        public class FuelEventType : IFilterSettings
        {
            public string FilterName { get; }
            public object FilterValue { get; set; }
            public Type FitlerValueType { get; }

            public FuelEventType()
            {
                // FilterName and FitlerValueType have no setters, so the constructor values never
                // change. This filter expects a string, and FuelMaxConsumption expects a double.
                FilterName = "Settings_Fuel_EventType";
                FitlerValueType = typeof(string);
            }
        }

        public class FuelMaxConsumption : IFilterSettings
        {
            public string FilterName { get; }
            public object FilterValue { get; set; }
            public Type FitlerValueType { get; }

            public FuelMaxConsumption()
            {
                FilterName = "Settings_Fuel_Consumption";
                FitlerValueType = typeof(double);
            }
        }
    }
}
