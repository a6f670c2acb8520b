namespace Scout.Plugins.Core.Translations.Channel.Configuration
{
    /// <summary>
    /// Settings of a translation channel; serialized by the serializer registered for its channel id.
    /// </summary>
    public interface IGatewayTranslationChannelConfiguration
    {
    }
}
