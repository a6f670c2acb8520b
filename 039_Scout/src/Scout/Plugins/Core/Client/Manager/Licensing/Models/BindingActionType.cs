/*
 * Byte-backed licence binding request kind, where NeedBind is zero and NeedUnbind is one.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public enum BindingActionType : byte
    {
        NeedBind = 0,
        NeedUnbind = 1
    }
}
