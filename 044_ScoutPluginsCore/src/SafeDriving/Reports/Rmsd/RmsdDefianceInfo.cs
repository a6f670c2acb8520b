using System;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
	/// <summary>
	/// Class <c>RmsdDefianceInfo</c> defines information about defiance built in report
	/// </summary>
	public class RmsdDefianceInfo
	{
		#region Public properties

		/// <summary>
		/// Defiance's id.
		/// </summary>
		public Guid DefianceId { get; set; }

		/// <summary>
		/// Type of defiance.
		/// </summary>
		public RmsdDefianceType DefianceType { get; set; }

		/// <summary>
		/// Defiance's temporal boundaries.
		/// </summary>
		public DateTimeRange Period { get; set; }

		/// <summary>
		/// Defiance title.
		/// </summary>
		public string Title { get; set; }

		#endregion
	}
}
