/*
 * Wraps a read-only string-to-string dictionary and forwards every IReadOnlyDictionary member to
 * it, so callers can treat the settings as a plain map. Both constructors guarantee a non-null
 * inner dictionary. Merge builds a new instance from two existing ones, with the second one's
 * values winning on shared keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel
{
    public sealed class FuelCustomSettings : IReadOnlyDictionary<string, string>
    {
        /// <summary>
        /// Never null after construction, so no forwarding member needs a null check.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _settings;

        internal IReadOnlyDictionary<string, string> Settings
        {
            get
            {
                return _settings;
            }
        }

        public FuelCustomSettings(IReadOnlyDictionary<string, string> settings)
        {
            // A null argument becomes an empty map rather than being stored.
            _settings = settings ?? new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());
        }
        
        public FuelCustomSettings()
        {
            _settings = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>(0));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _settings.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return _settings.Count; }
        }

        public bool ContainsKey(string key)
        {
            return _settings.ContainsKey(key);
        }

        public bool TryGetValue(string key, out string value)
        {
            return _settings.TryGetValue(key, out value);
        }

        public string this[string key]
        {
            // Missing keys are handled by the wrapped dictionary; use TryGetValue when a key may
            // be absent.
            get { return _settings[key]; }
        }

        public IEnumerable<string> Keys
        {
            get { return _settings.Keys; }
        }

        public IEnumerable<string> Values
        {
            get { return _settings.Values; }
        }

        /// <summary>
        /// If either side is null the other instance itself is returned, not a copy, and two nulls
        /// give null. Example: old {a=1, b=2} merged with new {b=3, c=4} gives {a=1, b=3, c=4}.
        /// </summary>
        public static FuelCustomSettings Merge(FuelCustomSettings oldSettings, FuelCustomSettings newSettings)
        {
            if (oldSettings == null)
            {
                return newSettings;
            }
            if (newSettings == null)
            {
                return oldSettings;
            }

            // Sized for the old entries only; the dictionary grows if the new settings add keys.
            var collection = new Dictionary<string, string>(oldSettings.Count);

            foreach (var kvp in oldSettings)
            {
                collection[kvp.Key] = kvp.Value;
            }

            // Runs after the old entries, so the indexer assignment lets new values overwrite old
            // ones on duplicate keys.
            foreach (var kvp in newSettings)
            {
                collection[kvp.Key] = kvp.Value;
            }

            return new FuelCustomSettings(new ReadOnlyDictionary<string, string>(collection));
        }
    }
}
