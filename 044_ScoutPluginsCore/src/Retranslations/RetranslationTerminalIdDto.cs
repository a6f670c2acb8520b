using System;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Идентификатор, под которым терминал передаётся в дублировании, вместо его серийного номера.
    /// </summary>
    public sealed class RetranslationTerminalIdDto
    {
        /// <summary>
        /// Идентификатор терминала.
        /// </summary>
        public readonly int TerminalId;

        /// <summary>
        /// Идентификатор терминала в дублировании.
        /// </summary>
        public readonly string RetranslationTerminalId;

        /// <summary>
        /// Серийный номер терминала.
        /// </summary>
        public readonly string SerialId;

        /// <summary>
        /// Идентификатор типа устройства терминала.
        /// </summary>
        public readonly Guid DeviceType;

        public RetranslationTerminalIdDto(int terminalId, string retranslationTerminalId, string serialId, Guid deviceType)
        {
            this.TerminalId = terminalId;
            this.RetranslationTerminalId = retranslationTerminalId;
            this.SerialId = serialId;
            this.DeviceType = deviceType;
        }
    }
}
