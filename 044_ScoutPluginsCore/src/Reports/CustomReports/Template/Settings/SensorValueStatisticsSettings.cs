/*
 * Holds filter settings for sensor value statistics. The nested SensorType fixes its filter name
 * and string value type in the constructor and leaves FilterValue null until a caller sets it.
 */
using System;

namespace Scout.Plugins.Core.Reports.CustomReports.Template.Settings
{
    public class SensorValueStatisticsSettings
    {
        public class SensorType : IFilterSettings
        {
            public string FilterName { get; }
            public object FilterValue { get; set; }
            public Type FitlerValueType { get; }

            public SensorType()
            {
                FilterName = "Settings_SensorValues_SensorType";
                FitlerValueType = typeof(string);
            }
        }
    }
}
