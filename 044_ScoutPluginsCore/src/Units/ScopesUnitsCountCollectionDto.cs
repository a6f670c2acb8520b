/*
 * Sealed holder of per-scope unit counts; the collection is set once in the constructor and
 * exposed read-only.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Units
{
    public sealed class ScopesUnitsCountCollectionDto
    {
        public IReadOnlyCollection<ScopesUnitsCountDto> Scopes { get; private set; }

        public ScopesUnitsCountCollectionDto(IReadOnlyCollection<ScopesUnitsCountDto> scopes)
        {
            Scopes = scopes;
        }
    }
}
