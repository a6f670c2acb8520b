/*
 * Says whether an option is left alone (NotChange, the default 0), enabled or disabled.
 */
namespace Scout.Plugins.Core.Terminals
{
    public enum OptionMode : byte
    {
        NotChange = 0,
        Enable = 1,
        Disable = 2
    }
}
