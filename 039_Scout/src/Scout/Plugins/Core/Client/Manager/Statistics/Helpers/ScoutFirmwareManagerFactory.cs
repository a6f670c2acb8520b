/*
 * Turns unit view models into statistics records and wraps them in a firmware manager. For each
 * unit it parses the firmware text with the injected parser and looks up company and last message
 * time by terminal id. Callers that already hold statistics records can use the second Create
 * overload directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    /// <summary>
    /// Scout firmware manager factory
    /// </summary>
    public class ScoutFirmwareManagerFactory : IFirmwareManagerFactory
    {
        private readonly IFirmwareParser _parser;

        /// <summary>
        /// Initializes a new instance of this type
        /// </summary>
        /// <param name="parser">Firmware parser</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoutFirmwareManagerFactory(IFirmwareParser parser)
        {
            if (parser == null)
            {
                throw new ArgumentNullException(nameof(parser));
            }

            this._parser = parser;
        }

        /// <summary>
        /// Creates firmware manager
        /// </summary>
        /// <param name="unitViewModels">Unit view models</param>
        /// <param name="terminalIdToCompany">Mapping of terminal id to company</param>
        /// <param name="terminalIdToLastMessageTime">Mapping of terminal id to last paket time</param>
        /// <returns>Firmware manager</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IFirmwareManager Create(
            IEnumerable<UnitViewModel> unitViewModels,
            IDictionary<int, string> terminalIdToCompany,
            IReadOnlyDictionary<int, DateTime?> terminalIdToLastMessageTime)
        {
            if (terminalIdToCompany == null)
            {
                throw new ArgumentNullException(nameof(terminalIdToCompany));
            }

            // ToArray runs the projection once, so parsing and lookups happen here rather than
            // lazily inside the manager.
            var units = unitViewModels.Select(u =>
            {
                FirmwareInfo firmwareInfo;
                // A null firmware string becomes empty before parsing; a failed parse later falls
                // back to FirmwareInfo.Null.
                bool isParseSuccessful = this._parser.TryParse(u.Firmware ?? string.Empty, out firmwareInfo);

                // A unit without a terminal yields a null id, and then company and last message
                // time both stay null.
                int? terminalId = u.Terminal?.TerminalId;

                DateTime? lastPaketTime = null;
                string company = null;

                if (terminalId != null)
                {
                    // TryGetValue sets the out value to null when the id is missing, so unknown
                    // terminals get no time or company.
                    terminalIdToLastMessageTime.TryGetValue(terminalId.Value, out lastPaketTime);
                    terminalIdToCompany.TryGetValue(terminalId.Value, out company);
                }

                // Protocol types starting with Skypatrol, in any case, keep their exact text; null
                // or any other protocol is grouped under the resource label for other.
                return new StatisticsUnitInfo(
                    protocolType: (u.ProtocolType?.StartsWith(ProtocolTypes.Skypatrol, StringComparison.OrdinalIgnoreCase) ?? false) ?
                                                u.ProtocolType : Properties.Resources.StatisticViewModel_Other,
                    company: company,
                    firmware: isParseSuccessful ? firmwareInfo : FirmwareInfo.Null,
                    lastMessageTime: lastPaketTime);
            }).ToArray();

            return this.Create(units);
        }

        /// <summary>
        /// Creates firmware manager
        /// </summary>
        /// <param name="units">Units</param>
        /// <returns>Firmware manager</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IFirmwareManager Create(IEnumerable<StatisticsUnitInfo> units)
        {
            return new FirmwareManager(units);
        }
    }
}
