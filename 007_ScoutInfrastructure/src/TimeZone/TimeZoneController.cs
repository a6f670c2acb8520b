/*
 * Process-wide, lazily created holder of a time zone list built from the operating system's zones,
 * mapped to canonical TZDB ids, with names and descriptions from the embedded XML resource.
 * UpdateTimeZones rebuilds the list; the constructor calls it once and callers may call it again
 * on demand. Readers copy the field reference once, so each call works on a single list. Lookups
 * scan the list linearly. GetCurrentTimeZone resolves the machine zone through NodaTime first,
 * then logs a warning before falling back to matching base offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Properties;
using System.Xml;
using System.IO;
using System.Text;
using NodaTime;
using NodaTime.TimeZones;
using Scout.Infrastructure.Logging;

namespace Scout.Infrastructure.TimeZone
{
    public class TimeZoneController
    {
        #region singleton
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the constructor once, even when several threads
        /// ask for Instance at the same time.
        /// </summary>
        private static readonly Lazy<TimeZoneController> InstanceFactory = new Lazy<TimeZoneController>(() => new TimeZoneController());
        
        public static TimeZoneController Instance
        {
            get
            {
                return InstanceFactory.Value;
            }
        }
        
        private TimeZoneController()
        {
            UpdateTimeZones();
        }
        #endregion singleton
        public ScoutTimeZoneInfo[] GetTimeZones()
        {
            // Returns a new array on each call, so callers cannot change the internal list. Before
            // any list exists it returns an empty array.
            return _timeZones?.ToArray() ?? new ScoutTimeZoneInfo[] { };
        }

        public void UpdateTimeZones()
        {            
            UpdateTimeZonesDotNet();
        }

        public ScoutTimeZoneInfo GetTimeZoneByOlsonId(string olsonId)
        {
            // Reading the field once keeps the search on one list even if UpdateTimeZones replaces
            // it meanwhile.
            var zones = _timeZones;
            if (zones == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(olsonId))
            {
                return null;
            }

            // Linear search; with duplicate Olson ids the first entry in list order wins.
            return zones.FirstOrDefault(zone => zone != null && zone.OlsonId == olsonId);
        }

        /// <summary>
        /// Получает описание текущей часовой зоны операционной системы.
        /// </summary>
        /// <returns>Описание текущей часовой зоны или null, если невозможно определить часовую зону.</returns>
        public ScoutTimeZoneInfo GetCurrentTimeZone()
        {
            return GetCurrentTimeZoneDotNet();
        }

        private ScoutTimeZoneInfo GetCurrentTimeZoneDotNet()
        {
            var zones = _timeZones;
            
            DateTimeZone zone;
            try
            {
                // DateTimeZoneNotFoundException from NodaTime means the machine's zone cannot be
                // mapped. It becomes null so the fallback below runs.
                zone = DateTimeZoneProvider.Instance.GetSystemDefault();
            }
            catch (DateTimeZoneNotFoundException)
            {
                zone = null;
            }

            if (zone != null)
            {
                var olsenId = zone.Id;
                // A mapped zone missing from the list returns null without using the offset
                // fallback.
                return GetTimeZoneByOlsonId(olsenId);
            }
            LogManager.MainLog.Warning("Не удалось определить временную зону средствами NodaTime.");
            
            if (zones == null)
            {
                return null;
            }            
            var localZone = System.TimeZoneInfo.Local;
            // Compares against the base offset of TimeZoneInfo.Local and returns the first listed
            // zone with an equal stored offset.
            return zones.FirstOrDefault(item => item != null && item.UtcOffset == localZone.BaseUtcOffset);
        }

        private void UpdateTimeZonesDotNet()
        {
            // Readers see this empty list during the rebuild, until the finished list is assigned
            // at the end. If GetSystemTimeZones returns null, the list stays empty.
            _timeZones = new List<ScoutTimeZoneInfo>();
            var source = DateTimeZoneProvider.Source;
            var microsoftZones = System.TimeZoneInfo.GetSystemTimeZones();
            if (microsoftZones == null)
            {
                return;
            }
            var timeZones = new List<ScoutTimeZoneInfo>(microsoftZones.Count);

            /// Чтение внутренней базы часовых поясов
            var cultureNames = new Dictionary<string, string>();
            var cultureDescriptions = new Dictionary<string, string>();
            try
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Resources.TimeZones_Configuration)))
                {
                    using (var reader = XmlReader.Create(stream))
                    {
                        // The resource is expected as a TimeZones root of TimeZone elements with
                        // OlsonId, Name and Description attributes. The loop stops at the first
                        // other node or at the end of input.
                        reader.ReadStartElement("TimeZones");
                        while (true)
                        {
                            if (reader.LocalName != "TimeZone")
                            {
                                break;
                            }
                            try
                            {
                                string olsonId = reader.GetAttribute("OlsonId");
                                string name = reader.GetAttribute("Name");
                                // Names containing "RTZ" get a fixed Russian-language label, with
                                // a separate label for Europe/Moscow. A missing Name throws here,
                                // and the empty catch skips only that entry.
                                if (name.Contains("RTZ"))
                                {
                                    name = "Россия";
                                    if (olsonId == "Europe/Moscow")
                                    {
                                        name = "Московское время";
                                    }
                                }
                                string description = reader.GetAttribute("Description");
                                // Later elements with the same OlsonId overwrite earlier ones.
                                cultureNames[olsonId] = name;
                                cultureDescriptions[olsonId] = description;
                            }
                            catch (Exception) { }
                            if (!reader.Read())
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            /// Составление списка зон 
            var tzids = source.WindowsMapping.PrimaryMapping;
            // PrimaryMapping gives the TZDB id for a Windows zone id, and CanonicalIdMap gives
            // that id's canonical form, which is what gets stored.
            var canonids = source.CanonicalIdMap;
            try
            {
                foreach (var microsoftZone in microsoftZones)
                {
                    if (microsoftZone?.Id == null)
                    {
                        continue;
                    }

                    string tzid;
                    /// Исключение для UTC, так как в таблице соответствий он не находится.
                    if (microsoftZone.Id.Equals("UTC"))
                    {
                        tzid = "Etc/UTC";
                    }
                    else if (!tzids.TryGetValue(microsoftZone.Id, out tzid))
                    {
                        // Windows zones without a TZDB mapping are left out of the list.
                        continue;
                    }

                    string olsonId;
                    // A zone is kept only when the canonical id is non-empty and
                    // ScoutTimeZone.GetTimeZone resolves it through the NodaTime provider.
                    if (canonids.TryGetValue(tzid, out olsonId)
                        && !string.IsNullOrEmpty(olsonId)
                        && ScoutTimeZone.GetTimeZone(olsonId) != null)
                    {
                        string description;
                        // XML text is found by canonical id first, then by the TZDB id before
                        // canonicalisation.
                        if (!cultureDescriptions.TryGetValue(olsonId, out description) && !cultureDescriptions.TryGetValue(tzid, out description))
                        {
                            // Strips the leading offset in parentheses and season markers, so
                            // "(UTC+05:00) Ekaterinburg" becomes "Ekaterinburg". If there is no
                            // ')', IndexOf returns -1 and the whole display name is used.
                            description = microsoftZone.DisplayName
                                .Substring(microsoftZone.DisplayName.IndexOf(')') + 1)
                                .Replace("(лето)", "")
                                .Replace("(зима)", "")
                                .Replace("(summer)", "")
                                .Replace("(winter)", "")
                                .Trim();
                        }

                        string name;
                        if (!cultureNames.TryGetValue(olsonId, out name) && !cultureNames.TryGetValue(tzid, out name))
                        {
                            // Falls back to the standard name minus Russian or English season
                            // markers, then applies the same RTZ relabelling as for XML names.
                            name = microsoftZone.StandardName
                                .Replace("(лето)", "")
                                .Replace("(зима)", "")
                                .Replace("(summer)", "")
                                .Replace("(winter)", "")
                                .Trim();
                            if (name.Contains("RTZ"))
                            {
                                name = "Россия";
                                if (olsonId == "Europe/Moscow")
                                {
                                    name = "Московское время";
                                }
                            }
                        }

                        // The offset is taken at the current moment, so daylight saving time in
                        // effect at rebuild time is included and a later rebuild may store a
                        // different offset.
                        var utcOffset = microsoftZone.GetUtcOffset(DateTime.Now);
                        var newTimeZone = new ScoutTimeZoneInfo
                        {
                            OlsonId = olsonId,
                            Name = name,
                            Description = description,
                            UtcOffset = utcOffset
                        };
                        // Nothing deduplicates here, so two Windows zones with the same canonical
                        // id both appear in the list.
                        timeZones.Add(newTimeZone);
                    }
                }
            }
            catch (Exception)
            {}

            // If the loop throws, the zones added so far still replace the list.
            _timeZones = timeZones;
        }

        /// <summary>
        /// Null only until the constructor's UpdateTimeZones call starts, since that call assigns
        /// the field before doing anything else.
        /// </summary>
        private List<ScoutTimeZoneInfo> _timeZones;
    }
}
