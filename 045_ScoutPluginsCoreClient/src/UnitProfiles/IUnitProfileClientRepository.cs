/*
 * Client-side repository contract, extending IRepository, with one V1 request/response call to
 * fetch a unit profile and one to upsert.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.UnitProfiles.V1;

namespace Scout.Plugins.Core.Client.UnitProfiles
{
    public interface IUnitProfileClientRepository : IRepository
    {
        UnitProfileGetResponseV1 GetUnitProfile(UnitProfileGetRequestV1 getRequest);
        UnitProfilesUpsertResponseV1 UpsertUnitProfile(UnitProfilesUpsertRequestV1 upsertRequest);
    }
}
