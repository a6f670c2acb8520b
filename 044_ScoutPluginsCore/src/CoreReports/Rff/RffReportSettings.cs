/*
 * Holds four on/off display switches for the RFF report.
 */
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rff
{
    public class RffReportSettings : IReportSettings
    {
        public bool ShowOnlyTotalResult { get; set; }
        public bool ShowDailyResult { get; set; }
        public bool ShowGraphics { get; set; }
        public bool ShowFuelRates { get; set; }
        /// <summary>
        /// Returns a new object with all four flags copied, so changing the copy leaves this one
        /// untouched.
        /// </summary>
        public IReportSettings Clone()
		{
			return new RffReportSettings { ShowDailyResult = this.ShowDailyResult,
											ShowGraphics = this.ShowGraphics,
											ShowOnlyTotalResult = this.ShowOnlyTotalResult,
											ShowFuelRates = this.ShowFuelRates};
		}
    }
}
