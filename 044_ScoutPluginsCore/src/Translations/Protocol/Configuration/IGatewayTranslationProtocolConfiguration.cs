namespace Scout.Plugins.Core.Translations.Protocol.Configuration
{
    /// <summary>
    /// Settings of a translation protocol; serialized by the serializer registered for its protocol id.
    /// </summary>
    public interface IGatewayTranslationProtocolConfiguration
    {
    }
}
