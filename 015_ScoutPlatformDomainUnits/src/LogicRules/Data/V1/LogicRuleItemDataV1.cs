using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Scout.Platform.Domain.Units.LogicRules.Data.V1
{
    /// <summary>
    /// Serializable object that represents an item of a logic rule.
    /// </summary>
    
    // ReSharper disable once InconsistentNaming
    public sealed class LogicRuleItemDataV1
    {
        /// <summary>
        /// Type of the rule item.
        /// </summary>
        [Required]
        [JsonProperty("type", NullValueHandling = NullValueHandling.Include, DefaultValueHandling = DefaultValueHandling.Include)]
        public readonly String Type;

        /// <summary>
        /// Logic rule item options.
        /// </summary>
        [JsonProperty("options", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public readonly Dictionary<String, String> Options;

        /// <summary>
        /// Sub-items of this rule item.
        /// </summary>
        [JsonProperty("items", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public readonly LogicRuleItemDataV1[] Items;
        
        /// <summary>
        /// Initializes a new <see cref="LogicRuleItemDataV1"/> instance.
        /// </summary>
        public LogicRuleItemDataV1(String type, Dictionary<String, String> options, LogicRuleItemDataV1[] items)
        {
            // "type" is always written, even when null. Null options or items are omitted. Stored
            // text depends on these JSON names, so they must stay unchanged.
            this.Type = type;
            this.Options = options;
            this.Items = items;
        }
    }
}
