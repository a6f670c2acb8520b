/*
 * Pairs a terminal profile, which the wire form allows to be null, with the id of its unit.
 */
namespace Scout.Plugins.Core.TerminalProfiles
{
    public class UnitProfileDto
    {
        public UnitProfileDto(TerminalProfileDto profileDto, int unitId)
        {
            TerminalProfile = profileDto;
            UnitId = unitId;
        }

        public TerminalProfileDto TerminalProfile { get; private set; }
        public int UnitId { get; private set; }
    }
}
