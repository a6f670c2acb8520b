/*
 * Health of a translation channel: Unknown 0, then OK, Warning and Error 3.
 */
namespace Scout.Plugins.Core.Translations
{
    public enum GatewayTranslationChannelState : byte
    {
        Unknown = 0,
        OK = 1,
        Warning = 2,
        Error = 3
    }
}
