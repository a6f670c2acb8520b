/*
 * Carries the options for one run of this report and can copy itself into an independent instance.
 */
using System.Collections.Generic;
using System.Linq;

using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp
{
    public class RmspReportSettings : IReportSettings
    {
        /// <summary>
        /// Defaults are no speed profiles chosen, their statistics shown and exclusion periods off;
        /// the id array starts empty, not null.
        /// </summary>
        public RmspReportSettings()
        {
            SpeedProfilesIds = new int[0];
            ShowSpeedProfilesStatistics = true;
            UseExclusionPeriods = false;
        }

        /// <summary>
        /// Nullable, so "no report profile" differs from id 0.
        /// </summary>
        public int? ReportProfileId { get; set; }

        public int DrivingSafetyProfileId { get; set; }

        public int[] SpeedProfilesIds { get; set; }

        public bool UseExclusionPeriods { get; set; }

        public bool ShowSpeedProfilesStatistics { get; set; }

        /// <summary>
        /// The id array is copied into a new one, so the two instances never share it; a null array
        /// becomes empty.
        /// </summary>
        public IReportSettings Clone()
        {
            return new RmspReportSettings
            {
                ReportProfileId = ReportProfileId,
                DrivingSafetyProfileId = DrivingSafetyProfileId,
                SpeedProfilesIds = SpeedProfilesIds == null ? new int[0] : new List<int>(SpeedProfilesIds).ToArray(),
                UseExclusionPeriods = UseExclusionPeriods,
                ShowSpeedProfilesStatistics = ShowSpeedProfilesStatistics
            };
        }
    }
}
