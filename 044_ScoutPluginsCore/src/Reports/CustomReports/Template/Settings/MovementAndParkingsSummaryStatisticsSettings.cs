/*
 * Turns movement-and-parkings summary settings into a filter expression string kept in
 * FilterValue.
 */
using System;

namespace Scout.Plugins.Core.Reports.CustomReports.Template.Settings
{
    public class MovementAndParkingsSummaryStatisticsSettings : IFilterSettings
    {
        public string FilterName { get; }
        public object FilterValue { get; set; }
        public Type FitlerValueType { get; }


        public MovementAndParkingsSummaryStatisticsSettings()
        {
            FilterName = "Settings_MovementAndParkingsSummary";
            FitlerValueType = typeof(string);
            // Default expression, used when no dto is supplied.
            FilterValue = "rmps eq 'false_07:00_20:00'";
        }

        /// <summary>
        /// Chains to the default constructor for the name and type, then replaces the value.
        /// Example: IsShiftsConsidered true, begin 08:00, end 17:30 gives rmps eq
        /// 'True_08:00_17:30'. The hh format takes only the hours component, so a 1.02:00 span
        /// prints as 02:00.
        /// </summary>
        public MovementAndParkingsSummaryStatisticsSettings(MovementAndParkingsSummarySettingsDto settingsDto): this()
        {
            FilterValue = $"rmps eq '{settingsDto.IsShiftsConsidered}_{settingsDto.ShiftBeginTime:hh\\:mm}_{settingsDto.ShiftEndTime:hh\\:mm}'"; 
        }
    }
}
