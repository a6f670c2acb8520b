/*
 * Process-wide registry that maps a profile id to the provider that builds that grid's default
 * profile. The single instance is created lazily in a thread-safe way. Every method takes the same
 * lock around the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Logging;

namespace Scout.Plugins.Core.Client.Settings.GridProfilesSettings
{
    public class GridProfilesProvidersController
    {
        private static readonly Lazy<GridProfilesProvidersController> InstanceFactory = new Lazy<GridProfilesProvidersController>(() => new GridProfilesProvidersController(), true);
        /// <summary>
        /// Keyed by each provider's ProfileId, which is also the key GetDefaultProfile looks up.
        /// </summary>
        private readonly Dictionary<Guid, IGridProfileProvider> _providers;


        GridProfilesProvidersController()
        {
            _providers = new Dictionary<Guid, IGridProfileProvider>();
        }

        public static GridProfilesProvidersController Instance
        {
            get
            {
                return InstanceFactory.Value;
            }
        }

        private readonly object _locker = new object();

        public GridProfile GetDefaultProfile(Guid typeGuid)
        {
            lock (_locker)
            {
                IGridProfileProvider provider;

                // An unknown id gives null rather than throwing.
                if (!_providers.TryGetValue(typeGuid, out provider) || provider == null)
                {
                    return null;
                }

                // CreateProfile runs while the lock is held, so other registry calls wait until it
                // returns.
                return provider.CreateProfile();
            }
        }

        public bool RegisterProvider(IGridProfileProvider provider)
        {
            lock (_locker)
            {
                if (provider == null)
                    return false;
                // The first provider for an id stays. A second one with the same ProfileId is
                // refused with false, and so is null.
                if (_providers.ContainsKey(provider.ProfileId))
                    return false;
                
                _providers.Add(provider.ProfileId,provider);
                return true;
            }
        }

        public bool UnregisterProvider(Guid profileId)
        {
            lock (_locker)
            {
                return _providers.Remove(profileId);
            }
        }

        public bool ContainsProvider(Guid profileId)
        {
            lock (_locker)
            {
                return _providers.ContainsKey(profileId);
            }
        }

        public Guid[] GetRegisteredProviders()
        {
            lock (_locker)
            {
                // Returns a copy of the keys, so callers can enumerate it while others register.
                return _providers.Keys.ToArray();
            }
        }
    
    }
}
