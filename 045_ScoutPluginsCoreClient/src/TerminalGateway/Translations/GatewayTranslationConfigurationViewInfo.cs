/*
 * Binding holders for gateway translation setup: a view model naming a channel type by id and
 * title, and a pairing of a view element with its view model.
 */
using System;
using System.Windows;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.TerminalGateway.Translations
{
    public class TranslationChannelTypeViewModel : ViewModelBase
    {
        public TranslationChannelTypeViewModel(Guid channelTypeId, string title)
        {
            ChannelTypeId = channelTypeId;
            Title = title;
        }

        public string Title { get; private set; }
        public Guid ChannelTypeId { get; private set; }
    }

    public class GatewayTranslationConfigurationViewInfo
    {
        public FrameworkElement View { get; set; }
        public Infrastructure.Client.ViewModelBase ViewModel { get; set; }
    }
}
