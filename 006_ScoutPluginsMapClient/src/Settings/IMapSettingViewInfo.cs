/*
 * A view of a map setting that exposes only its name.
 */
namespace Scout.Plugins.Map.Client.Settings
{
    public interface IMapSettingViewInfo
    {
        string Name { get; }
    }
}
