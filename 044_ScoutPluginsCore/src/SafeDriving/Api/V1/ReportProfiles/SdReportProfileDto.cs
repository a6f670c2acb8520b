/*
 * Gives the read-side view of a report profile. It carries the same settings as the create and
 * update requests, plus the profile's Id and a PositionRole.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
	public class SdReportProfileDto
	{
		public int Id { get; private set; }

		public string Name { get; private set; }

		public PositionRole PositionRole { get; private set; }

		/// <summary>
		/// Nullable here, while both requests carry a plain int, so a profile that has been read
		/// back may come without a safety profile id.
		/// </summary>
		public int? SafetyProfileId { get; private set; }

		public IReadOnlyList<SdReportProfileSpeedSettingsDto> SpeedProfiles { get; private set; }

		public SdResultSortOrder ResultSortOrder { get; private set; }

		public SdReportProfileDto(int id, string name, PositionRole positionRole, int? safetyProfileId,
			IReadOnlyList<SdReportProfileSpeedSettingsDto> speedProfiles, SdResultSortOrder resultSortOrder)
		{
			Id = id;
			Name = name;
			PositionRole = positionRole;
			SafetyProfileId = safetyProfileId;
			SpeedProfiles = speedProfiles;
			ResultSortOrder = resultSortOrder;
		}
	}
}
