using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Translations.Channel.Configuration.Serialization
{
    public interface IGatewayTranslationChannelConfigurationReader : ICustomReader<IGatewayTranslationChannelConfiguration>
    {
    }
}
