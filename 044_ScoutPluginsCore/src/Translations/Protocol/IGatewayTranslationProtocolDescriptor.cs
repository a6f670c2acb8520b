/*
 * Exposes a translation protocol type's read-only Name, Title and Description strings.
 */
namespace Scout.Plugins.Core.Translations.Protocol
{
    public interface IGatewayTranslationProtocolDescriptor
    {
        string Name { get; }

        string Title { get; }

        string Description { get; }
    }
}
