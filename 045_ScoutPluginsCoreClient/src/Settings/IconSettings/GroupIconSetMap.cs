/*
 * Holds an immutable pairing of a group Guid with a unit icon set Guid. Clone copies both values,
 * so the copy shares nothing with the original.
 */
using System;

namespace Scout.Plugins.Core.Client.Settings.IconSettings {
	public class GroupIconSetMap {
		public GroupIconSetMap( Guid groupId, Guid unitIconSetId ) {
			_groupId = groupId;
			_unitIconSetId = unitIconSetId;
		}

		public Guid GroupId {
			get {
				return _groupId;
			}
		}

		public Guid UnitIconSetId {
			get {
				return _unitIconSetId;
			}
		}

		public GroupIconSetMap Clone() {
			return (GroupIconSetMap)this.MemberwiseClone();
		}

		private readonly Guid _groupId;
		private readonly Guid _unitIconSetId;
	}
}
