/*
 * Immutable per-scope row giving its id, name, nullable parent id and unit count, each assigned
 * once by the constructor.
 */
namespace Scout.Plugins.Core.Units
{
    public sealed class ScopesUnitsCountDto
    {
        public int ScopeId { get; private set; }

        public string ScopeName { get; private set; }

        public int? ParentId { get; private set; }

        public int UnitsCount { get; private set; }

        public ScopesUnitsCountDto(int scopeId, string scopeName, int? parentId, int unitsCount)
        {
            ScopeId = scopeId;
            ScopeName = scopeName;
            ParentId = parentId;
            UnitsCount = unitsCount;
        }
    }
}
