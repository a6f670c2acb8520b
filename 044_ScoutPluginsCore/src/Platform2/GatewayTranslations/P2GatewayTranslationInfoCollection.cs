/*
 * Sealed wrapper around a read-only collection of P2GatewayTranslationInfo entries, so the whole
 * set can be written and read as one nullable object by the translation writer and reader.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    public sealed class P2GatewayTranslationInfoCollection
    {
        public readonly IReadOnlyCollection<P2GatewayTranslationInfo> Translations;

        public P2GatewayTranslationInfoCollection(IReadOnlyCollection<P2GatewayTranslationInfo> translations)
        {
            Translations = translations;
        }
    }
}
