/*
 * Scope data exposed to tabs. Role, scope type and company may be absent, and GetParentScopeInfo
 * returns the parent scope's info.
 */
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public interface IScopeInfo
    {
        bool IsPosition { get; }

        int Id { get; }

        int? RoleId { get; }

        ScopeType? ScopeType { get; }

        int? CompanyId { get; }

        bool IsPortalCompany { get; }

        string Name { get; }

        IScopeInfo GetParentScopeInfo();
    }
}
