/*
 * Adapts Scout3 channel configurations for the gateway translation editor: it formats one as host
 * and port text, builds a view and view model pair for editing it, reads the edited configuration
 * back, and supplies a default. Each method checks the runtime type with `as` and returns null
 * when the input is not of the Scout3 type. GetEditView and GetEditedConfiguration work as a pair:
 * the view model created by the first is the object the second casts and asks for the
 * configuration.
 */
using System.Windows;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.CoreTranslations.Scout3;
using Scout.Plugins.Core.Translations.Channel.Configuration;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations
{
    /// <summary>
    /// Редактор конфигурации канала Scout3
    /// </summary>
    public class Scout3TranslationChannelConfigurationEditor : IGatewayTranslationChannelConfigurationEditor
    {
        /// <summary>
        /// Создает представление содержащее информацию конфигурации
        /// </summary>
        /// <param name="configuration">Конфигурация канала</param>
        public string GetConfigurationDisplayText(IGatewayTranslationChannelConfiguration configuration)
        {
            // Null input and any other configuration type both make `as` yield null, so the method
            // falls through to returning null.
            var scout3Configuration = configuration as Scout3TranslationChannelConfiguration;

            if (scout3Configuration != null)
                return string.Format("Адрес: \"{0}:{1}\"", scout3Configuration.Host, scout3Configuration.Port.ToString(System.Globalization.CultureInfo.InvariantCulture));

            return null;
        }

        /// <summary>
        /// Создает вид редактирования конфигурации канала
        /// </summary>
        /// <param name="configuration">Конфигурация канала</param>
        public GatewayTranslationConfigurationViewInfo GetEditView(IGatewayTranslationChannelConfiguration configuration)
        {
            var scout3Configuration = configuration as Scout3TranslationChannelConfiguration;

            if (scout3Configuration == null)
                return null;

            // The view model wraps the given configuration, and the same instance is set on the
            // view and stored in the returned info so GetEditedConfiguration can find it later.
            var viewModel = new Scout3TranslationChannelConfigurationViewModel(scout3Configuration);

            var view = new Scout3TranslationChannelConfigurationView
            {
                ViewModel = viewModel
            };

            return new GatewayTranslationConfigurationViewInfo
            {
                View = view,
                ViewModel = viewModel
            };
        }

        /// <summary>
        /// Возвращает сконфигурированнную в представлении Protocol/ChannelConfigurationEditView конфигурацию
        /// </summary>
        /// <param name="editView">Вид, через который выполняется редактирование</param>
        public IGatewayTranslationChannelConfiguration GetEditedConfiguration(GatewayTranslationConfigurationViewInfo editView)
        {
            if (editView == null)
                return null;

            // Only a view model built by GetEditView passes this cast; null or any other ViewModel
            // yields null.
            var scout3Configuration = editView.ViewModel as Scout3TranslationChannelConfigurationViewModel;
            if (scout3Configuration != null)
                return scout3Configuration.GetConfiguration();

            return null;
        }

        /// <summary>
        /// Создает конфигурацию по умолчанию
        /// </summary>
        public IGatewayTranslationChannelConfiguration CreateDefaultConfiguration()
        {
            return new Scout3TranslationChannelConfiguration
            {
                Host = "127.0.0.1",
                Port = 8000
            };
        }
    }
}
