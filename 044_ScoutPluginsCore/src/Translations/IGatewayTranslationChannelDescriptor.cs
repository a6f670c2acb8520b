/*
 * Exposes a translation channel type's read-only Name, Title and Description strings.
 */
namespace Scout.Plugins.Core.Translations
{
    public interface IGatewayTranslationChannelDescriptor
    {
        string Name { get; }

        string Title { get; }

        string Description { get; }
    }
}
