using System;

namespace Scout.Plugins.Core.Reports.CustomReports.Template.Settings
{
    /// <summary>
    /// Groups the filter settings for movement and parkings statistics.
    /// </summary>
    public class MoveParkingStatisticsSettings
    {
        public class Duration : IFilterSettings
        {
            public string FilterName { get; }
            public object FilterValue { get; set; }
            public Type FitlerValueType { get; }

            public Duration()
            {
                // The filter value is expected to be a boxed double holding the duration.
                FilterName = "Settings_MoveParking_Duration";
                FitlerValueType = typeof(double);
            }
        }
    }
}
