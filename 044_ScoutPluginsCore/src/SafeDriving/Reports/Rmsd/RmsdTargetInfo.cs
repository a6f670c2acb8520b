namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
	/// <summary>
	/// Class <c>RmsdTargetInfo</c> defines performance of some unit/driver in report
	/// </summary>
	public class RmsdTargetInfo
	{
		#region Public properties

		/// <summary>
		/// Unit/driver id.
		/// </summary>
		public int TargetId { get; set; }

		/// <summary>
		/// List of defiances built in report performed by this unit/driver.
		/// </summary>
		public RmsdDefianceInfo[] Defiances { get; set; }

		/// <summary>
		/// List of units aggregated to driver.
		/// </summary>
		public RmsdUnitSessionInfo[] UnitSessions { get; set; }

		#endregion
	}
}
