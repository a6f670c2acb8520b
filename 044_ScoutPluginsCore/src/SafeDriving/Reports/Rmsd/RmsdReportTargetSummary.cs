using System.Xml.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
    /// <summary>
    /// Class <c>RmsdReportTargetSummary</c> defines for certain target main parameters such as distance, exceeding and quality dpi
    /// </summary>
    public class RmsdReportTargetSummary
    {
        #region Public properties
        /// <summary>
        /// Summary values are kept as display strings; only the quality number and marks stay
        /// numeric.
        /// </summary>
        public string Distance { get; set; }
        /// <summary>
        /// Percentage of allowed speed overdraft from the total track of motion.
        /// </summary>
        public string AllowedSpeedOverdraftsPercentage { get; set; }

        /// <summary>
        /// Number of allowed speed overdrafts, set beside their percentage and duration.
        /// </summary>
        public string AllowedSpeedOverdraftsCount { get; set; }

        /// <summary>
        /// Allowed speed overdraft total, set beside the percentage and count.
        /// </summary>
        public string AllowedSpeedOverdrafts { get; set; }
        /// <summary>
        /// Percentage of critical speed overdraft from the total track of motion.
        /// </summary>
        public string CriticalSpeedOverdraftsPercentage { get; set; }

        /// <summary>
        /// Number of critical speed overdrafts, set beside their percentage and duration.
        /// </summary>
        public string CriticalSpeedOverdraftsCount { get; set; }

        /// <summary>
        /// Critical speed overdraft total, set beside the percentage and count.
        /// </summary>
        public string CriticalSpeedOverdrafts { get; set; }
        /// <summary>
        /// Percentage of the time without beams
        /// </summary>
        public string TimeWithoutBeamsPercentage { get; set; }
        /// <summary>
        /// Percentage of the time without fastening seat belt.
        /// </summary>
        public string TimeWithoutSeatBeltPercentage { get; set; }
        /// <summary>
        /// Accelerations count per 100 km
        /// </summary>
        public string AccelerationsPer100Km { get; set; }

        /// <summary>
        /// Raw accelerations count beside the per-100 km rate.
        /// </summary>
        public string AccelerationsCount { get; set; }
        /// <summary>
        /// Brakings count per 100 km
        /// </summary>
        public string BrakingsPer100Km { get; set; }

        /// <summary>
        /// Raw brakings count beside the per-100 km rate.
        /// </summary>
        public string BrakingsCount { get; set; }
        /// <summary>
        /// High engine speed count per hour
        /// </summary>
        public string HighEngineSpeedPerHour { get; set; }

        /// <summary>
        /// Raw high engine speed count beside the per-hour rate.
        /// </summary>
        public string HighEngineSpeedCount { get; set; }
        /// <summary>
        /// Quality evaluation of driver's ride (in points).
        /// </summary>
        public double DrivingSafetyQualityNumber { get; set; }
        /// <summary>
        /// Quality evaluation of driver's ride (quality title).
        /// </summary>
        public string DrivingSafetyQuality { get; set; }
        /// <summary>
        /// Quality mark of driver's allowed speed overdraft, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int AllowedSpeedRegimeQualityMark { get; set; }
        /// <summary>
        /// Quality mark of driver's critical speed overdraft, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int CriticalSpeedRegimeQualityMark { get; set; }
        /// <summary>
        /// Quality mark of driver's eingine revolutions, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int EngineRevolutionsQualityMark { get; set; }
        /// <summary>
        /// Quality mark of driver's accelerations, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int AccelerationsQualityMark { get; set; }
        /// <summary>
        /// Quality mark of driver's brakings, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int BrakingsQualityMark { get; set; }
        /// <summary>
        /// Quality mark of driver's seat belt using, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int SeatBeltQualityMark { get; set; }
        /// <summary>
        /// Quality mark of driver's beams using, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int BeamsQualityMark { get; set; }
        /// <summary>
        /// Quality mark of driver's security, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int DrivingSafetyMark { get; set; }
        /// <summary>
        /// Rotations left count per 100 km
        /// </summary>
        public string RotationsLeftPer100Km { get; set; }

        /// <summary>
        /// Raw left rotations count beside the per-100 km rate.
        /// </summary>
        public string RotationsLeftCount { get; set; }
        /// <summary>
        /// Quality mark of driver's rotations left, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int RotationsLeftQualityMark { get; set; }
        /// <summary>
        /// Rotations right count per 100 km
        /// </summary>
        public string RotationsRightPer100Km { get; set; }

        /// <summary>
        /// Raw right rotations count beside the per-100 km rate.
        /// </summary>
        public string RotationsRightCount { get; set; }
        /// <summary>
        /// Quality mark of driver's rotations right, from 5 (minimum value) to 1 (maximum value).
        /// </summary>
        public int RotationsRightQualityMark { get; set; }
		/// <summary>
		/// Gets or sets a flag thet indicates whether current driver is total one.
		/// </summary>
		public bool IsTotal { get; set; }

		/// <summary>
		/// The duration of moving without beams
		/// </summary>
	    public string TimeWithoutBeams { get; set; }

		/// <summary>
		/// The duration of moving without seat belt
		/// </summary>
		public string TimeWithoutSeatBelt { get; set; }
		
		/// <summary>
		/// The comment about target ride
		/// </summary>
	    public string MarkAnalysisComment { get; set; }

		/// <summary>
		/// Duration
		/// </summary>
	    public string MovementDuration { get; set; }
	    #endregion
    }
}
