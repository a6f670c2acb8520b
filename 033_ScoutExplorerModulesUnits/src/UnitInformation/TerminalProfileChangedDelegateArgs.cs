/*
 * Pairs a handler signature with an argument object that carries a terminal profile to every
 * handler it is invoked with.
 */
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.UnitInformation
{
    public delegate void TerminalProfileChangedDelegate(object sender, TerminalProfileChangedDelegateArgs args);

    public class TerminalProfileChangedDelegateArgs
    {
        public TerminalProfileChangedDelegateArgs(TerminalProfileDto terminalProfile)
        {
            TerminalProfile = terminalProfile;
        }

        /// <summary>
        /// Publicly settable after construction; the constructor stores whatever it is given, null
        /// included, without checks.
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; set; }
    }
}
