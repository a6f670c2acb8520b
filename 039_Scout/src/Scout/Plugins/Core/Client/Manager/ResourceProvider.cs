using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager
{
    /// <summary>
    /// service that exposes resource content
    /// </summary>
    public class ResourceProvider
    {
        /// <summary>
        /// One shared instance serves every provider, e.g. for binding from XAML.
        /// </summary>
        private static readonly Resources _resources = new Resources();
        public Resources Resources { get { return _resources; } }
    }
}
