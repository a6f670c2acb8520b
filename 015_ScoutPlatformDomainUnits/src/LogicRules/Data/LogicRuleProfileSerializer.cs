/*
 * Converts logic rule profiles to and from JSON text with Newtonsoft.Json, going through versioned
 * data objects. Writing always produces the version 2 shape and reports that version through an
 * out parameter. Reading picks the version 1 or version 2 data classes from the caller's version
 * number and maps them back to LogicRule and LogicRuleItem trees. In each direction a profile
 * mapper walks the rules and an item mapper recurses into sub-items. Failures from Newtonsoft or
 * from the mappers are rethrown as SerializationException, with the original kept as the inner
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Scout.Platform.Domain.Units.LogicRules.Data.V1;
using Scout.Platform.Domain.Units.LogicRules.Data.V2;

namespace Scout.Platform.Domain.Units.LogicRules.Data
{
    /// <summary>
    /// Holds no instance fields, only a static constant, so one instance can serve any number of
    /// calls.
    /// </summary>
    public class LogicRuleProfileSerializer
    {
        /// <summary>
        /// Version written by SerializeData; DeserializeData still accepts both 1 and 2.
        /// </summary>
        private static readonly Int32 CurrentFormatVersion = 2;

        public string SerializeData(LogicRuleProfile profile, out Int32 formatVersion)
        {
            // Set before any check, so the caller gets 2 even when the method returns null.
            formatVersion = CurrentFormatVersion;

            var profileData = this.ConvertProfileV2(profile);
            // A null profile, or a profile without a rule list, yields null instead of JSON text.
            if (profileData?.LogicRules == null)
                return null;

            try
            {
                // Indented output; the JsonProperty attributes on the V2 classes leave out null
                // names, root items, options and item arrays.
                return JsonConvert.SerializeObject(profileData, Formatting.Indented);
            }
            catch (Exception ex)
            {
                // Keeps the original exception as InnerException, so callers catch one exception
                // type for every write failure.
                throw new SerializationException(ex.Message, ex);
            }
        }

        public LogicRuleProfile DeserializeData(string profileDataText, Int32 formatVersion)
        {
            // Null or empty text maps to a null profile without looking at formatVersion.
            if (String.IsNullOrEmpty(profileDataText))
                return null;

            LogicRuleProfile profile;

            // The caller's formatVersion alone decides the data shape; the "v" field inside the
            // JSON is read into FormatVersion but never compared.
            if (formatVersion == 1)
            {
                try
                {
                    var profileDataV1 = JsonConvert.DeserializeObject<LogicRuleProfileDataV1>(profileDataText);
                    // Version 1 JSON has no enabled flag, so ConvertProfileV1 creates every rule
                    // enabled.
                    profile = this.ConvertProfileV1(profileDataV1);
                }
                catch (Exception ex)
                {
                    // Covers both malformed JSON and exceptions thrown while mapping the data
                    // objects.
                    throw new SerializationException(ex.Message, ex);
                }
            }
            else if (formatVersion == 2)
            {
                try
                {
                    var profileDataV2 = JsonConvert.DeserializeObject<LogicRuleProfileDataV2>(profileDataText);
                    // The JSON text "null" deserializes to null, which ConvertProfileV2 passes
                    // through as a null profile.
                    profile = this.ConvertProfileV2(profileDataV2);
                }
                catch (Exception ex)
                {
                    throw new SerializationException(ex.Message, ex);
                }
            }
            else
            {
                // Thrown outside any try block, so an unknown version such as 3 reaches the caller
                // as NotSupportedException, not SerializationException.
                throw new NotSupportedException();
            }

            return profile;
        }

        /// <summary>
        /// Maps a profile to the version 1 shape, dropping IsEnabled; each rule keeps its list
        /// index, and a null rule leaves a null slot in the array.
        /// </summary>
        private LogicRuleProfileDataV1 ConvertProfileV1([CanBeNull] LogicRuleProfile profile)
        {
            if (profile?.LogicRules == null)
                return null;

            var rulesData = new LogicRuleDataV1[profile.LogicRules.Count];
            for (var index = 0; index < profile.LogicRules.Count; index++)
            {
                var rule = profile.LogicRules[index];
                if (rule == null)
                    continue;

                var rootItemData = this.ConvertItemV1(rule.RootItem);
                var ruleData = new LogicRuleDataV1(rule.Name, rootItemData);
                rulesData[index] = ruleData;
            }

            // The 1 passed here becomes the "v" field of the JSON.
            var profileData = new LogicRuleProfileDataV1(1, rulesData);
            return profileData;
        }

        /// <summary>
        /// Same walk as the version 1 mapper but also carries IsEnabled. Example: rules [A, null,
        /// B] give the array [A, null, B], and reading it back skips the null and yields [A, B].
        /// </summary>
        private LogicRuleProfileDataV2 ConvertProfileV2([CanBeNull] LogicRuleProfile profile)
        {
            if (profile?.LogicRules == null)
                return null;

            var rulesData = new LogicRuleDataV2[profile.LogicRules.Count];
            for (var index = 0; index < profile.LogicRules.Count; index++)
            {
                var rule = profile.LogicRules[index];
                if (rule == null)
                    continue;

                var rootItemData = this.ConvertItemV2(rule.RootItem);
                var ruleData = new LogicRuleDataV2(rule.Name, rule.IsEnabled, rootItemData);
                rulesData[index] = ruleData;
            }

            var profileData = new LogicRuleProfileDataV2(2, rulesData);
            return profileData;
        }

        /// <summary>
        /// Recursively maps an item tree to version 1 data. Null or empty sub-item lists and option
        /// sets become null, which the JSON attributes then omit; null sub-items stay as null
        /// entries at their index.
        /// </summary>
        private LogicRuleItemDataV1 ConvertItemV1([CanBeNull] LogicRuleItem ruleItem)
        {
            if (ruleItem == null)
                return null;

            LogicRuleItemDataV1[] itemsData = null;
            if (ruleItem.Items != null && ruleItem.Items.Count > 0)
            {
                itemsData = new LogicRuleItemDataV1[ruleItem.Items.Count];
                for (var itemIndex = 0; itemIndex < ruleItem.Items.Count; itemIndex++)
                {
                    var item = ruleItem.Items[itemIndex];
                    if (item == null)
                        continue;

                    var itemData = this.ConvertItemV1(item);
                    if (itemData != null)
                    {
                        itemsData[itemIndex] = itemData;
                    }
                }
            }

            Dictionary<String, String> optionsData = null;
            if (ruleItem.Options != null && ruleItem.Options.Count > 0)
            {
                optionsData = new Dictionary<String, String>(ruleItem.Options.Count);
                foreach (var option in ruleItem.Options)
                {
                    var key = option.Key;
                    // Entries with a null key are skipped, because Dictionary keys cannot be null.
                    if (key == null)
                        continue;

                    var value = option.Value;
                    optionsData.Add(key, value);
                }
            }

            var ruleItemData = new LogicRuleItemDataV1(ruleItem.Type, optionsData, itemsData);
            return ruleItemData;
        }

        /// <summary>
        /// Version 2 counterpart of the item mapper above, with the same handling of empty lists,
        /// null sub-items and null keys.
        /// </summary>
        private LogicRuleItemDataV2 ConvertItemV2([CanBeNull] LogicRuleItem ruleItem)
        {
            if (ruleItem == null)
                return null;

            LogicRuleItemDataV2[] itemsData = null;
            if (ruleItem.Items != null && ruleItem.Items.Count > 0)
            {
                itemsData = new LogicRuleItemDataV2[ruleItem.Items.Count];
                for (var itemIndex = 0; itemIndex < ruleItem.Items.Count; itemIndex++)
                {
                    var item = ruleItem.Items[itemIndex];
                    if (item == null)
                        continue;

                    var itemData = this.ConvertItemV2(item);
                    if (itemData != null)
                    {
                        itemsData[itemIndex] = itemData;
                    }
                }
            }

            Dictionary<String, String> optionsData = null;
            if (ruleItem.Options != null && ruleItem.Options.Count > 0)
            {
                optionsData = new Dictionary<String, String>(ruleItem.Options.Count);
                foreach (var option in ruleItem.Options)
                {
                    var key = option.Key;
                    if (key == null)
                        continue;

                    var value = option.Value;
                    optionsData.Add(key, value);
                }
            }

            var ruleItemData = new LogicRuleItemDataV2(ruleItem.Type, optionsData, itemsData);
            return ruleItemData;
        }
        
        /// <summary>
        /// Rebuilds a profile from version 1 data; null rule entries are dropped, so the list can
        /// be shorter than the array.
        /// </summary>
        private LogicRuleProfile ConvertProfileV1([CanBeNull] LogicRuleProfileDataV1 profileData)
        {
            if (profileData?.LogicRules == null)
                return null;

            var rules = new List<LogicRule>(profileData.LogicRules.Length);
            foreach (var ruleData in profileData.LogicRules)
            {
                if (ruleData == null)
                    continue;

                var rootItem = this.ConvertItemV1(ruleData.RootItem);
                var rule = new LogicRule(ruleData.Name, true, rootItem);
                rules.Add(rule);
            }

            var profile = new LogicRuleProfile(rules);
            return profile;
        }

        /// <summary>
        /// Like the version 1 reader but takes IsEnabled from the data; JSON without "is_enabled"
        /// leaves the constructor argument at false.
        /// </summary>
        private LogicRuleProfile ConvertProfileV2([CanBeNull] LogicRuleProfileDataV2 profileData)
        {
            if (profileData?.LogicRules == null)
                return null;

            var rules = new List<LogicRule>(profileData.LogicRules.Length);
            foreach (var ruleData in profileData.LogicRules)
            {
                if (ruleData == null)
                    continue;

                var rootItem = this.ConvertItemV2(ruleData.RootItem);
                var rule = new LogicRule(ruleData.Name, ruleData.IsEnabled, rootItem);
                rules.Add(rule);
            }

            var profile = new LogicRuleProfile(rules);
            return profile;
        }

        /// <summary>
        /// Recursively rebuilds an item from version 1 data. A null or empty sub-item array gives
        /// null Items, and null sub-items are dropped, so later items move to lower positions.
        /// </summary>
        private LogicRuleItem ConvertItemV1([CanBeNull] LogicRuleItemDataV1 ruleItemData)
        {
            if (ruleItemData == null)
                return null;
            
            IReadOnlyList<LogicRuleItem> items = null;
            if (ruleItemData.Items != null && ruleItemData.Items.Length != 0)
            {
                var itemsList = new List<LogicRuleItem>(ruleItemData.Items.Length);
                foreach (var subRuleItemData in ruleItemData.Items)
                {
                    if (subRuleItemData == null)
                        continue;

                    var item = this.ConvertItemV1(subRuleItemData);
                    if (item != null)
                    {
                        itemsList.Add(item);
                    }
                }
                items = itemsList;
            }

            // The options are wrapped in a read-only view rather than copied. An empty options
            // object stays non-null here, whereas the write side turns empty options into null.
            var options = ruleItemData.Options != null ? new System.Collections.ObjectModel.ReadOnlyDictionary<String, String>(ruleItemData.Options) : null;
            // Properties are null exactly when the JSON carried no options.
            var properties = ruleItemData.Options != null ? new Library.PropertyContainer(options) : null;
            var ruleItem = new LogicRuleItem(ruleItemData.Type, properties, items);
            return ruleItem;
        }

        /// <summary>
        /// Version 2 counterpart of the reader above, with the same handling of sub-items and
        /// options.
        /// </summary>
        private LogicRuleItem ConvertItemV2([CanBeNull] LogicRuleItemDataV2 ruleItemData)
        {
            if (ruleItemData == null)
                return null;
            
            IReadOnlyList<LogicRuleItem> items = null;
            if (ruleItemData.Items != null && ruleItemData.Items.Length != 0)
            {
                var itemsList = new List<LogicRuleItem>(ruleItemData.Items.Length);
                foreach (var subRuleItemData in ruleItemData.Items)
                {
                    if (subRuleItemData == null)
                        continue;

                    var item = this.ConvertItemV2(subRuleItemData);
                    if (item != null)
                    {
                        itemsList.Add(item);
                    }
                }
                items = itemsList;
            }

            var options = ruleItemData.Options != null ? new System.Collections.ObjectModel.ReadOnlyDictionary<String, String>(ruleItemData.Options) : null;
            var properties = ruleItemData.Options != null ? new Library.PropertyContainer(options) : null;
            var ruleItem = new LogicRuleItem(ruleItemData.Type, properties, items);
            return ruleItem;
        }
    }
}
