using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units
{
    /// <summary>
    /// Synchronize resets known units that are missing from the dataset to default values instead
    /// of deleting them. The unit type producer deletes missing entries instead.
    /// </summary>
    public interface IDomainUnitProducer
    {
        /// <summary>
        /// Updates specified unit.
        /// </summary>
        /// <param name="unit">Updated unit instance.</param>
        /// <returns>Operation result.</returns>
        SpfResult UpdateUnit(DomainUnit unit);

        /// <summary>
        /// Deletes specified unit.
        /// </summary>
        /// <param name="unitId">Identifier of the unit to be deleted.</param>
        /// <returns>Operation result.</returns>
        SpfResult DeleteUnit(Int32 unitId);

        /// <summary>
        /// Updates multiple units at once.
        /// </summary>
        /// <param name="dataset">Units to be synchronized.</param>
        /// <returns>Operation result.</returns>
        /// <remarks>Units not in this collection currently known to the observer will be reset to default values. The "timestamp" of the observer will be updated if the operation is successful.</remarks>
        SpfResult Synchronize(IReadOnlyDictionary<Int32, DomainUnit> dataset);
    }
}
