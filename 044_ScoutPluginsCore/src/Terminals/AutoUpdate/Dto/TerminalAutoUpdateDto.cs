/*
 * Pairs a set of device types with the ordered rules applied to them.
 */
namespace Scout.Plugins.Core.Terminals.AutoUpdate.Dto
{
	public class TerminalAutoUpdateDto
	{
        public DeviceType[] DeviceTypes { get; set; }
        public AutoUpdateRuleDto[] Rules { get; set; }
	}
}
