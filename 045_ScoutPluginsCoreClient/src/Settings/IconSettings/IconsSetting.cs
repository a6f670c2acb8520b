/*
 * Defines the icon settings object: custom icon images with their sizes, plus arrays that map unit
 * types and groups to unit icon sets. New instances start with four empty arrays. Clone builds a
 * new array of per-item clones for each one.
 */
using System;
using System.Linq;
using Scout.Plugins.Core.Client.Settings.IconSettings;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Core.Client.Settings.IconSettings {
	public class IconSetting {
		public byte[] Image {
			get; 
			set;
		}

		public double Width {
			get; 
			set;
		}

		public double Height {
			get; 
			set;
		}

		public IconSetting Clone() {
			// This is a shallow copy: Width and Height are copied, but Image still refers to the
			// same byte array as the original.
			return ( IconSetting )this.MemberwiseClone();
		}
	}

	public class IconsSetting : ISetting {
		public IconSetting[] CustomIcons {
			get;
			set;
		}

		public UnitIconSetMap[] UnitIconSetsMaps {
			get;
			set;
		}

		public GroupIconSetMap[] GroupIconSetMaps {
			get;
			set;
		}

		public UnitIconSetSetting[] UnitIconSets {
			get;
			set;
		}

		public IconsSetting() {
			CustomIcons = new IconSetting[ 0 ];
			UnitIconSets = new UnitIconSetSetting[ 0 ];
			UnitIconSetsMaps = new UnitIconSetMap[ 0 ];
			GroupIconSetMaps = new GroupIconSetMap[ 0 ];
		}

		/// <summary>
		/// Every array must be non-null here, because Select throws on null; the empty arrays set
		/// by the constructor meet this.
		/// </summary>
		public ISetting Clone() {
			return new IconsSetting {
				CustomIcons = CustomIcons.Select( item => item.Clone() ).ToArray(),
				UnitIconSets = UnitIconSets.Select( item => item.Clone() ).ToArray(),
				UnitIconSetsMaps = UnitIconSetsMaps.Select( item => item.Clone() ).ToArray(),
				GroupIconSetMaps = GroupIconSetMaps.Select( item => item.Clone() ).ToArray(),
			};
		}

		public Guid SettingId {
			get {
				return Id;
			}
		}

		public static Guid Id {
			get {
				return new Guid( "A8030648-A18E-4625-8035-778412159661" );
			}
		}
	}
}
