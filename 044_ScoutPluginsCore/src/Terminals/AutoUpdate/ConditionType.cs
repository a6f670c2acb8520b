/*
 * Names comparison kinds as byte codes, with None as the zero default.
 */
namespace Scout.Plugins.Core.Terminals.AutoUpdate
{
    public enum ConditionType : byte
    {
        None = 0,
        LessThan = 1,
        GreaterThan = 2,
        NotEqual = 3,
        Equal = 4
    }
}
