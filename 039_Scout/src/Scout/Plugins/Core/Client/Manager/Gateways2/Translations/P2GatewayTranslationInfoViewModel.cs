/*
 * Holds a read-only snapshot of one gateway translation for display. Every property has a private
 * setter and is set once in the constructor, so showing a changed translation takes a new
 * instance. The two message counts are joined into one text each time it is read.
 */
using Scout.Plugins.Core.Client.Manager.Localization;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations;
using Scout.Plugins.Core.Translations;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Translations
{
    public class P2GatewayTranslationInfoViewModel
    {
        public string Name { get; private set; }
        public bool IsStarted { get; private set; }
        public string ProtocolName { get; private set; }
        public string ChannelName { get; private set; }
        public string ProtocolConfigurationDisplayText { get; private set; }
        public string ChannelConfigurationDisplayText { get; private set; }
        public GatewayTranslationStateViewModel TranslationState { get; private set; }
        public ulong TranslatedMessagesCount { get; private set; }
        public ulong EnqueuedMessagesCount { get; private set; }
        /// <summary>
        /// Rebuilt on every read from the resource format string, with the translated count as
        /// argument 0 and the enqueued count as argument 1; the format string decides their order
        /// and wording.
        /// </summary>
        public string MessagesCountText => string.Format(TranslationsResources.GatewayTranslationsView_MessagesCountFmt,
            TranslatedMessagesCount, EnqueuedMessagesCount);
        
        public int TranslationId { get; private set; }

        public P2GatewayTranslationInfoViewModel(int translationId, string name, bool isStarted, string protocolName, string channelName, 
            string protocolConfigurationDisplayText, string channelConfigurationDisplayText,
            GatewayTranslationState translationState, ulong translatedMessagesCount, ulong enqueuedMessagesCount)
        {
            Name = name;
            IsStarted = isStarted;
            ProtocolName = protocolName;
            ChannelName = channelName;
            ProtocolConfigurationDisplayText = protocolConfigurationDisplayText;
            ChannelConfigurationDisplayText = channelConfigurationDisplayText;
            // The raw state is wrapped in its own view model, given an empty string as the second
            // argument.
            TranslationState = new GatewayTranslationStateViewModel(translationState, string.Empty);
            TranslatedMessagesCount = translatedMessagesCount;
            EnqueuedMessagesCount = enqueuedMessagesCount;
            TranslationId = translationId;
        }
    }
}
