/*
 * Keeps one process-wide registry of profile providers keyed by profile id and hands out fresh
 * default profiles from them. The single instance is created lazily on first use and registers the
 * dispatcher and diagnostics providers in its constructor. Every public member then takes the same
 * lock around the dictionary, so registration, lookup and listing can run from several threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GridProfilesProvidersController
    {
        /// <summary>
        /// Passing true makes Lazy thread-safe, so concurrent first reads of Instance still create
        /// just one controller.
        /// </summary>
        private static readonly Lazy<GridProfilesProvidersController> InstanceFactory =
            new Lazy<GridProfilesProvidersController>(() => new GridProfilesProvidersController(), true);

        public static GridProfilesProvidersController Instance
        {
            get
            {
                return InstanceFactory.Value;
            }
        }

        private readonly object  _locker;
        private readonly Dictionary<Guid, IProfileProvider> _providers;
        private GridProfilesProvidersController()
        {
            _locker = new object();
            _providers = new Dictionary<Guid, IProfileProvider>();

            FillProviders();
        }
        #region Private methods

        private void FillProviders()
        {
            RegisterProvider(new DispatcherProfileProvider());
            RegisterProvider(new DiagnosticsProfileProvider());
        }
        #endregion


        /// <summary>
        /// Returns null for an unregistered id; otherwise the provider's CreateProfile runs while
        /// the lock is held.
        /// </summary>
        public GridProfile GetDefaultProfile(Guid typeGuid)
        {
            lock (_locker)
            {
                IProfileProvider provider;
                return _providers.TryGetValue(typeGuid, out provider) && provider != null ?
                    provider.CreateProfile() : null;
            }
        }

        /// <summary>
        /// Refuses null and duplicate ids by returning false, so the first provider registered for
        /// an id keeps it.
        /// </summary>
        public bool RegisterProvider(IProfileProvider provider)
        {
            lock (_locker)
            {
                if (provider == null)
                    return false;

                if (_providers.ContainsKey(provider.ProfileId))
                    return false;

                _providers.Add(provider.ProfileId, provider);
                return true;
            }
        }

        public bool UnregisterProvider(Guid profileId)
        {
            lock (_locker)
            {
                if (!_providers.ContainsKey(profileId))
                    return false;

                _providers.Remove(profileId);
                return true;
            }
        }

        public bool ContainsProvider(Guid profileId)
        {
            lock (_locker)
            {
                return _providers.ContainsKey(profileId);
            }
        }

        /// <summary>
        /// Returns a snapshot of the ids; its order follows the dictionary and isn't guaranteed.
        /// </summary>
        public Guid[] GetRegisteredProviders()
        {
            lock (_locker)
            {
                return _providers.Keys.ToArray();
            }
        }
    }
}
