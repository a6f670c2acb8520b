/*
 * Holds an atlas's name and file list, with value equality over both. Equality compares the list
 * with object.Equals, so two models match only when they share the same list instance or both
 * lists are null, not when separate lists hold equal names.
 */
using System;
using System.Collections.Generic;

namespace Scout.Explorer.Maps.IngitMap.Settings
{
	internal class AtlasModel
	{
		public List<String> FilesNames { get; set; }

		public String AltasName { get; set; }

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof(AtlasModel)) return false;
			return Equals((AtlasModel)obj);
		}

		public bool Equals(AtlasModel other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return Equals(other.FilesNames, FilesNames) && Equals(other.AltasName, AltasName);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Unchecked lets the multiply by 397 wrap on overflow instead of throwing, and a
				// null member adds 0.
				return ((FilesNames != null ? FilesNames.GetHashCode() : 0) * 397) ^ (AltasName != null ? AltasName.GetHashCode() : 0);
			}
		}
	}
}
