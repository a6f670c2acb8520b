using System.Linq;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Scopes;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// The roles offered for each scope of a position's sharing tree (039 SharedScopeViewModel), as
    /// ScopesHelper builds the tree from the scopes the server lists.
    /// </summary>
    public class SharedScopeViewModelTests
    {
        [Fact]
        public void SharedChildOfAnEditorScope_OffersOnlyEditorAndAbove()
        {
            var company = new ScopeDto { ScopeId = 10, Name = "Company" };
            var depot = new ScopeDto { ScopeId = 20, Name = "Depot", ParentId = 10 };
            var assigned = new[]
            {
                new ScopeDto { ScopeId = 10, Role = PositionRole.Editor },
                new ScopeDto { ScopeId = 20, Role = PositionRole.Editor },
            };

            var tree = ScopesHelper.BuildSharedScopesTree(new[] { company, depot }, assigned, false);

            var child = Assert.Single(Assert.Single(tree.TreePresentation).Children);
            Assert.Equal(new[] { (int)PositionRole.Editor, (int)PositionRole.Owner }, child.AvailableRoles.Select(role => role.RoleId));
            Assert.Equal(PositionRole.Editor, child.SelectedRole.Role);
        }
    }
}
