/*
 * Carries the parameters for a custom report statistics query. The extended form adds report
 * settings and can produce a plain request without them.
 */
using System;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics
{
    public class CustomReportStatisticRequestEx : CustomReportStatisticRequest
    {
        public CustomReportSettings CustomReportSettings { get; set; }

        /// <summary>
        /// Returns a new base request with the six shared properties. CustomReportSettings is not
        /// carried over, and UnitIds refers to the same array rather than a copy.
        /// </summary>
        public CustomReportStatisticRequest GetCustomReportStatisticRequest()
        {
            return new CustomReportStatisticRequest
            {
                UnitIds = this.UnitIds,
                Begin = this.Begin,
                End = this.End,
                UserName = this.UserName,
                TimeZone = this.TimeZone,
                AccountId = this.AccountId
            };
        }
    }

    public class CustomReportStatisticRequest
    {
        public int[] UnitIds { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public string UserName { get; set; }
        public string TimeZone { get; set; }
        public int AccountId { get; set; }
    }
}
