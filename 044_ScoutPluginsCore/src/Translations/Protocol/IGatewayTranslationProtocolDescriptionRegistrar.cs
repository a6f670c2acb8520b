/*
 * Registers and unregisters a protocol descriptor under its protocol type Guid, the same key for
 * both.
 */
using System;

namespace Scout.Plugins.Core.Translations.Protocol
{
    public interface IGatewayTranslationProtocolDescriptionRegistrar
    {
        void RegisterDescriptor(Guid protocolTypeId, IGatewayTranslationProtocolDescriptor descriptor);

        void UnregisterDescriptor(Guid protocolTypeId);
    }
}
