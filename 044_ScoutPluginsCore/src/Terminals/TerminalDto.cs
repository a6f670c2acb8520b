/*
 * Mutable description of one terminal: device identity, firmware, SIM, password settings, owning
 * company, optional unit and access flags. CreateTerminalsRequest and its V2 form use it as the
 * template for new terminals.
 */
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Terminals
{
    public class TerminalDto
    {
        public int TerminalId { get; set; }
		public string FirmwareVersion { get; set; }
		public string DeviceRevision { get; set; }
        public string SimNumber { get; set; }
		public bool EnableLog { get; set; }
		public string Password { get; set; }
		public bool UsePassword { get; set; }
		public int? UnitId { get; set; }
		public int CompanyId { get; set; }
        public bool EnableAutoUpdateFirmware { get; set; }
        public UnitDto Unit { get; set; }
        public DeviceId DeviceId { get; set; }
        public PositionRole Role { get; set; }
        public TerminalConfigAccessType ConfiguratorAccessType { get; set; }
        public bool ForbidDataReceive { get; set; }

        /// <summary>
        /// Copies all fifteen properties into a new instance. Unit is cloned with Unit.Clone(false)
        /// only when cloneUnit is true and Unit is set; otherwise it is null, while UnitId is still
        /// copied. Any property added to this class must also be added here, or clones will
        /// silently drop it.
        /// </summary>
        public TerminalDto Clone(bool cloneUnit)
        {
            var terminalDto = new TerminalDto
            {
                Unit = Unit == null || !cloneUnit ? null : Unit.Clone(false),
                Password = Password,
                UsePassword = UsePassword,
                TerminalId = TerminalId,
                CompanyId = CompanyId,
                UnitId = UnitId,
                Role = Role,
                DeviceRevision = DeviceRevision,
                EnableLog = EnableLog,
                FirmwareVersion = FirmwareVersion,
                DeviceId = DeviceId,
                SimNumber = SimNumber,
                ConfiguratorAccessType = ConfiguratorAccessType,
                EnableAutoUpdateFirmware = EnableAutoUpdateFirmware,
                ForbidDataReceive = ForbidDataReceive
            };
            return terminalDto;
        }
	}
}
