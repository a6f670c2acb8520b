/*
 * Scope kinds: Company, Department or Dictionary; Unknown is zero.
 */
namespace Scout.Plugins.Core.Scopes
{
    public enum ScopeType : byte
    {
        Unknown = 0,
        Company,
        Department,

        Dictionary
    }
}
