using System;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.UnitProfiles
{
    /// <summary>
    /// Interface for updating unit profiles.
    /// </summary>
    public interface IDomainUnitProfileProducer
    {
        /// <summary>
        /// Writes the unit profile for its unit. DeleteUnitProfile removes it by unit id.
        /// </summary>
        SpfResult UpdateUnitProfile(DomainUnitProfile unitProfile);

        SpfResult DeleteUnitProfile(Int32 unitId);
    }
}
