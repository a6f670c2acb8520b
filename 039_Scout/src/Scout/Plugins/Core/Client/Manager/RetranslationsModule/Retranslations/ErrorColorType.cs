/*
 * Byte-backed error colour with three colours and Unknown as the zero default.
 */
namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslations
{
    public enum ErrorColorType : byte
    {
        Unknown = 0,
        Red = 1,
        Yellow = 2,
        Black = 3
    }
}
