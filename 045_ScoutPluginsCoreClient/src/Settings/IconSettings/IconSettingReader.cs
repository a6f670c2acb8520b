/*
 * Rebuilds an IconsSetting from a serialized stream: a version number, then four arrays, each
 * element read by its own helper. The reads are positional, so the order of the arrays and of the
 * fields inside each element must match the order the stream was written in.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Settings.IconSettings {
	public sealed class IconSettingReader : ICustomReader<IconsSetting> {
		public IconsSetting Read( DeserializationStream stream ) {
			var version = stream.ReadInt32();
			// Only version 1 is understood; any other number throws SerializationException before
			// anything else is read.
			if( version != 1 )
				throw new System.Runtime.Serialization.SerializationException();

			return new IconsSetting {
				CustomIcons = stream.ReadArray( ReadIconSetting ),
				UnitIconSetsMaps = stream.ReadArray( ReadUnitIconSetsMap ),
				GroupIconSetMaps = stream.ReadArray( ReadGroupIconSetMap ),
				UnitIconSets = stream.ReadArray( ReadUnitIconSetSetting ),
			};
		}

		private IconSetting ReadIconSetting( DeserializationStream stream ) {
			return new IconSetting {
				Image = stream.ReadByteArray(),
				Width = stream.ReadDouble(),
				Height = stream.ReadDouble()
			};
		}

		/// <summary>
		/// Each unit map entry is an Int32 unit type followed by the Guid of its icon set.
		/// </summary>
		private UnitIconSetMap ReadUnitIconSetsMap( DeserializationStream stream ) {
			int unitType = stream.ReadInt32();
			System.Guid unitIconSetId = stream.ReadGuid();

			return new UnitIconSetMap( unitType, unitIconSetId );
		}

		private GroupIconSetMap ReadGroupIconSetMap( DeserializationStream stream ) {
			System.Guid groupId = stream.ReadGuid();
			System.Guid unitIconSetId = stream.ReadGuid();

			return new GroupIconSetMap( groupId, unitIconSetId );
		}

		private UnitIconSetSetting ReadUnitIconSetSetting( DeserializationStream stream ) {
			return new UnitIconSetSetting {
				Id = stream.ReadGuid(),
				Name = stream.ReadString(),
				MovingIcon = stream.ReadInt32(),
				MovingSelectedIcon = stream.ReadInt32(),
				StoppedIcon = stream.ReadInt32(),
				StoppedSelectedIcon = stream.ReadInt32()
			};
		}
	}
}
