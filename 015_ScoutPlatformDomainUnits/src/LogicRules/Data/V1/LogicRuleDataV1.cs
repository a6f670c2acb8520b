using System;
using Newtonsoft.Json;

namespace Scout.Platform.Domain.Units.LogicRules.Data.V1
{
    /// <summary>
    /// Serializable object that represents a logic rule.
    /// </summary>
    
    // ReSharper disable once InconsistentNaming
    public sealed class LogicRuleDataV1
    {
        /// <summary>
        /// Name of the logic rule.
        /// </summary>
        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public readonly String Name;

        /// <summary>
        /// Data of the root logic rule item.
        /// </summary>
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public readonly LogicRuleItemDataV1 RootItem;

        /// <summary>
        /// Initializes a new <see cref="LogicRuleDataV1"/> instance.
        /// </summary>
        public LogicRuleDataV1(String name, LogicRuleItemDataV1 rootItem)
        {
            // Both values may be null. Null values are left out of the JSON, so a missing "name"
            // or "data" reads back as null.
            this.Name = name;
            this.RootItem = rootItem;
        }
    }
}
