using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Licensing
{
    /// <summary>
    /// Answers whether the unit with this id is licensed, taking into account the given extension
    /// ids.
    /// </summary>
    public interface IUnitsLicensingProvider
    {
        /// <summary>
        /// Установка ограничений на кол-во юнитов лицензии
        /// </summary>
        bool IsUnitLicensed(int unitId, IReadOnlyList<Guid> extensions);
    }
}
