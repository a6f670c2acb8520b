/*
 * Kinds of setting value, explicitly numbered from 1, so a zero value matches no named member.
 */
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors
{
    public enum SettingValueType : byte
    {
        Boolean = 1,
        Integer = 2,
        Double = 3,
        Timespan = 4,
        SteppedTimespan = 5
    }
}
