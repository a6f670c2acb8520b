/*
 * Stores the host and port of a TCP translation channel and compares two channel configurations by
 * value.
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3
{
    using System.Runtime.Serialization;

    using Scout.Plugins.Core.Translations.Channel.Configuration;

    [DataContract]
    public class Scout3TranslationChannelConfiguration : IGatewayTranslationChannelConfiguration
    {
        [DataMember(EmitDefaultValue = false)]
        public string Host { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Port { get; set; }

        #region IEquatable

        /// <summary>
        /// Equal only to another Scout3TranslationChannelConfiguration with the same Host and the
        /// same Port. Host uses ordinal string comparison, and two null hosts match. A null
        /// argument or any other configuration type gives false.
        /// </summary>
        public bool Equals(IGatewayTranslationChannelConfiguration other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var cfg = other as Scout3TranslationChannelConfiguration;
            if (cfg == null)
            {
                return false;
            }

            return this.Host == cfg.Host && this.Port == cfg.Port;
        }

        #endregion IEquatable
    }
}
