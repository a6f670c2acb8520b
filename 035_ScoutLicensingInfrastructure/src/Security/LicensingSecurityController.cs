using System;
using System.Security.Cryptography;

namespace Scout.Licensing.Infrastructure.Security
{
    /// <summary>
    /// Licensing security controller.
    /// </summary>
    public class LicensingSecurityController
    {
        private static readonly Lazy<LicensingSecurityController> _lazy = new Lazy<LicensingSecurityController>(() => new LicensingSecurityController(), true);

        /// <summary>
        /// Instance of LicensingSecurityController.
        /// </summary>
        public static LicensingSecurityController Instance { get { return _lazy.Value; } }

        private LicensingSecurityController() { }

        /// <summary>
        /// Shared by every caller through the singleton; reads and writes are not synchronised.
        /// </summary>
        private ILicensingSecurityProvider _securityProvider;

        /// <summary>
        /// Get security provider.
        /// </summary>
        /// <returns>Instance of ILicensingSecurityProvider.</returns>
        public ILicensingSecurityProvider GetSecurityProvider()
        {
            // Returns null while no provider is registered, so callers must check.
            return _securityProvider;
        }

        /// <summary>
        /// Register ILicensingSecurityProvider.
        /// </summary>
        /// <param name="provider">Security provider.</param>
        public void RegisterSecurityProvider(ILicensingSecurityProvider provider)
        {
            // The first registered provider stays in place; later registrations are ignored until
            // UnregisterSecurityProvider clears it.
            if (_securityProvider != null)
                return;
            _securityProvider = provider;
        }

        /// <summary>
        /// Unregister security provider.
        /// </summary>
        public void UnregisterSecurityProvider()
        {
            _securityProvider = null;
        }
    }
}
