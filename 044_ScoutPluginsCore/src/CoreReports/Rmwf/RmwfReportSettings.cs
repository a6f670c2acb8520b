/*
 * Holds the RMWF report options, sets their defaults in the constructor and copies them in Clone.
 * By default every weekday, weekend and display flag is on except the logic sensor. Minimal
 * durations are zero, the sensor is temperature with Max for both moves and stops, the graph is
 * off and missing-value filling is on.
 */
using System;

using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Sensors;


namespace Scout.Plugins.Core.CoreReports.Rmwf
{
    public class RmwfReportSettings : IReportSettings
    {
        public RmwfReportSettings()
        {
            TimeFormat = TimeFormat.HoursMinutesSeconds;

            NeedAnalyzeWeekdays = true;
            NeedAnalyzeWeekend = true;

            NeedShowMoves = true;
            NeedShowParkings = true;
            NeedShowBreak = true;
            NeedShowFuelEvents = true;
            NeedShowLogicSensor = false;

            MinimalMoveDuration = TimeSpan.Zero;
            MinimalParkingDuration = TimeSpan.Zero;
            MinimalBreakDuration = TimeSpan.Zero;

            SensorType = SensorType.Temperature;
            // FunctionType is the enum that FunctionTypeExtension.Execute switches on; with Max it
            // returns the largest point value.
            FunctionTypeForMove = FunctionType.Max;
            FunctionTypeForStop = FunctionType.Max;
            // The default column name is read from resources each time a settings object is
            // constructed.
            SensorColumnName = Resources.RmwfReportSettings_DefaultColumnName;
            NeedShowGraph = false;
            NeedFillMissingValues = true;
        }

        public TimeFormat TimeFormat { get; set; }
        public bool NeedAnalyzeWeekdays { get; set; }
        public bool NeedAnalyzeWeekend { get; set; }
        public bool NeedShowMoves { get; set; }
        public bool NeedShowParkings { get; set; }
        public bool NeedShowBreak { get; set; }
        public bool NeedShowFuelEvents { get; set; }
        public bool NeedShowLogicSensor { get; set; }
        public TimeSpan MinimalMoveDuration { get; set; }
        public TimeSpan MinimalParkingDuration { get; set; }
        public TimeSpan MinimalBreakDuration { get; set; }
        public SensorType SensorType { get; set; }
        public FunctionType FunctionTypeForMove { get; set; }
        public FunctionType FunctionTypeForStop { get; set; }
        public string SensorColumnName { get; set; }
        public bool NeedShowGraph { get; set; }
        public bool NeedFillMissingValues { get; set; }

        /// <summary>
        /// Copies all 17 properties into a new object. The initializer runs after the constructor,
        /// so a property added to the class but left out here would come back in the clone with its
        /// constructor default, not the source value.
        /// </summary>
        public IReportSettings Clone()
        {
            return new RmwfReportSettings
            {
                TimeFormat = TimeFormat,
                NeedAnalyzeWeekdays = NeedAnalyzeWeekdays,
                NeedAnalyzeWeekend = NeedAnalyzeWeekend,
                NeedShowMoves = NeedShowMoves,
                NeedShowParkings = NeedShowParkings,
                NeedShowBreak = NeedShowBreak,
                NeedShowFuelEvents = NeedShowFuelEvents,
                NeedShowLogicSensor = NeedShowLogicSensor,
                MinimalMoveDuration = MinimalMoveDuration,
                MinimalParkingDuration = MinimalParkingDuration,
                MinimalBreakDuration = MinimalBreakDuration,
                SensorType = SensorType,
                FunctionTypeForMove = FunctionTypeForMove,
                FunctionTypeForStop = FunctionTypeForStop,
                SensorColumnName = SensorColumnName,
                NeedShowGraph = NeedShowGraph,
                NeedFillMissingValues = NeedFillMissingValues
            };
        }
    }
}
