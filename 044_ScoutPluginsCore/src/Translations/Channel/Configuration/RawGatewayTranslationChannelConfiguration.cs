namespace Scout.Plugins.Core.Translations.Channel.Configuration
{
    /// <summary>
    /// Конфигурация канала с "сырыми" данными
    /// </summary>
    public class RawGatewayTranslationChannelConfiguration : IGatewayTranslationChannelConfiguration
    {
        /// <summary>
        /// Holds the channel settings as an uninterpreted byte array. It may be null when nothing
        /// was set.
        /// </summary>
        public byte[] Data { get; set; }
    }
}
