/*
 * Three unit visibility levels, numbered implicitly from zero: Nothing, Selected, All.
 */
namespace Scout.Explorer.Modules.OnlineData
{
    public enum UnitVisibilityType
    {
        Nothing,
        Selected,
        All
    }
}
