using System;
using Newtonsoft.Json;

namespace Scout.Platform.Domain.Units.LogicRules.Data.V2
{
    /// <summary>
    /// Serializable object that represents a logic rule.
    /// </summary>
    
    // ReSharper disable once InconsistentNaming
    public sealed class LogicRuleDataV2
    {
        /// <summary>
        /// Name of the logic rule.
        /// </summary>
        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public readonly String Name;

        /// <summary>
        /// Specifies whether this rule is enabled.
        /// </summary>
        [JsonProperty("is_enabled", NullValueHandling = NullValueHandling.Ignore)]
        public readonly Boolean IsEnabled;

        /// <summary>
        /// Data of the root logic rule item.
        /// </summary>
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public readonly LogicRuleItemDataV2 RootItem;

        /// <summary>
        /// Initializes a new <see cref="LogicRuleDataV2"/> instance.
        /// </summary>
        public LogicRuleDataV2(String name, Boolean isEnabled, LogicRuleItemDataV2 rootItem)
        {
            // IsEnabled has no DefaultValueHandling setting, so under default settings false is
            // still written as "is_enabled". A missing key reads back as false.
            this.Name = name;
            this.IsEnabled = isEnabled;
            this.RootItem = rootItem;
        }
    }
}
