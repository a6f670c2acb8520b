/*
 * User-chosen options for the report: a shift window, whether shifts are considered, and a time
 * format. Defaults are 07:00 to 20:00 with shifts off; Clone copies all four values, and since all
 * are value types the copy shares no state with the original.
 */
using System;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rmps
{
    public class RmpsReportSettings : IReportSettings
    {
        public RmpsReportSettings()
        {
            ShiftBeginTime = new TimeSpan(7, 0, 0);
            ShiftEndTime = new TimeSpan(20, 0, 0);
            TimeFormat = TimeFormat.HoursMinutesSeconds;       
        }
        
        public TimeSpan ShiftBeginTime { get; set; }

        public TimeSpan ShiftEndTime { get; set; }
        
        public bool IsShiftsConsidered { get; set; }
        
        public TimeFormat TimeFormat { get; set; }

        /// <summary>
        /// A new property must be added here as well as to RmpsReportWriter.WriteSettings and the
        /// reader, or it is lost on cloning or saving.
        /// </summary>
        public IReportSettings Clone()
        {
            return new RmpsReportSettings
            {
                ShiftBeginTime = ShiftBeginTime, 
                ShiftEndTime = ShiftEndTime, 
                IsShiftsConsidered = IsShiftsConsidered,
                TimeFormat = TimeFormat
            };
        }
    }
}
