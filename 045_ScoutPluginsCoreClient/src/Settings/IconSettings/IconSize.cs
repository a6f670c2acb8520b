/*
 * Icon sizes start at 1, so default(IconSize), value 0, matches no member.
 */
namespace Scout.Plugins.Core.Client.Settings.IconSettings
{
    public enum IconSize : int
    {
        s32x32 = 1,
        s64x64 = 2,
        s128x128 = 3,
    }
}
