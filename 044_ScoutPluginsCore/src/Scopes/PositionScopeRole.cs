namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Struct containing role and relevant ID of a scope.
    /// </summary>
    public struct PositionScopeRole
    {
        /// <summary>
        /// Readonly fields make the pair immutable once it is constructed. A default instance holds
        /// a zero ScopeId and the default role.
        /// </summary>
        public readonly int ScopeId;
        public readonly PositionRole Role;

        public PositionScopeRole(int scopeId, PositionRole role)
        {
            ScopeId = scopeId;
            Role = role;
        }
    }

}
