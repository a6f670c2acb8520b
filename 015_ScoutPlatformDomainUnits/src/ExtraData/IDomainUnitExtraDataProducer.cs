using System;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.ExtraData
{
    /// <summary>
    /// Producer interface for <see cref="DomainUnitExtraData"/> class.
    /// </summary>
    public interface IDomainUnitExtraDataProducer
    {
        /// <summary>
        /// Updates specified unit.
        /// </summary>
        /// <param name="unit">Updated unit instance.</param>
        /// <returns>Operation result.</returns>
        SpfResult UpdateUnitExtraData(DomainUnitExtraData unit);

        /// <summary>
        /// Deletes specified unit.
        /// </summary>
        /// <param name="unitId">Identifier of the unit to be deleted.</param>
        /// <returns>Operation result.</returns>
        SpfResult DeleteUnitExtraData(Int32 unitId);
    }
}
