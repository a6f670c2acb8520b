/*
 * Gives modules one shared entry point to the shell UI. Launcher items are kept in a small
 * container keyed by type. Docking calls are forwarded to a single registered main docking host,
 * and custom docking goes to hosts looked up by Guid. Until a host is registered, each docking
 * method returns false and does nothing. LauncherChanged fires after every launcher register or
 * unregister call, and the main host's ShowAllEvent is re-raised as Show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Explorer.Launcher;

namespace Scout.Infrastructure.Client.Explorer
{
    public class ViewController
    {
        private readonly Container _container;
        private static readonly Lazy<ViewController> InstanceFactory;
        private IDockingHost _dockingHost;

        public static ViewController Instance => InstanceFactory?.Value;

        static ViewController()
        {
            InstanceFactory = new Lazy<ViewController>(() => new ViewController(), true);
        }

        private readonly Dictionary<Guid, ICustomDockingHost> _customDockingHosts = new Dictionary<Guid, ICustomDockingHost>();

        private ViewController()
        {
            _container = new Container();
        }
        /// <summary>
        /// Keys each item by the type argument T, not by the item's runtime type.
        /// Register&lt;ILauncherItem&gt; and ResolveAll&lt;ILauncherItem&gt; therefore use the same
        /// key even when the items are different concrete classes.
        /// </summary>
        private sealed class Container
        {
            private readonly Dictionary<Type, List<object>> _dictionary;
            public Container()
            {
                _dictionary = new Dictionary<Type, List<object>>();
            }
            public void Register<T>(T item)
            {
                var type = typeof(T);

                if (_dictionary.ContainsKey(type))
                {
                    // Items are appended without a duplicate check, so the same item can be stored
                    // several times.
                    _dictionary[type]?.Add(item);
                }
                else
                {
                    _dictionary.Add(type, new List<object> { item });
                }
            }

            public void UnRegister<T>(T item)
            {
                var type = typeof(T);
                if (!_dictionary.ContainsKey(type)) return;

                var collection = _dictionary[type];
                if (collection != null && collection.Contains(item))
                {
                    // List.Remove takes out only the first matching entry.
                    collection.Remove(item);
                }
            }

            public T[] ResolveAll<T>()
            {
                var type = typeof(T);
                // A type that was never registered gives an empty array rather than null.
                if (!_dictionary.ContainsKey(type)) return new T[] { };

                var collection = _dictionary[type];

                // OfType filters and casts the stored objects back to T and copies them into a new
                // array.
                return collection?.OfType<T>().ToArray();
            }
        }
        public event EventHandler LauncherChanged;

        public void RegisterLauncherItem(ILauncherItem launcherItem)
        {
            _container?.Register(launcherItem);
            // The event is raised after every call, whether or not the container changed.
            LauncherChanged?.Invoke(this, EventArgs.Empty);
        }
        public void UnRegisterLauncherItem(ILauncherItem launcherItem)
        {
            _container?.UnRegister(launcherItem);
            LauncherChanged?.Invoke(this, EventArgs.Empty);
        }
        public ILauncherItem[] GetAllLauncherItems() => _container?.ResolveAll<ILauncherItem>();

        /// <summary>
        /// Returns false without a host. Otherwise it returns whatever the host reports.
        /// </summary>
        public bool Dock(IDockable dockable, FrameworkElement content, DockingPlace place, Action loadedCallback = null) => _dockingHost != null && _dockingHost.Dock(dockable, content, place, loadedCallback);

        /// <summary>
        /// Without a place the content is docked in the document area.
        /// </summary>
        public bool Dock(IDockable dockable, FrameworkElement content) => Dock(dockable, content, DockingPlace.Document);

        public bool Undock(IDockable dockable) => _dockingHost != null && _dockingHost.Undock(dockable);

        public bool Activate(IDockable dockable) => _dockingHost != null && _dockingHost.Activate(dockable);

        public bool HideAll(IDockable[] exeptedDockables) => _dockingHost != null && _dockingHost.HideAll(exeptedDockables);
        public bool ShowAll() => _dockingHost != null && _dockingHost.ShowAll();

        public event EventHandler Show;

        public void RegisterDockingHost(IDockingHost dockingHost)
        {
            // A null host is ignored and any earlier host stays in place. A non-null host replaces
            // the earlier reference.
            if (dockingHost == null) return;
            _dockingHost = dockingHost;
            // Show is raised with this controller as sender, so subscribers do not need a
            // reference to the host.
            dockingHost.ShowAllEvent += (sender, args) => Show?.Invoke(this, EventArgs.Empty);
        }

        public void RegisterCustomDockingHost(Guid id, ICustomDockingHost customDockingHost)
        {
            if (customDockingHost == null) return;
            // The first host registered under an id is kept. Later registrations with the same id
            // are ignored until UnRegisterCustomDockingHost removes it.
            if (!_customDockingHosts.ContainsKey(id))
            {
                _customDockingHosts.Add(id, customDockingHost);
            }
        }
        public void UnRegisterCustomDockingHost(Guid id)
        {
            if (_customDockingHosts.ContainsKey(id))
            {
                _customDockingHosts.Remove(id);
            }
        }

        /// <summary>
        /// Returns false when no host is registered for the id. Otherwise the place string goes to
        /// that host unchanged, and the host's result is returned.
        /// </summary>
        public bool DockToCustomHost(Guid customDockingHostId, string place, IDockable dockable, FrameworkElement content, Action loadedCallback = null) => _customDockingHosts.ContainsKey(customDockingHostId) && _customDockingHosts[customDockingHostId] != null && _customDockingHosts[customDockingHostId].Dock(dockable, content, place, loadedCallback);

        public bool UndockFromCustomHost(Guid customDockingHostId, IDockable dockable) => _customDockingHosts.ContainsKey(customDockingHostId) && _customDockingHosts[customDockingHostId] != null && _customDockingHosts[customDockingHostId].Undock(dockable);
    }
}
