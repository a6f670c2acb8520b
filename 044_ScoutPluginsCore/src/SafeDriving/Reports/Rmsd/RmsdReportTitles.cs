using System.Xml.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
    /// <summary>
    /// Class <c>RmsdReportTitles</c> contains titles for all report fields and sections
    /// </summary>
    public class RmsdReportTitles
    {
		#region Public properties
		/// <summary>
		/// Caption text for each report section; the Summary_ and Header_ names below match the
		/// summary fields and columns they label.
		/// </summary>
		public string Report_Title { get; set; }
        /// <summary>
        /// Footer text shown on the report pages.
        /// </summary>
        public string Footer_Support { get; set; }
        /// <summary>
        /// Period caption in the per-unit block.
        /// </summary>
        public string UnitReportData_Period { get; set; }
        /// <summary>
        /// Object caption in the per-unit block.
        /// </summary>
        public string UnitReportData_Object { get; set; }
        /// <summary>
        /// Start-of-period caption.
        /// </summary>
        public string UnitReportData_ReportPeriod_From { get; set; }
        /// <summary>
        /// End-of-period caption.
        /// </summary>
        public string UnitReportData_ReportPeriod_To { get; set; }
        /// <summary>
        /// Caption for the user who built the report.
        /// </summary>
        public string UnitReportData_User { get; set; }
        /// <summary>
        /// Defiances list.
        /// </summary>
        public string Header_DefiancesList { get; set; }
        /// <summary>
        /// Unit total data
        /// </summary>
        public string UnitTooltip { get; set; }
        /// <summary>
        /// Defiance quality column.
        /// </summary>
        public string Header_Quality { get; set; }
		/// <summary>
		/// Defiance name column.
		/// </summary>
		public string Header_DefianceEvent { get; set; }
		/// <summary>
		/// Defiance profile column.
		/// </summary>
		public string Header_DefianceProfile { get; set; }
        /// <summary>
        /// Defiance address column.
        /// </summary>
        public string Header_DefianceAddress { get; set; }
        /// <summary>
        /// Object column.
        /// </summary>
        public string Header_DefianceSessionObject { get; set; }
        /// <summary>
        /// Defiance beginning column.
        /// </summary>
        public string Header_DefianceDateTimeBegin { get; set; }
        /// <summary>
        /// Defiance duration column.
        /// </summary>
        public string Header_DefianceDuration { get; set; }
        /// <summary>
        /// Defiance max speed column.
        /// </summary>
        public string Header_DefianceMaxValue { get; set; }
        /// <summary>
        /// Accelerations count per 100 km column.
        /// </summary>
        public string Summary_AccelerationsPer100km { get; set; }
        /// <summary>
		/// Percentage of the time without beams.
		/// </summary>
		public string Summary_TimeWithoutBeamsPercentage { get; set; }
        /// <summary>
        /// Brakings count per 100 km column.
        /// </summary>
        public string Summary_BrakingsPer100km { get; set; }
        /// <summary>
		/// Percentage of allowed speed overdraft from the total track of motion column.
		/// </summary>
		public string Summary_AllowedSpeedOverdraftsPercentage { get; set; }
        /// <summary>
        /// Time of allowed speed overdraft column
        /// </summary>
        public string Summary_AllowedSpeedOverdraftTime { get; set; }
        /// <summary>
        /// Count of allowed speed overdraft column
        /// </summary>
        public string Summary_AllowedSpeedOverdraftsCount { get; set; }
        /// <summary>
        /// Count of accelerations column
        /// </summary>
        public string Summary_AccelerationsCount { get; set; }
        /// <summary>
        /// Percentage of critical speed overdraft from the total track of motion column.
        /// </summary>
        public string Summary_CriticalSpeedOverdraftsPercentage { get; set; }
        /// <summary>
        /// Time of critical speed overdraft column
        /// </summary>
        public string Summary_CriticalSpeedOverdraftTime { get; set; }
        /// <summary>
        /// Count of brakings column
        /// </summary>
        public string Summary_BrakingsCount { get; set; }
        /// <summary>
        /// Count of critical speed overdraft column
        /// </summary>
        public string Summary_CriticalSpeedOverdraftsCount { get; set; }
        /// <summary>
		/// Percentage of the time without fastening seat belt column.
		/// </summary>
		public string Summary_TimeWithoutSeatBeltPercentage { get; set; }
        /// <summary>
        /// Count of high engine revolutions column
        /// </summary>
        public string Summary_HighEngineSpeedCount { get; set; }
        /// <summary>
        /// Distance column.
        /// </summary>
        public string Summary_Distance { get; set; }
        /// <summary>
        /// Quality mark column.
        /// </summary>
        public string Summary_DrivingSafetyQuality { get; set; }
        /// <summary>
        /// Column title with table data about the total performance of all units/ drivers
        /// </summary>
        public string Summary_Header_TotalData { get; set; }
		/// <summary>
		/// The duration of moving without beams
		/// </summary>
		public string Summary_TimeWithoutBeams { get; set; }
		/// <summary>
		/// The duration of moving without seatbelts
		/// </summary>
		public string Summary_TimeWithoutSeatBelt { get; set; }
		/// <summary>
		/// Count of high revolutions per hour column
		/// </summary>
		public string Summary_HighEngineSpeedPerHour { get; set; }
		/// <summary>
		/// Count of rotations left column
		/// </summary>
		public string Summary_RotationsLeftCount { get; set; }
		/// <summary>
		/// Count of rotations right column
		/// </summary>
		public string Summary_RotationsRightCount { get; set; }
		/// <summary>
		/// Title for speed bar chart
		/// </summary>
		public string Chart_SpeedBarChart { get; set; }
		/// <summary>
		/// Movement duration column
		/// </summary>
	    public string Summary_MovementDuration { get; set; }
		#endregion

	}
}
