using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Scout.Platform.Domain.Units.LogicRules.Data.V2;

namespace Scout.Platform.Domain.Units.LogicRules.Data.V2
{
    /// <summary>
    /// Serializable object that represents a logic rule profile.
    /// </summary>
    
    // ReSharper disable once InconsistentNaming
    public class LogicRuleProfileDataV2
    {
        /// <summary>
        /// Version of the profile data format. See <see cref="LogicRuleProfileSerializer.CurrentFormatVersion"/>.
        /// </summary>
        [Required]
        [JsonProperty("v", NullValueHandling = NullValueHandling.Include, DefaultValueHandling = DefaultValueHandling.Include)]
        public readonly Int32 FormatVersion;

        /// <summary>
        /// All configured logic rules.
        /// </summary>
        [JsonProperty("items", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public readonly LogicRuleDataV2[] LogicRules;

        /// <summary>
        /// Initializes a new <see cref="LogicRuleProfileDataV2"/> instance.
        /// </summary>
        public LogicRuleProfileDataV2(Int32 formatVersion, LogicRuleDataV2[] logicRules)
        {
            // Written as "v" with the value 2 by the serializer. A null rule list is omitted.
            // Reading ignores this field and relies on the caller's version argument.
            this.FormatVersion = formatVersion;
            this.LogicRules = logicRules;
        }
    }
}
