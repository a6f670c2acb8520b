using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Scout.Platform.Domain.Units.LogicRules.Data.V1;

namespace Scout.Platform.Domain.Units.LogicRules.Data.V1
{
    /// <summary>
    /// Serializable object that represents a logic rule profile.
    /// </summary>
    
    // ReSharper disable once InconsistentNaming
    public class LogicRuleProfileDataV1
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
        public readonly LogicRuleDataV1[] LogicRules;

        /// <summary>
        /// Initializes a new <see cref="LogicRuleProfileDataV1"/> instance.
        /// </summary>
        public LogicRuleProfileDataV1(Int32 formatVersion, LogicRuleDataV1[] logicRules)
        {
            // The version is always written as "v", even when zero. A null rule list is omitted.
            // DeserializeData never reads this field; the version argument decides the format.
            this.FormatVersion = formatVersion;
            this.LogicRules = logicRules;
        }
    }
}
