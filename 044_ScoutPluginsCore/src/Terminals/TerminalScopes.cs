/*
 * A terminal id paired with its scope ids, fixed after construction. The collection is kept by
 * reference, not copied.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Terminals
{
    public class TerminalScopes
    {
        public int TerminalId { get; private set; }
        public IReadOnlyCollection<int> ScopesId { get; private set; }

        public TerminalScopes(int terminalId, IReadOnlyCollection<int> scopesId)
        {
            TerminalId = terminalId;
            ScopesId = scopesId;
        }        
    }
}
