/*
 * Health of a retranslation, from Ok through Warning to Error.
 */
namespace Scout.Plugins.Core.Retranslations
{
    public enum RetranslationState : byte
    {
        Unknown = 0,
        Ok,
        Warning,
        Error
    }
}
