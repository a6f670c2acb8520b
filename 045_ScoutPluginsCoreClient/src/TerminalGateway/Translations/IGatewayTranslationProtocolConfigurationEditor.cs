using Scout.Plugins.Core.Translations.Protocol.Configuration;
using System.Linq;

namespace Scout.Plugins.Core.Client.TerminalGateway.Translations
{
    /// <summary>
    /// Defines the UI adaptor for displaying, editing, and creating <see cref="IGatewayTranslationProtocolConfiguration"/> instances.
    /// </summary>
    public interface IGatewayTranslationProtocolConfigurationEditor
    {
        /// <summary>
        /// Retrieves the UI text to use when displaying the specified <see cref="IGatewayTranslationProtocolConfiguration"/>.
        /// </summary>
        /// <param name="configuration">The configuration of interest.</param>
        /// <returns>The display text.</returns>
        string GetConfigurationDisplayText(IGatewayTranslationProtocolConfiguration configuration);

        /// <summary>
        /// Creates a UI edit view for the specified <see cref="IGatewayTranslationProtocolConfiguration"/>.
        /// </summary>
        /// <param name="configuration">The configuration to be edited.</param>
        /// <returns>The UI edit view for the specified configuration.</returns>
        GatewayTranslationConfigurationViewInfo GetEditView(IGatewayTranslationProtocolConfiguration configuration);

        /// <summary>
        /// Retrieves the edited <see cref="IGatewayTranslationProtocolConfiguration"/> from the specified UI edit view.
        /// </summary>
        /// <param name="editView">The UI edit view holding the edited configuration.</param>
        /// <returns>The edited <see cref="IGatewayTranslationProtocolConfiguration"/> instance.</returns>
        IGatewayTranslationProtocolConfiguration GetEditedConfiguration(GatewayTranslationConfigurationViewInfo editView);

        /// <summary>
        /// Creates a new default instance of a <see cref="IGatewayTranslationProtocolConfiguration"/>.
        /// </summary>
        /// <returns>The default configuration instance.</returns>
        IGatewayTranslationProtocolConfiguration CreateDefaultConfiguration();
    }
}
