/*
 * Lazily created singleton that holds at most one ISafeDrivingProvider at a time.
 */
using System;

namespace Scout.Plugins.Core.Client.SafeDriving
{

    public class SafeDrivingController
    {
        #region SINGLETON

        private static readonly Lazy<SafeDrivingController> InstanceFactory =
            new Lazy<SafeDrivingController>(() => new SafeDrivingController(), true);

        public static SafeDrivingController Instance
        {
            get { return InstanceFactory == null ? null : InstanceFactory.Value; }
        }

        #endregion

        private ISafeDrivingProvider _safeDrivingProvider;

        private SafeDrivingController()
        {
        }

        /// <summary>
        /// The first registration wins: while a provider is set, later calls are ignored. A null
        /// argument while none is set leaves the slot null.
        /// </summary>
        public void RegisterProvider(ISafeDrivingProvider provider)
        {
            if (_safeDrivingProvider == null)
                _safeDrivingProvider = provider;
        }

        /// <summary>
        /// Clears the slot only when given the same instance that is registered, so an unregister
        /// call with a different provider leaves the current one in place.
        /// </summary>
        public void UnregisterProvider(ISafeDrivingProvider provider)
        {
            if (_safeDrivingProvider == provider)
                _safeDrivingProvider = null;
        }

        /// <summary>
        /// Returns null until a provider is registered, and again after it is unregistered.
        /// </summary>
        public ISafeDrivingProvider GetProvider()
        {
            return _safeDrivingProvider;
        }
    }
}
