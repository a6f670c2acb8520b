/*
 * Kinds of terminal version: Hardware 1, Firmware 2, Bootloader 4, None 0.
 */
namespace Scout.Plugins.Core.Terminals.AutoUpdate
{
    public enum VersionType : byte
    {
        None       = 0,
        Hardware   = 1,
        Firmware   = 2,
        Bootloader = 4
    }
}
