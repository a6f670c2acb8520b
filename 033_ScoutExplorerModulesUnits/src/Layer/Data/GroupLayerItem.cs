/*
 * Pairs an id with a Group and the size and margin of its rendered enclosing rectangle. Equality
 * and hashing depend only on Group.
 */
using Scout.Explorer.Modules.Units.Grouping;
using System;
using System.Windows;

namespace Scout.Explorer.Modules.Units.Layer.Data
{
    class GroupLayerItem : IEquatable<GroupLayerItem>
    {
        public int Id;
        public Group Group;

        public Size RenderedEnclosingRectangleSize;
        public Thickness RenderedEnclosingRectangleMargin;

        public GroupLayerItem(int id, Group group)
        {
            Id = id;
            Group = group;
        }

        /// <summary>
        /// Only objects of exactly GroupLayerItem qualify, so subclasses never compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(GroupLayerItem))
                return false;
            return Equals((GroupLayerItem)obj);
        }
        /// <summary>
        /// Id is ignored: two items holding the same Group are equal even when their ids differ.
        /// </summary>
        public bool Equals(GroupLayerItem other)
        {
            return other != null && object.Equals(Group, other.Group);
        }
        /// <summary>
        /// Group is read directly, so an item used as a set member or dictionary key needs a
        /// non-null Group.
        /// </summary>
        public override int GetHashCode()
        {
            return Group.GetHashCode();
        }
    }
}
