using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// The positions tree of the manager's position assignment (039 ScopesHelper), filtered by the
    /// text typed in its search box.
    /// </summary>
    public class ScopesHelperTests
    {
        private static IReadOnlyCollection<FilterablePositionsTreeItemViewModel> FilterPositionsTree(
            IReadOnlyDictionary<int, PositionsTreeItemViewModel> flatList,
            IReadOnlyDictionary<int, PositionsTreeItemViewModel> zoomFlatList,
            IReadOnlyCollection<PositionsTreeItemViewModel> tree,
            string filterName)
        {
            var method = typeof(ScopesHelper).GetMethod("FilterPositionsTree", BindingFlags.NonPublic | BindingFlags.Static);
            return (IReadOnlyCollection<FilterablePositionsTreeItemViewModel>)method.Invoke(null,
                new object[] { flatList, zoomFlatList, tree, filterName, CancellationToken.None });
        }

        [Fact]
        public void FilterPositionsTree_PositionSharingAScopeId_KeepsTheScopeBranchOfALaterMatch()
        {
            var company = new PositionsTreeItemViewModel(false, 10, null, "Company", null);
            var depot = new PositionsTreeItemViewModel(false, 20, 10, "Depot", null);
            // Position 20 shares its id with the depot scope.
            var driver = new PositionsTreeItemViewModel(true, 20, 10, "Driver", null);
            var depotDriver = new PositionsTreeItemViewModel(true, 30, 20, "Depot driver", null);
            company.Children.Add(depot);
            company.Children.Add(driver);
            depot.Children.Add(depotDriver);

            var roots = FilterPositionsTree(
                new Dictionary<int, PositionsTreeItemViewModel> { { 10, company }, { 20, depot } },
                new Dictionary<int, PositionsTreeItemViewModel> { { 20, driver }, { 30, depotDriver } },
                new[] { company },
                "driver");

            var root = Assert.Single(roots);
            Assert.Equal(10, root.Id);
            var depotNode = Assert.Single(root.FilteredChildren, child => !child.IsPosition);
            Assert.Equal(20, depotNode.Id);
            Assert.Equal(30, Assert.Single(depotNode.FilteredChildren).Id);
            Assert.Contains(root.FilteredChildren, child => child.IsPosition && child.Id == 20);
        }
    }
}
