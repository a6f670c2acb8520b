/*
 * Wraps a UnitViewModel with a copy of its map state taken at construction, along with layer
 * flags. Identity is the unit id.
 */
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client.Animation;
using System;

namespace Scout.Explorer.Modules.Units.Layer.Data
{
	internal class UnitLayerItem : IEquatable<UnitLayerItem>
	{
		/// <summary>
		/// Returns 0 when Unit is null, so every item without a unit compares equal to every other.
		/// </summary>
		public int UnitId => Unit == null ? 0 : Unit.UnitId;
		public UnitViewModel Unit { get; set; }
		public Location? Location { get; set; }
		public DateTime? NavigationTime { get; set; }
		public double Angle { get; set; }
		public bool IsMoving { get; set; }
		public MapObjectAnimation Animation { get; set; }
		public bool IsDrawed { get; set; }
		public bool IsSelected { get; set; }
		public bool IsTracked { get; set; }
		public bool IsInfoboxOpend { get; set; }

		/// <summary>
		/// unit is dereferenced at once and must not be null. Its location, direction, motion,
		/// time, selection and tracking values are copied, so later changes to the view model are
		/// not reflected here.
		/// </summary>
		public UnitLayerItem(UnitViewModel unit)
		{
			Unit = unit;

			Location = unit.Location;
			Angle = unit.Direction;
			IsMoving = unit.IsMoving;
			NavigationTime = unit.NavigationTime;
			IsSelected = unit.IsSelected;
			IsTracked = unit.Tracking;
			IsInfoboxOpend = false;
		}
		public UnitLayerItem(UnitViewModel unit, MapObjectAnimation animation) : this(unit)
		{
			Animation = animation;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != typeof(UnitLayerItem))
				return false;
			return Equals((UnitLayerItem)obj);
		}
		/// <summary>
		/// Only the unit ids are compared, so two snapshots of the same unit with different
		/// locations or flags are equal.
		/// </summary>
		public bool Equals(UnitLayerItem other)
		{
			return other != null && UnitId == other.UnitId;
		}
		public override int GetHashCode()
		{
			return UnitId.GetHashCode();
		}
	}
}
