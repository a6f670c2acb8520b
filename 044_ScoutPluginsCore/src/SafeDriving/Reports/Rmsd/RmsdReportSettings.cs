using System.Collections.Generic;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
	public class RmsdReportSettings : IReportSettings
	{
		#region Constructor

		/// <summary>
		/// Defaults: speed, acceleration, braking and rotation violations are detailed; engine
		/// speed, seat belt and beams are not. SpeedProfilesIds starts empty rather than null so
		/// Clone can copy it.
		/// </summary>
		public RmsdReportSettings()
		{
			SpeedProfilesIds = new int[0];
			UseExclusionPeriods = false;
			NeedSpeedBarChart = false;
			NeedDetailedAllowedSpeedOverdrafts = true;
			NeedDetailedCriticalSpeedOverdrafts = true;
			NeedDetailedAccelerations = true;
			NeedDetailedBrakings = true;
			NeedDetailedCriticalEngineSpeed = false;
			NeedDetailedMovingWithoutSeatBelt = false;
			NeedDetailedMovingWithoutBeams = false;
			NeedDetailedRotationsLeft = true;
			NeedDetailedRotationsRight = true;
		}

		#endregion

		#region Public properties

		/// <summary>
		///  Report profile's idField.
		/// </summary>
		public int? ReportProfileId { get; set; }

		/// <summary>
		///  DrivingSafety profile's idField.
		/// </summary>
		public int DrivingSafetyProfileId { get; set; }

		/// <summary>
		///  SpeedProfiles idFields array.
		/// </summary>
		public int[] SpeedProfilesIds { get; set; }

		/// <summary>
		///  Exclusion of exclusions periods from total month mileage.
		/// </summary>
		public bool UseExclusionPeriods { get; set; }

		/// <summary>
		/// Show speed bar charts
		/// </summary>
		public bool NeedSpeedBarChart { get; set; }

		/// <summary>
		/// Need to include defiances about allowed speed overdraft. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedAllowedSpeedOverdrafts { get; set; }

		/// <summary>
		/// Need to include defiances about critical speed overdraft. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedCriticalSpeedOverdrafts { get; set; }

		/// <summary>
		/// Need to include defiances about acceleration. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedAccelerations { get; set; }

		/// <summary>
		/// Need to include defiances about braking. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedBrakings { get; set; }

		/// <summary>
		/// Need to include defiances about high engine speed. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedCriticalEngineSpeed { get; set; }

		/// <summary>
		/// Need to include defiances about moving without seat belt. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedMovingWithoutSeatBelt { get; set; }

		/// <summary>
		/// Need to include defiances about moving without beams. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedMovingWithoutBeams { get; set; }

		/// <summary>
		/// Need to include defiances about rotations left. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedRotationsLeft { get; set; }

		/// <summary>
		/// Need to include defiances about rotations right. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedRotationsRight { get; set; }

		#endregion

		#region IReportSettings Members

		/// <summary>
		/// SpeedProfilesIds is copied into a new array so the clone and the original never share
		/// it; a null array here would throw.
		/// </summary>
		public IReportSettings Clone()
		{
			return new RmsdReportSettings
			{
				ReportProfileId = ReportProfileId,
				SpeedProfilesIds = new List<int>(SpeedProfilesIds).ToArray(),
				UseExclusionPeriods = UseExclusionPeriods,
				DrivingSafetyProfileId = DrivingSafetyProfileId,
				NeedDetailedAccelerations = NeedDetailedAccelerations,
				NeedDetailedAllowedSpeedOverdrafts = NeedDetailedAllowedSpeedOverdrafts,
				NeedDetailedBrakings = NeedDetailedBrakings,
				NeedDetailedCriticalEngineSpeed = NeedDetailedCriticalEngineSpeed,
				NeedDetailedCriticalSpeedOverdrafts = NeedDetailedCriticalSpeedOverdrafts,
				NeedDetailedMovingWithoutBeams = NeedDetailedMovingWithoutBeams,
				NeedDetailedMovingWithoutSeatBelt = NeedDetailedMovingWithoutSeatBelt,
				NeedDetailedRotationsLeft = NeedDetailedRotationsLeft,
				NeedDetailedRotationsRight = NeedDetailedRotationsRight,
				NeedSpeedBarChart = NeedSpeedBarChart
			};
		}

		#endregion
	}
}
