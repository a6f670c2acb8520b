/*
 * Registers and unregisters a channel descriptor under its channel type Guid, the same key used by
 * both calls.
 */
using System;

namespace Scout.Plugins.Core.Translations.Channel
{   
    public interface IGatewayTranslationChannelDescriptionRegistrar
    {
        void RegisterDescriptor(Guid channelTypeId, IGatewayTranslationChannelDescriptor descriptor);

        void UnregisterDescriptor(Guid channelTypeId);
    }
}
