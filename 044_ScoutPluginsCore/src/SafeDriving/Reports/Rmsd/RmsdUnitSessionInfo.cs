using Scout.Infrastructure;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
	/// <summary>
	/// Class <c>RmsdUnitSessionInfo</c> defines information about driver sessions
	/// </summary>
	public class RmsdUnitSessionInfo
	{
		#region Public properties

		/// <summary>
		/// Unit's id.
		/// </summary>
		public int UnitId { get; set; }

		/// <summary>
		/// Sessions' temporal boundaries.
		/// </summary>
		public DateTimeRange Period { get; set; }

		#endregion
	}
}
