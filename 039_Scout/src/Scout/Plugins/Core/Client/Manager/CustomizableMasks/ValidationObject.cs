/*
 * Lists two kinds of validation object, numbered from one rather than zero.
 */
namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    public enum ValidationObject
    {
        Units = 1,
        Drivers = 2
    }
}
