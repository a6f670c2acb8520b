using Scout.Plugins.Core.Translations.Protocol.Configuration;

namespace Scout.Plugins.Core.Client.TerminalGateway.Translations
{
    /// <summary>
    /// Implements the edit logic for a specific translation protocol configuration.
    /// </summary>
    /// <remarks>
    /// State is not allowed.
    /// </remarks>
    public interface IGatewayTranslationProtocolConfigurationEditor
    {
        #region Instance Methods

        /// <summary>
        /// Gets presentable text representing the configuration.
        /// </summary>
        /// <param name="configuration">
        /// Configuration to represent.
        /// </param>
        /// <returns>
        /// Text suitable for presentation in a UI.
        /// </returns>
        string GetConfigurationDisplayText(
            IGatewayTranslationProtocolConfiguration configuration);

        /// <summary>
        /// Gets a view info to edit the provided configuration.
        /// </summary>
        /// <param name="configuration">
        /// A configuration to edit.
        /// </param>
        /// <returns>
        /// A view info to use to deliver the edited settings.
        /// </returns>
        GatewayTranslationConfigurationViewInfo GetEditView(
            IGatewayTranslationProtocolConfiguration configuration);

        /// <summary>
        /// Gets an edited configuration out of a view info.
        /// </summary>
        /// <param name="editView">
        /// Edit view
        /// </param>
        /// <returns>
        /// Edited configuration or null if none is configured.
        /// </returns>
        IGatewayTranslationProtocolConfiguration GetEditedConfiguration(
            GatewayTranslationConfigurationViewInfo editView);

        /// <summary>
        /// Creates a default configuration for this configuration.
        /// </summary>
        /// <returns>
        /// Default configuration.
        /// </returns>
        IGatewayTranslationProtocolConfiguration CreateDefaultConfiguration();

        #endregion
    }
}
