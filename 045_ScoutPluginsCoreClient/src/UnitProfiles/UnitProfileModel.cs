/*
 * Runs unit-profile reads and writes off the caller's thread through AsyncWorker and hands the
 * outcome to a callback. Each call looks up the repository from RepositoryController at call time
 * and wraps the DTOs in a V1 request. Failures never reach the callback as exceptions: they go to
 * ExceptionPolicy, and the callback then gets null for a read or false for an upsert.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.UnitProfiles.V1;

namespace Scout.Plugins.Core.Client.UnitProfiles
{
    public sealed class UnitProfileModel : ModelBase
    {
        /// <summary>
        /// The true argument makes Lazy create the single instance in a thread-safe way on first
        /// access.
        /// </summary>
        private static readonly Lazy<UnitProfileModel> InstanceFactory =
            new Lazy<UnitProfileModel>(() => new UnitProfileModel(), true);

        public static UnitProfileModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        public void GetUnitProfile(int unitId, Action<UnitProfileDtoV1> callback)
        {
            new AsyncWorker<UnitProfileDtoV1>(() => TryGetUnitProfile(unitId), true)
                .GetResult(callback);
        }

        public void UpsertUnitProfiles(UnitProfileDtoV1[] unitProfilesToUpsert, Action<bool> callback)
        {
            new AsyncWorker<bool>(() => TryUpsertUnitProfiles(unitProfilesToUpsert), true)
                .GetResult(callback);
        }

        private static UnitProfileDtoV1 TryGetUnitProfile(int unitId)
        {
            try
            {
                var repository = GetRepository();
                var unitProfileGetRequest = new UnitProfileGetRequestV1(unitId);
                // A missing repository or response gives null rather than an exception, and the
                // callback receives that null.
                var unitProfileGetResponse = repository?.GetUnitProfile(unitProfileGetRequest);

                return unitProfileGetResponse?.UnitProfileDto;
            }
            catch (Exception ex)
            {
                // The exception is consumed here, so callers can't tell a failure from a unit that
                // has no profile.
                ExceptionPolicy.Instance?.HandleException(ex);

                return null;
            }
        }

        private static bool TryUpsertUnitProfiles(UnitProfileDtoV1[] unitProfiles)
        {
            try
            {
                var repository = GetRepository();

                var upsertRequest = new UnitProfilesUpsertRequestV1(unitProfiles);
                var upsertResponse = repository?.UpsertUnitProfile(upsertRequest);

                // Comparing with true turns a null response, from a missing repository, into
                // false.
                return upsertResponse?.IsSuccess == true;
            }
            catch (Exception ex)
            {
                ExceptionPolicy.Instance?.HandleException(ex);

                return false;
            }
        }

        private static IUnitProfileClientRepository GetRepository()
        {
            return RepositoryController.Instance?.GetRepository<IUnitProfileClientRepository>();
        }
    }
}
