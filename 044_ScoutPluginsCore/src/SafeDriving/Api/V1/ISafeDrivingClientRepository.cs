/*
 * Declares the client calls of the safe-driving API for speed, safety and report profiles and for
 * per-unit exclusion periods. Each profile kind can be listed, fetched by ids, and created,
 * updated or deleted one at a time. Each kind also has a changeset update that answers with a
 * collection. Speed profiles can also be exported and imported.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.SafeDriving.Api.V1.ExclusionPeriods;
using Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles;
using Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles;
using Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles;

namespace Scout.Plugins.Core.SafeDriving.Api.V1
{
    public interface ISafeDrivingClientRepository :
        IRepository
    {
        #region SdSpeedProfile

        /// <summary>
        /// Speed profiles come back as info records here, while GetSpeedProfiles and
        /// GetSpeedProfile return the full profile types.
        /// </summary>
        SdSpeedProfileInfoCollectionResponse GetAvailableSpeedProfiles();

        SdSpeedProfileCollectionResponse GetSpeedProfiles(ObjectIdsRequest profilesIds);

        SdSpeedProfileResponse GetSpeedProfile(ObjectIdRequest profilesId);


        ObjectIdResponse CreateSpeedProfile(SdSpeedProfileCreateRequest profile);

        ObjectOperationResponse UpdateSpeedProfile(SdSpeedProfileUpdateRequest profile);

        ObjectOperationResponse DeleteSpeedProfile(ObjectIdRequest profileId);


        /// <summary>
        /// Applies a set of changes in one call and answers with an info collection rather than a
        /// single operation result.
        /// </summary>
        SdSpeedProfileInfoCollectionResponse UpdateSpeedProfiles(SdSpeedProfileChangesetRequest request);


        /// <summary>
        /// Exports every available speed profile, whereas ExportSpeedProfiles takes a request
        /// choosing what to export.
        /// </summary>
        SdSpeedExportResponse ExportAvailableSpeedProfiles();

        SdSpeedExportResponse ExportSpeedProfiles(SdSpeedExportRequest request);

        SdSpeedImportResponse ImportSpeedProfiles(SdSpeedImportRequest request);

        #endregion SdSpeedProfile


        #region SdSafetyProfile

        SdSafetyProfileCollectionResponse GetAvailableSafetyProfiles();

        ObjectIdResponse CreateSafetyProfile(SdSafetyProfileCreateRequest profile);

        ObjectOperationResponse UpdateSafetyProfile(SdSafetyProfileUpdateRequest profile);

        ObjectOperationResponse DeleteSafetyProfile(ObjectIdRequest profileId);


        SdSafetyProfileCollectionResponse UpdateSafetyProfiles(SdSafetyProfileChangesetRequest request);


        SdSafetyProfileCollectionResponse GetSafetyProfiles(ObjectIdsRequest profilesIds);
        #endregion SdSafetyProfile


        #region SdReportProfile

        SdReportProfileCollectionResponse GetAvailableReportProfiles();

        ObjectIdResponse CreateReportProfile(SdReportProfileCreateRequest profile);

        ObjectOperationResponse UpdateReportProfile(SdReportProfileUpdateRequest profile);

        ObjectOperationResponse DeleteReportProfile(ObjectIdRequest profileId);


        SdReportProfileCollectionResponse UpdateReportProfiles(SdReportProfileChangesetRequest request);


        SdReportProfileCollectionResponse GetReportProfiles(ObjectIdsRequest profilesIds);
        #endregion SdReportProfile



        #region SdUnitExclusionPeriod

        /// <summary>
        /// Exclusion periods are read per unit by id and written back through one update request.
        /// </summary>
        SdUnitExclusionPeriodsDtoCollectionResponse GetUnitExclusionPeriods(ObjectIdRequest unitId);

        ObjectOperationResponse UpdateUnitExclusionPeriods(SdUnitExclusionPeriodsUpdateRequest request);

        #endregion  SdUnitExclusionPeriod
    }
}
