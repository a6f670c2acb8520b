using System.Linq;
using Scout.Explorer.Modules.Reports;
using Scout.Plugins.Core.Client.Units;
using Xunit;

namespace Scout.Tests.Reports
{
    /// <summary>
    /// The scope tree of the report scheduler's target page (030 ReportsCheckableTreeHelper), built
    /// from the scopes the server lists.
    /// </summary>
    public class ReportsCheckableTreeHelperTests
    {
        [Fact]
        public void BuildUnitGroupsTree_WithTwoRootScopes_ShowsBothWithTheirChildren()
        {
            var scopes = new[]
            {
                new ScopeUnitsCountViewModel(1, "North", null, 3),
                new ScopeUnitsCountViewModel(2, "North depot", 1, 3),
                new ScopeUnitsCountViewModel(3, "South", null, 5),
                new ScopeUnitsCountViewModel(4, "South depot", 3, 5),
            };

            var roots = ReportsCheckableTreeHelper.BuildUnitGroupsTree(scopes, new[] { 2 }, new int[0]);

            Assert.Equal(new[] { 1, 3 }, roots.Select(root => ((ScopeUnitsCountViewModel)root.Data).ScopeId));
            Assert.All(roots, root => Assert.True(root.IsExpanded));
            Assert.Equal(2, ((ScopeUnitsCountViewModel)Assert.Single(roots[0].Items).Data).ScopeId);
            Assert.Equal(4, ((ScopeUnitsCountViewModel)Assert.Single(roots[1].Items).Data).ScopeId);
            Assert.True(roots[0].Items[0].IsChecked);
        }
    }
}
