using System.Xml.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
    /// <summary>
    /// One driver's personal report data
    /// </summary>
    public class RmsdReportTarget
    {
        #region Public properties
        /// <summary>
        /// Perfomed driving defiances.
        /// </summary>
        public RmsdDefiance[] Defiances { get; set; }

        /// <summary>
        /// Average driversindicators.
        /// </summary>
        public RmsdReportTargetSummary Summary { get; set; }

        /// <summary>
        /// TargetId.
        /// </summary>
        public string TargetId { get; set; }

        /// <summary>
        /// Target title.
        /// </summary>
        public string TargetTitle { get; set; }

        /// <summary>
        /// Aggregated objects.
        /// </summary>
        public string AggregatedObjects { get; set; }

		/// <summary>
		/// Speed bar graph image
		/// </summary>
		public byte[] SpeedBarChart { get; set; }
        #endregion
    }
}
