/*
 * Report settings for the shift window, defaulting to 07:00–20:00; Clone copies both times into a
 * new instance.
 */
namespace Scout.Plugins.Core.CoreReports.Raps
{
	using System;

	using Scout.Plugins.Core.Reports.Settings;

	public class RapsReportSettings : IReportSettings
	{
		public RapsReportSettings()
		{
			this.ShiftBeginTime = new TimeSpan(7, 0, 0);
			this.ShiftEndTime = new TimeSpan(20, 0, 0);
		}

		public TimeSpan ShiftBeginTime { get; set; }

		public TimeSpan ShiftEndTime { get; set; }

		/// <summary>
		/// TimeSpan is a value type, so the copy shares no state with the source.
		/// </summary>
		public IReportSettings Clone()
		{
			return new RapsReportSettings
				{
					ShiftBeginTime = this.ShiftBeginTime,
					ShiftEndTime = this.ShiftEndTime,
				};
		}
	}
}
