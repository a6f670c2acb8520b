/*
 * Result of a desktop command query: a success flag plus the commands returned.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.DesktopCommands
{
    public class DesktopCommandsResponse
    {
        public bool IsOk { get; set; }
        public IReadOnlyList<DesktopCommandDto> Commands { get; set; }
    }
}
