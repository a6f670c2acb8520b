/*
 * Declares plug, unplug, start and stop operations for a plugin.
 */
namespace Scout.Infrastructure.Plugins
{
    public interface IPlugin
    {
        void Plug();
        void UnPlug();
        void Start();
        void Stop();
    }
}
