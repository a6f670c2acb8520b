using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units
{
    /// <summary>
    /// Unlike unit Synchronize, which resets missing entries, this Synchronize deletes known unit
    /// types that are missing from the dataset. The timestamp advances only on success.
    /// </summary>
    public interface IDomainUnitTypeProducer
    {
        /// <summary>
        /// Updates specified unit.
        /// </summary>
        /// <param name="unitType">Updated unit type instance.</param>
        /// <returns>Operation result.</returns>
        SpfResult UpdateUnitType(DomainUnitType unitType);

        /// <summary>
        /// Deletes specified unit type.
        /// </summary>
        /// <param name="unitTypeId">Identifier of the unit to be deleted.</param>
        /// <returns>Operation result.</returns>
        SpfResult DeleteUnitType(Int32 unitTypeId);

        /// <summary>
        /// Updates multiple unit types at once.
        /// </summary>
        /// <param name="dataset">Unit types to be synchronized.</param>
        /// <returns>Operation result.</returns>
        /// <remarks>Unit types not in this collection currently known to the observer will be deleted. The "timestamp" of the observer will be updated if the operation is successful.</remarks>
        SpfResult Synchronize(IReadOnlyDictionary<Int32, DomainUnitType> dataset);
    }
}
