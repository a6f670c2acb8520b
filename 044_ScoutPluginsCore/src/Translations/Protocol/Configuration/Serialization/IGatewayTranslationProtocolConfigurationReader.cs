using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization
{
    public interface IGatewayTranslationProtocolConfigurationReader : ICustomReader<IGatewayTranslationProtocolConfiguration>
    {
    }
}
