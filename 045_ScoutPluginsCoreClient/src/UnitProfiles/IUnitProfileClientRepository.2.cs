using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.UnitProfiles.V1;

namespace Scout.Plugins.Core.Client.UnitProfiles
{
    /// <summary>
    /// Provides a USF Client plug-in repository for Unit Profiles (subsystem nodes).
    /// </summary>
    public interface IUnitProfileClientRepository : IRepository
    {
        /// <summary>
        /// Gets a unit profile (subsystem node).
        /// </summary>
        /// <param name="getRequest">
        /// Contains the Device SN, and subsystem-id and version number of the subsystem node.
        /// </param>
        /// <returns>
        /// Contains the subsystem node.
        /// </returns>
        UnitProfileGetResponseV1 GetUnitProfile(UnitProfileGetRequestV1 getRequest);

        /// <summary>
        /// Upserts a unit profile (subsystem node).
        /// The node is added if it doesn't exist. Otherwise it is replaced.
        /// </summary>
        /// <param name="upsertRequest">
        /// Contains the Device SN, and subsystem-id and version number of the subsystem node.
        /// </param>
        /// <returns>
        /// Contains the subsystem-id and version number of the upserted subsystem node.
        /// </returns>
        UnitProfilesUpsertResponseV1 UpsertUnitProfile(UnitProfilesUpsertRequestV1 upsertRequest);
    }
}
