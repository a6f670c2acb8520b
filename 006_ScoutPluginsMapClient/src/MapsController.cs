/*
 * Acts as one shared hub between code that drives the map and the views that display it. View
 * requests (show, center, rotate, change area) are only forwarded as events. Maps, layers and
 * toolbar items are kept in a private registry keyed by type, which callers can query. The
 * controller never runs the supplied callbacks itself; they travel inside the event args for
 * subscribers to invoke, so with no subscriber both the request and its callback are dropped.
 * Toolbar item and layer registrations update the registry before raising their event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.MapToolbar;

namespace Scout.Plugins.Map.Client
{
    public class MapsController
    {
        #region Singleton

        /// <summary>
        /// Lazy defers construction until Instance is first read and, in its default mode, creates
        /// exactly one controller even when first accessed concurrently.
        /// </summary>
        private static readonly Lazy<MapsController> InstanceFactory = new Lazy<MapsController>(() => new MapsController());

        public static MapsController Instance => InstanceFactory?.Value;

        #endregion

        #region Public
        public event EventHandler<MapLocationEventArgs> MapCenterChangeRequestEvent;
        private void RaiseMapCenterChangeRequestEvent(MapLocationEventArgs e)
        {
            MapCenterChangeRequestEvent?.Invoke(this, e);
        }

        public event EventHandler<MapLocationEventArgs> MapCenterIfOutOfBoundsChangeRequestEvent;
        private void RaiseMapCenterIfOutOfBoundsChangeRequestEvent(MapLocationEventArgs e)
        {
            MapCenterIfOutOfBoundsChangeRequestEvent?.Invoke(this, e);
        }

        public event EventHandler<MapRotationEventArgs> MapRotationChangeRequestEvent;
        private void RaiseMapRotationChangeRequestEvent(MapRotationEventArgs e)
        {
            MapRotationChangeRequestEvent?.Invoke(this, e);
        }

        public event EventHandler<CallbackEventArgs> MapShowRequestEvent;
        private void RaiseMapShowRequestEvent(Action callback)
        {
            MapShowRequestEvent?.Invoke(this, new CallbackEventArgs(callback));
        }

        public event EventHandler<MapViewAreaEventArgs> MapViewAreaChangeRequestEvent;
        private void RaiseViewAreaChangeRequestEvent(Area area, Action callback)
        {
            MapViewAreaChangeRequestEvent?.Invoke(this, new MapViewAreaEventArgs(area, callback));
        }

        public event EventHandler<MapToolbarItemEventArgs> ToolbarItemAdded;
        public event EventHandler<MapToolbarItemEventArgs> ToolbarItemRemoved;
        private void RaiseToolbarItemAddedEvent(IMapToolbarItem toolbarItem)
        {
            ToolbarItemAdded?.Invoke(this, new MapToolbarItemEventArgs(toolbarItem));
        }

        private void RaiseToolbarItemRemovedEvent(IMapToolbarItem toolbarItem)
        {
            ToolbarItemRemoved?.Invoke(this, new MapToolbarItemEventArgs(toolbarItem));
        }

        /// <summary>
        /// The callback is only passed along; whether and when it runs is up to the
        /// MapShowRequestEvent subscriber.
        /// </summary>
        public void ShowMap(Action callback = null)
        {
            RaiseMapShowRequestEvent(callback);
        }

        public void ChangeViewArea(Area area, Action callback = null)
        {
            RaiseViewAreaChangeRequestEvent(area, callback);
        }

        public void SetMapCenter(Location location, Action callback = null)
        {
            RaiseMapCenterChangeRequestEvent(new MapLocationEventArgs(location, callback));
        }

        /// <summary>
        /// Differs from SetMapCenter only in which event is raised, since both use the same args
        /// type; any bounds test belongs to subscribers of this event.
        /// </summary>
        public void SetMapCenterIfOutOfBounds(Location location, Action callback = null)
        {
            RaiseMapCenterIfOutOfBoundsChangeRequestEvent(new MapLocationEventArgs(location, callback));
        }

        public void SetMapRotation(double rotationDegrees, Action callback = null)
        {
            RaiseMapRotationChangeRequestEvent(new MapRotationEventArgs(rotationDegrees, callback));
        }

        public void RegisterToolbarItem(IMapToolbarItem toolbarItem)
        {
            // Registering before raising the event means a ToolbarItemAdded handler that calls
            // GetAllToolbarItems already sees the new item.
            this._container?.Register(toolbarItem);
            RaiseToolbarItemAddedEvent(toolbarItem);
        }

        public void UnRegisterToolbarItem(IMapToolbarItem toolbarItem)
        {
            this._container?.UnRegister(toolbarItem);
            // The removed event is raised even when the item was never registered, because
            // UnRegister reports no result to check.
            RaiseToolbarItemRemovedEvent(toolbarItem);
        }

        public void RegisterMap(IMap map)
        {
            // Maps are stored under IMap, the declared parameter type, so GetAllMaps finds them
            // whatever their concrete class.
            this._container?.Register(map);
        }

        public void UnRegisterMap(IMap map)
        {
            this._container?.UnRegister(map);
        }

        public event EventHandler<LayerEventArgs> LayerRegistered;
        public event EventHandler<LayerEventArgs> LayerUnregistered;

        public void RegisterLayer(ILayer layer)
        {
            this._container?.Register(layer);
            LayerRegistered?.Invoke(this, new LayerEventArgs(layer));
        }

        public void UnregisterLayer(ILayer layer)
        {
            this._container?.UnRegister(layer);
            LayerUnregistered?.Invoke(this, new LayerEventArgs(layer));
        }

        public IMap[] GetAllMaps()
        {
            // Returns an empty array rather than null when no map has been registered, because the
            // container is assigned once at construction.
            return this._container?.ResolveAll<IMap>();
        }

        public ILayer[] GetAllLayers()
        {
            return this._container?.ResolveAll<ILayer>();
        }

        public IMapToolbarItem[] GetAllToolbarItems()
        {
            return this._container?.ResolveAll<IMapToolbarItem>();
        }
        #endregion

        private readonly Container _container = new Container();
        /// <summary>
        /// The private constructor forces all access through Instance, so every caller shares one
        /// registry and one set of event subscribers.
        /// </summary>
        private MapsController() { }

        #region Simple IoC / ServiceLocator

        private sealed class Container
        {
            /// <summary>
            /// Keyed by the compile-time generic type, not the runtime type, so an object
            /// registered as ILayer is not found by ResolveAll of its concrete class.
            /// </summary>
            private readonly Dictionary<Type, List<object>> _dictionary;

            public Container()
            {
                this._dictionary = new Dictionary<Type, List<object>>();
            }

            /// <summary>
            /// Duplicates are kept: registering the same layer twice stores two entries, and
            /// ResolveAll then returns it twice.
            /// </summary>
            public void Register<T>(T item)
            {
                var key = typeof(T);
                if (this._dictionary.ContainsKey(key))
                {
                    this._dictionary[key]?.Add(item);
                }
                else
                {
                    this._dictionary.Add(key, new List<object>() { item });
                }
            }

            /// <summary>
            /// Unknown types are ignored silently, and List.Remove drops only the first matching
            /// entry, so after two registrations and one unregistration one copy remains.
            /// </summary>
            public void UnRegister<T>(T item)
            {
                var key = typeof(T);
                if (!this._dictionary.ContainsKey(key))
                {
                    return;
                }

                this._dictionary[key]?.Remove(item);
            }

            public T[] ResolveAll<T>()
            {
                var key = typeof(T);
                // OfType skips null entries, and ToArray copies the result, so callers can change
                // the returned array without affecting the registry.
                return !this._dictionary.ContainsKey(key) ? new T[0] : this._dictionary[key]?.OfType<T>().ToArray();
            }
        }
        #endregion
    }
}
