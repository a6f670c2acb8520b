/*
 * Reads a stored set of report templates, dispatching on a leading version int from 1 to 5 and
 * rejecting any other value with SerializationException. Every version starts with an array of
 * templates. Version 1 decodes them with the reader built with true, and later versions use the
 * one built with false. Any template whose reader throws SerializationException becomes null and
 * is removed, so one bad template does not fail the whole read. After the templates, version 3
 * reads and discards a nullable Guid. Version 4 reads keys and nullable values as separate arrays.
 * Version 5 reads two plain Guid collections, which is the layout
 * ReportSettingsTemplatesCollectionWriter emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Reports.Settings.Serialization
{
    public class ReportSettingsTemplatesCollectionReader : ICustomReader<ReportSettingsTemplatesCollection>
    {
        /// <summary>
        /// Both template readers are created once per collection reader and reused for every
        /// template in every read call. They differ only in the flag passed to their constructor.
        /// </summary>
        private readonly ReportSettingsTemplateReader _reportSettingsTemplateReader = new ReportSettingsTemplateReader(false);
        private readonly ReportSettingsTemplateReader _reportSettingsTemplateObsoleteReader = new ReportSettingsTemplateReader(true);

        public ReportSettingsTemplatesCollection Read(DeserializationStream stream)
        {
            var version = stream.ReadInt32();
            // The version must be consumed before anything else, because each case expects the
            // stream to be positioned at the template array.
            switch (version)
            {
                case 1:
                    return ReadTemplatesSettingV1(stream);
                case 2:
                    return ReadTemplatesSettingV2(stream);
                case 3:
                    return ReadTemplatesSettingV3(stream);
                case 4:
                    return ReadTemplatesSettingV4(stream);
                case 5:
                    return ReadTemplatesSettingV5(stream);
                default:
                    throw new SerializationException();
            }
        }

        /// <summary>
        /// Version 1 uses the obsolete template reader and sets no default-template map.
        /// </summary>
        private ReportSettingsTemplatesCollection ReadTemplatesSettingV1(DeserializationStream stream)
        {
            return new ReportSettingsTemplatesCollection
            {
                Templates = stream
                    .ReadArray(ReadTemplateObsolete)
                    .Where(t => t != null)
                    .ToArray()
            };
        }

        private ReportSettingsTemplatesCollection ReadTemplatesSettingV2(DeserializationStream stream)
        {
            return new ReportSettingsTemplatesCollection
            {
                Templates = stream
                    .ReadArray(ReadTemplate)
                    .Where(t => t != null)
                    .ToArray()
            };
        }

        private ReportSettingsTemplatesCollection ReadTemplatesSettingV3(DeserializationStream stream)
        {
            var templates = stream
                .ReadArray(ReadTemplate)
                .Where(t => t != null)
                .ToArray();

            // The value is read only to advance the stream past it, and nothing is kept.
            stream.ReadNullable(stream.ReadGuid);

            return new ReportSettingsTemplatesCollection
            {
                Templates = templates
            };
        }

        /// <summary>
        /// The map is returned as QuickBuildDefaultTemplateIds; entries with a null value are
        /// skipped.
        /// </summary>
        private ReportSettingsTemplatesCollection ReadTemplatesSettingV4(DeserializationStream stream)
        {
            var templates = stream
                .ReadArray(ReadTemplate)
                .Where(t => t != null)
                .ToArray();

            var dictionaryKeys = stream.ReadArray(stream.ReadGuid);
            var dictionaryValue = stream.ReadArray(ReadNullableGuid);
            // Each key is paired with the value at the same array position. For example, keys [A,
            // B] and values [X, null] give {A: X, B: null} before the filter below.
            var dictionary = dictionaryKeys.ToDictionary(x => x, x => dictionaryValue[Array.IndexOf(dictionaryKeys, x)]);

            return new ReportSettingsTemplatesCollection
            {
                Templates = templates,
                QuickBuildDefaultTemplateIds = dictionary
                    .Where(p => p.Value.HasValue)
                    .ToDictionary(p => p.Key, p => p.Value.Value)
            };
        }

        private Guid? ReadNullableGuid(DeserializationStream stream)
        {
            return stream.ReadNullable(stream.ReadGuid);
        }

        private ReportSettingsTemplatesCollection ReadTemplatesSettingV5(DeserializationStream stream)
        {
            var templates = stream
                .ReadArray(ReadTemplate)
                .Where(t => t != null)
                .ToArray();

            var keys = stream.ReadCollection(stream.ReadGuid);
            var values = stream.ReadCollection(stream.ReadGuid);

            var dictionary = new Dictionary<Guid, Guid>(keys.Count);
            // Pairs keys and values by index, stopping at the shorter collection. For example,
            // three keys and two values produce two entries. A repeated key keeps the value of its
            // last occurrence because the indexer overwrites it.
            for(var i = 0; i < keys.Count && i < values.Count; i++)
                dictionary[keys[i]] = values[i];

            return new ReportSettingsTemplatesCollection
            {
                Templates = templates,
                QuickBuildDefaultTemplateIds = dictionary
            };
        }

        private ReportSettingsTemplate ReadTemplate(DeserializationStream stream)
        {
            // The SerializationException is turned into null here, and the Where in each version
            // method then drops that template.
            try
            {
                return CustomSerializer.Instance.Deserialize(_reportSettingsTemplateReader, stream);
            }
            catch (SerializationException)
            {
                return null;
            }
        }

        private ReportSettingsTemplate ReadTemplateObsolete(DeserializationStream stream)
        {
            try
            {
                return CustomSerializer.Instance.Deserialize(_reportSettingsTemplateObsoleteReader, stream);
            }
            catch (SerializationException)
            {
                return null;
            }
        }
    }
}
