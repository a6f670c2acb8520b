/*
 * Carries the terminal ids for a hinged equipment online data request, keeping the list reference
 * that was passed in.
 */
using System.Collections.Generic;


namespace Scout.Plugins.Core.Client.OnlineData
{
    public sealed class HingedEquipmentOnlineDataRequest
    {
        public readonly IReadOnlyList<int> TerminalIds;

        public HingedEquipmentOnlineDataRequest(IReadOnlyList<int> terminalIds)
        {
            this.TerminalIds = terminalIds;
        }
    }
}
