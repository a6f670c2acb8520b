/*
 * Holds one row of the safe-driving report for a single speed profile, or a totals row when
 * IsTotal is set. Measured figures and quality labels are stored as ready strings, so the class
 * does no arithmetic or formatting on them; only the integer marks and DrivingSafetyQualityNumber
 * stay numeric. It has no logic and no defaults of its own: strings and the array start null,
 * numbers at zero, IsTotal false.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp
{
    public class RmspReportProfile
    {
        /// <summary>
        /// Objects whose data make up this row; nothing here assigns it, so it stays null until
        /// set.
        /// </summary>
        public RmspReportObject[] AggregatedObjects { get; set; }

        public string ProfileName { get; set; }
        public string Distance { get; set; }

        public string MaxSpeed { get; set; }

        /// <summary>
        /// Allowed and critical overdrafts each keep a main value, a times value, a percentage and
        /// a total time as four separate strings.
        /// </summary>
        public string AllowedSpeedOverdrafts { get; set; }
        public string AllowedSpeedOverdraftsTimes { get; set; }
        public string AllowedSpeedOverdraftsPercents { get; set; }
        public string AllowedSpeedOverdraftsTotalTime { get; set; }

        public string CriticalSpeedOverdrafts { get; set; }
        public string CriticalSpeedOverdraftsTimes { get; set; }
        public string CriticalSpeedOverdraftsPercents { get; set; }
        public string CriticalSpeedOverdraftsTotalTime { get; set; }

        public string TimeWithoutBeamsPercentage { get; set; }
        public string TimeWithoutSeatBeltPercentage { get; set; }
        public string AccelerationsPer100Km { get; set; }
        public string BrakingsPer100Km { get; set; }
        public string HighEngineSpeedPerHour { get; set; }

        public string SpeedQuality { get; set; }
        public string AccelerationsQuality { get; set; }
        public string BrakingQuality { get; set; }
        public string EngineSpeedQuality { get; set; }
        public string BeamsQuality { get; set; }
        public string SeatBeltQuality { get; set; }
        public double DrivingSafetyQualityNumber { get; set; }

        public string DrivingSafetyQuality { get; set; }

        /// <summary>
        /// Integer marks pair by name with the string quality labels above, one per criterion,
        /// while DrivingSafetyMark stands beside DrivingSafetyQuality.
        /// </summary>
        public int SpeedRegimeQualityMark { get; set; }
        public int EngineRevolutionsQualityMark { get; set; }
        public int AccelerationsQualityMark { get; set; }
        public int BrakingsQualityMark { get; set; }
        public int SeatBeltQualityMark { get; set; }
        public int BeamsQualityMark { get; set; }

        public int DrivingSafetyMark { get; set; }

        public string RotationsLeftPer100Km { get; set; }
        public string RotationsLeftQuality { get; set; }
        public int RotationsLeftQualityMark { get; set; }

        public string RotationsRightPer100Km { get; set; }
        public string RotationsRightQuality { get; set; }
        public int RotationsRightQualityMark { get; set; }

        /// <summary>
        /// Set to tell a totals row apart from a per-profile row, since both use this same type.
        /// </summary>
        public bool IsTotal { get; set; }

        public string MarkAnalysisComment { get; set; }

        public String MovementDuration { get; set; }
    }
}
