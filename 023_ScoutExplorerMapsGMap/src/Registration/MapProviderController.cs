using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Maps.GMap.Registration
{
    /// <summary>
    /// Controller responsible for storing map provider information.
    /// </summary>
    public sealed class MapProviderController
    {
        /// <summary>
        /// Lazy&lt;T&gt; defaults to ExecutionAndPublication mode, so concurrent first reads of
        /// Instance still build exactly one controller.
        /// </summary>
        private static readonly Lazy<MapProviderController> InstanceFactory = new Lazy<MapProviderController>(() => new MapProviderController());
        /// <summary>
        /// One entry per identifier; all access goes through the concurrent dictionary, so callers
        /// on any thread need no extra locking.
        /// </summary>
        private ConcurrentDictionary<Guid, MapRegistrationInfo> _providers;

        /// <summary>
        /// Constructor for a new instance of the <see cref="MapProviderController"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MapProviderController()
        {
            _providers = new ConcurrentDictionary<Guid, MapRegistrationInfo>();
        }

        /// <summary>
        /// Gets the Singleton instance of the <see cref="MapProviderController"/> class.
        /// </summary>
        public static MapProviderController Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return InstanceFactory.Value; }
        }

        /// <summary>
        /// Registers a new map provider.
        /// </summary>
        /// <param name="info">The <see cref="MapRegistrationInfo"/> instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(MapRegistrationInfo info)
        {
            // The indexer adds or overwrites, so registering an existing identifier replaces the
            // earlier entry and the last call wins.
            _providers[info.MapProviderId] = info;
        }

        /// <summary>
        /// Unregisters an existing map provider.
        /// </summary>
        /// <param name="mapProviderId">The map provider identifier.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unregister(Guid mapProviderId)
        {
            MapRegistrationInfo result;
            // Removing an identifier that is not registered is a silent no-op; the removed value
            // is discarded.
            _providers.TryRemove(mapProviderId, out result);
        }

        /// <summary>
        /// Gets the map provider information.
        /// </summary>
        /// <param name="mapProviderId">The map provider identifier.</param>
        /// <returns>The <see cref="MapRegistrationInfo"/> instance. Null if not found.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapRegistrationInfo? GetInfo(Guid mapProviderId)
        {
            MapRegistrationInfo info;
            // Because the info is a struct, a nullable return is what separates "not found" from a
            // stored value.
            if (_providers.TryGetValue(mapProviderId, out info))
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// Gets all map provider informations.
        /// </summary>
        /// <returns>The <see cref="IReadOnlyList{MapRegistrationInfo}"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<MapRegistrationInfo> GetAll()
        {
            // ToArray copies the values, so the caller gets a snapshot that later Register or
            // Unregister calls do not change; the order is not defined.
            return _providers.Values.ToArray();
        }
    }
}
