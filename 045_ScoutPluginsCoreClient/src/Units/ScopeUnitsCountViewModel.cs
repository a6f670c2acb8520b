using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Units
{
    /// <summary>
    /// A scope available to the user with the number of its units, as shown in the unit group trees
    /// of the report and notification wizards. ParentId is null for the root.
    /// </summary>
    public sealed class ScopeUnitsCountViewModel
    {
        public ScopeUnitsCountViewModel(int scopeId, string scopeName, int? parentId, int? unitsCount)
        {
            ScopeId = scopeId;
            ScopeName = scopeName;
            ParentId = parentId;
            UnitsCount = unitsCount;
        }

        public ScopeUnitsCountViewModel(ScopesUnitsCountDto dto)
            : this(dto.ScopeId, dto.ScopeName, dto.ParentId, dto.UnitsCount)
        {
        }

        public int ScopeId { get; }

        public string ScopeName { get; }

        public int? ParentId { get; }

        /// <summary>
        /// Null while the count is not known (the root before the server listed it).
        /// </summary>
        public int? UnitsCount { get; }

        /// <summary>
        /// The tree item text: the name with the unit count, as unit groups show it.
        /// </summary>
        public string Title
        {
            get { return UnitsCount.HasValue ? string.Format("{0} ({1})", ScopeName, UnitsCount.Value) : ScopeName; }
        }
    }
}
