/*
 * List of profiles to insert or update in one request, stored by reference and written by
 * UnitProfileWriter as one collection.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.UnitProfiles.V1
{
    public sealed class UnitProfilesUpsertRequestV1
    {
        public readonly IReadOnlyList<UnitProfileDtoV1> UnitProfileDtos;

        public UnitProfilesUpsertRequestV1(IReadOnlyList<UnitProfileDtoV1> unitProfileDtos)
        {
            this.UnitProfileDtos = unitProfileDtos;
        }
    }
}
