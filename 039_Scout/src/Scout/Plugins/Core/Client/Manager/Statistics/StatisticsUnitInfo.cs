/*
 * Holds per-unit inputs for statistics: a protocol type, a company, firmware information and an
 * optional last message time, all fixed when the object is built.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public class StatisticsUnitInfo
    {
        private readonly string _protocolType;
        private readonly string _company;
        private readonly IFirmwareInfo _firmware;
        private readonly DateTime? _lastMessageTime;

        /// <summary>
        /// A null protocol type or company is replaced with an empty string, so those getters never
        /// return null. Firmware and the time are stored as given and may be null.
        /// </summary>
        public StatisticsUnitInfo(string protocolType, string company, IFirmwareInfo firmware, DateTime? lastMessageTime)
        {
            _protocolType = protocolType ?? string.Empty;
            _company = company ?? string.Empty;
            _firmware = firmware;
            _lastMessageTime = lastMessageTime;
        }

        public string ProtocolType
        {
            get { return _protocolType; }
        }

        public string Company
        {
            get { return _company; }
        }

        public IFirmwareInfo Firmware
        {
            get { return _firmware; }
        }

        public DateTime? LastMessageTime
        {
            get { return _lastMessageTime; }
        }
    }
}
