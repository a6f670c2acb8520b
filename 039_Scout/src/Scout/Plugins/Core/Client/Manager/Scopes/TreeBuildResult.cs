/*
 * Carries one build result as a flat and a tree collection of the same item type.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public class TreeBuildResult<T>
    {
        public IReadOnlyCollection<T> FlatPresentation { get; set; }

        public IReadOnlyCollection<T> TreePresentation { get; set; }
    }
}
