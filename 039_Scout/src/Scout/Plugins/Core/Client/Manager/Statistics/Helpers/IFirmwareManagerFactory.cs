/*
 * Builds an IFirmwareManager in one of two ways: from unit view models together with maps keyed by
 * int terminal id to company and to a nullable last-message time, or directly from ready
 * StatisticsUnitInfo items.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    public interface IFirmwareManagerFactory
    {
        IFirmwareManager Create(
            IEnumerable<UnitViewModel> unitViewModels,
            IDictionary<int, string> terminalIdToCompany,
            IReadOnlyDictionary<int, DateTime?> terminalIdToLastMessageTime);

        IFirmwareManager Create(IEnumerable<StatisticsUnitInfo> units);
    }
}
