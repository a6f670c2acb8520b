/*
 * Carries two separate lists of IGroupedItem; the constructor starts both empty, so they stay
 * non-null unless a caller assigns null through the public setters.
 */
namespace Scout.Explorer.Modules.Units.Grouping
{
    #region

    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    #endregion

    public class GroupingResult
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GroupingResult()
        {
            this.AlreadyGroupedItems = new List<IGroupedItem>();
            this.GroupedItems = new List<IGroupedItem>();
        }

        public List<IGroupedItem> AlreadyGroupedItems { get; set; }

        public List<IGroupedItem> GroupedItems { get; set; }
    }
}
