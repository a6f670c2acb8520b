/*
 * Declares the read-only side of the safe-driving API. Every member is a getter matching a getter
 * of ISafeDrivingClientRepository, with the same request and response types. Together they cover
 * speed, safety and report profiles and per-unit exclusion periods. Nothing here creates, changes,
 * deletes, exports or imports.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.SafeDriving.Api.V1.ExclusionPeriods;
using Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles;
using Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles;
using Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles;

namespace Scout.Plugins.Core.SafeDriving.Api.V1
{
    public interface ISafeDrivingServerRepository :
        IRepository
    {
        #region SdSpeedProfile

        SdSpeedProfileInfoCollectionResponse GetAvailableSpeedProfiles();

        SdSpeedProfileCollectionResponse GetSpeedProfiles(ObjectIdsRequest profilesIds);

        SdSpeedProfileResponse GetSpeedProfile(ObjectIdRequest profilesId);

        #endregion SdSpeedProfile

        #region SdSafetyProfile

        SdSafetyProfileCollectionResponse GetAvailableSafetyProfiles();

        SdSafetyProfileCollectionResponse GetSafetyProfiles(ObjectIdsRequest profilesIds);

        #endregion SdSafetyProfile

        #region SdReportProfile

        SdReportProfileCollectionResponse GetAvailableReportProfiles();

        SdReportProfileCollectionResponse GetReportProfiles(ObjectIdsRequest profilesIds);
        #endregion SdReportProfile

        #region SdUnitExclusionPeriod

        SdUnitExclusionPeriodsDtoCollectionResponse GetUnitExclusionPeriods(ObjectIdRequest unitId);

        #endregion  SdUnitExclusionPeriod
    }
}
