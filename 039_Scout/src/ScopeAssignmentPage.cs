/*
 * Scope-assignment wizard page whose save step builds an ObjectScopesAssignment for the given
 * object id from the state's assigned and unassigned scope ids.
 */
using Scout.Plugins.Core.Scopes;
using UnitScopes;

internal class ScopeAssignmentPage : ScopeAssignmentPageBase
{

    public ScopeAssignmentPage(UnitScopeState state) : base(state)
    {
    }

    protected override void SaveInternal(int objectId)
    {
        _ = new ObjectScopesAssignment(
            objectId,
            State.ScopesAssignment.AssignedScopeIds,
            State.ScopesAssignment.UnassignedScopeIds);
    }

}
