/*
 * Produces a group or zone name that is not already in a given set. It starts from the supplied
 * base name, or from a resource default, and appends the first free number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Client.Properties;

namespace Scout.Plugins.Core.Client.GeoZones
{
    public static class GeoZoneNameGenerator
    {
        public static string GenerateGroupName(string baseName = null, HashSet<string> names = null)
        {
            baseName = baseName ?? Resources.GeoZones_DefaultGroupName;
            return GenerateName(baseName, names);
        }

        public static string GenerateZoneName(string baseName = null, HashSet<string> names = null)
        {
            baseName = baseName ?? Resources.GeoZones_DefaultZoneName;
            return GenerateName(baseName, names);
        }

        private static string GenerateName(string defaultName, ICollection<string> names)
        {
            // A missing or empty set means any name is free, so the base name comes back
            // unchanged.
            if (names == null || names.Count == 0) return defaultName;
            bool exists = names.Contains(defaultName);
            if (!exists) return defaultName;

            // Example: with the set {"Zone", "Zone 1"}, "Zone" is taken and "Zone 1" is taken, so
            // the loop returns "Zone 2".
            for (int i = 1; i < int.MaxValue; i++)
            {
                string newName = $"{defaultName} {i}";
                bool newExists = names.Contains(newName);
                if (!newExists) return newName;
            }

            throw new ArgumentException();
        }
    }
}
