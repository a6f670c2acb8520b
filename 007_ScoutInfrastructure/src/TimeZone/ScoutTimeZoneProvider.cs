/*
 * Builds, once per instance, a list of the time zones that exist both among the operating system's
 * zones and in the TZDB data, each with a display name, description and current UTC offset. The
 * list is indexed by canonical Olson id. Names and descriptions come from an embedded XML resource
 * keyed by Olson id, falling back to text cut from the operating system's zone names. After
 * construction, lookups only read the array and dictionary built in the constructor.
 * GetCurrentTimeZone maps the machine's zone through NodaTime first and by base offset second.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using NodaTime;
using NodaTime.TimeZones;
using Scout.Infrastructure.Properties;

namespace Scout.Infrastructure.TimeZone
{
    internal class ScoutTimeZoneProvider : IScoutTimeZoneProvider
    {
        /// <summary>
        /// Order follows the enumeration order of TimeZoneInfo.GetSystemTimeZones.
        /// </summary>
        private readonly ScoutTimeZoneInfo[] _timeZones;
        /// <summary>
        /// Keyed by canonical Olson id. If two Windows zones map to the same canonical id, the
        /// later one replaces the earlier here while both stay in _timeZones.
        /// </summary>
        private readonly Dictionary<string, ScoutTimeZoneInfo> _timeZonesByOlsonId;

        public IReadOnlyList<ScoutTimeZoneInfo> GetTimeZones()
        {
            return _timeZones;
        }

        public ScoutTimeZoneInfo GetTimeZoneByOlsonId(string olsonId)
        {
            if (string.IsNullOrEmpty(olsonId))
            {
                return null;
            }
            ScoutTimeZoneInfo result;
            // Unknown ids return null rather than throwing.
            if (!_timeZonesByOlsonId.TryGetValue(olsonId, out result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Получает описание текущей часовой зоны операционной системы.
        /// </summary>
        /// <returns>Описание текущей часовой зоны или null, если невозможно определить часовую зону.</returns>
        public ScoutTimeZoneInfo GetCurrentTimeZone()
        {
            DateTimeZone zone;
            try
            {
                // When NodaTime cannot map the system zone it throws
                // DateTimeZoneNotFoundException, which becomes null so the offset-based search
                // below runs.
                zone = DateTimeZoneProvider.Instance?.GetSystemDefault();
            }
            catch (DateTimeZoneNotFoundException)
            {
                zone = null;
            }

            if (zone != null)
            {
                var olsenId = zone.Id;
                // A resolved zone whose id is absent from the list returns null here without
                // trying the offset search.
                return GetTimeZoneByOlsonId(olsenId);
            }

            var localZone = System.TimeZoneInfo.Local;
            foreach (var timeZone in _timeZones)
            {
                // The first listed zone whose stored offset equals the machine's base offset is
                // chosen, so list order decides among zones with the same offset.
                if (timeZone?.UtcOffset == localZone.BaseUtcOffset)
                {
                    return timeZone;
                }
            }
            return null;
        }

        public ScoutTimeZoneProvider()
        {
            // Empty collections are assigned first so the readonly fields are non-null even when
            // the constructor returns early.
            _timeZones = new ScoutTimeZoneInfo[] { };
            _timeZonesByOlsonId = new Dictionary<string, ScoutTimeZoneInfo>();
            var source = DateTimeZoneProvider.Source;
            var microsoftZones = System.TimeZoneInfo.GetSystemTimeZones();
            if (microsoftZones == null)
            {
                return;
            }
            var timeZones = new List<ScoutTimeZoneInfo>(microsoftZones.Count);
            var timeZonesByOlsonId = new Dictionary<string, ScoutTimeZoneInfo>();
                /// Чтение внутренней базы часовых поясов 
            var cultureDescriptions = new Dictionary<string, string>();
            var cultureNames = new Dictionary<string, string>();
            try
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Resources.TimeZones_Configuration)))
                {
                    using (var reader = XmlReader.Create(stream))
                    {
                        // Expects a TimeZones root whose children are TimeZone elements carrying
                        // OlsonId, Name and Description attributes.
                        reader.ReadStartElement("TimeZones");
                        while (true)
                        {
                            // The loop stops at the first node that is not a TimeZone element, or
                            // when Read reaches the end of input.
                            if (reader.LocalName != "TimeZone")
                            {
                                break;
                            }
                            try
                            {
                                string olsonId = reader.GetAttribute("OlsonId");
                                string name = reader.GetAttribute("Name");
                                // Any name containing "RTZ" is replaced with a fixed
                                // Russian-language label, with a separate label for Europe/Moscow.
                                // A missing Name makes Contains throw, and the empty catch skips
                                // only that entry.
                                if (name.Contains("RTZ"))
                                {
                                    name = "Россия";
                                    if (olsonId == "Europe/Moscow")
                                    {
                                        name = "Московское время";
                                    }
                                }
                                string description = reader.GetAttribute("Description");
                                // Entries are keyed by OlsonId, so a later element with the same
                                // id overwrites an earlier one.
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

            // PrimaryMapping turns a Windows zone id into a TZDB id. CanonicalIdMap turns that id
            // into its canonical form, which becomes the stored OlsonId.
            var tzids = source.WindowsMapping.PrimaryMapping;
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
                    // "UTC" is mapped directly to Etc/UTC. Other ids absent from the mapping are
                    // skipped.
                    if (microsoftZone.Id.Equals("UTC"))
                        tzid = "Etc/UTC";
                    else if (!tzids.TryGetValue(microsoftZone.Id, out tzid))
                    {
                        continue;
                    }
                    string olsonId;                                        
                    // A zone is kept only if its canonical id is non-empty and
                    // ScoutTimeZone.GetTimeZone can resolve it through the NodaTime provider.
                    if (canonids.TryGetValue(tzid, out olsonId) 
                        && !string.IsNullOrEmpty(olsonId)
                        && ScoutTimeZone.GetTimeZone(olsonId) != null)
                    {
                        string description;
                        // The XML text is looked up by canonical id first, then by the TZDB id
                        // before canonicalisation.
                        if (!cultureDescriptions.TryGetValue(olsonId, out description)
                            && !cultureDescriptions.TryGetValue(tzid, out description))
                        {
                                // Drops the leading offset in parentheses and any season marker,
                                // so "(UTC+03:00) Moscow" becomes "Moscow". Without a ')', IndexOf
                                // gives -1 and the whole name is kept.
                                description = microsoftZone.DisplayName
                                    .Substring(microsoftZone.DisplayName.IndexOf(')') + 1)
                                    .Replace("(лето)", "")
                                    .Replace("(зима)", "")
                                    .Replace("(summer)", "")
                                    .Replace("(winter)", "")
                                    .Trim();                            
                        }
                        string name;
                        if (!cultureNames.TryGetValue(olsonId, out name) 
                            && !cultureNames.TryGetValue(tzid, out name))
                        {
                                // Russian or English season markers are removed from the standard
                                // name, and the same RTZ relabelling as for the XML names applies.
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
                        // The offset is taken at the current moment, so it includes daylight
                        // saving time if that is in effect when the provider is built.
                        var utcOffset = microsoftZone.GetUtcOffset(DateTime.Now);
                        var newTimeZone = new ScoutTimeZoneInfo { OlsonId = olsonId, Name = name, Description = description, UtcOffset = utcOffset };
                        timeZones.Add(newTimeZone);
                        timeZonesByOlsonId[newTimeZone.OlsonId] = newTimeZone;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached even after an exception in the loop, so zones added before the failure are
            // kept.
            _timeZones = timeZones.ToArray();
            _timeZonesByOlsonId = timeZonesByOlsonId;
        }
    }
}
