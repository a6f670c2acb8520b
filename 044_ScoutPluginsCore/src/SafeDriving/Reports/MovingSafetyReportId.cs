/*
 * Exposes the driving profile and defiance report GUIDs by reusing the matching CoreReportId
 * values.
 */
namespace Scout.Plugins.Core.SafeDriving.Reports
{
	#region

	using System;
	using Scout.Plugins.Core.CoreReports;

	#endregion

	public static class MovingSafetyReportId
	{
		public static readonly Guid Profiles  = CoreReportId.SafeDrivingProfiles;
		public static readonly Guid Defiances = CoreReportId.SafeDrivingDefiances;
	}
}
