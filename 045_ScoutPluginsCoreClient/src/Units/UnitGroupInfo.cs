using System;

namespace Scout.Plugins.Core.Client.Units
{
    /// <summary>
    /// One unit group as stored in <see cref="UnitGroupsSetting"/>: its id, name and the ids of its units.
    /// </summary>
    public class UnitGroupInfo
    {
        /// <summary>
        /// Id of the "all units" group. It is the root scope (id 1) converted by
        /// <see cref="UnitGroupIdConverter"/>, which is why the groups built from scopes skip the root.
        /// </summary>
        public static readonly Guid AllGroupId = UnitGroupIdConverter.IntToGuid(1);

        /// <summary>
        /// Id the "all units" group had before group ids were based on ints; settings still holding it are rewritten.
        /// </summary>
        public static readonly Guid LegacyAllGroupId = Guid.Empty;

        public Guid Id { get; set; }

        public string GroupName { get; set; }

        public int[] UnitIds { get; set; }

        public UnitGroupInfo Clone()
        {
            return new UnitGroupInfo
            {
                Id = Id,
                GroupName = GroupName,
                UnitIds = UnitIds != null ? (int[])UnitIds.Clone() : null
            };
        }
    }
}
