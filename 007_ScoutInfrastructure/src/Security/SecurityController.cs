/*
 * Lazily created singleton holding a single security provider. The first non-null provider passed
 * to SetSecurityProvider is kept for good. Later calls are ignored, and GetSecurityProvider
 * returns null until a provider has been set.
 */
using System;

namespace Scout.Infrastructure.Security
{
	public class SecurityController
	{
		private static readonly Lazy<SecurityController> InstanceFactory;

		public static SecurityController Instance
		{
			get { return InstanceFactory.Value; }
		}

		static SecurityController()
		{
			InstanceFactory = new Lazy<SecurityController>(() => new SecurityController(), true);
		}

		private readonly object _locker = new object();
		private ISecurityProvider _securityProvider;

		private SecurityController()
		{
		}

		public void SetSecurityProvider(ISecurityProvider provider)
		{
			// Unlocked early exit, then a locked re-check, so two racing callers cannot both
			// assign.
			if (_securityProvider != null)
			{
				return;
			}

			lock (_locker)
			{
				if (_securityProvider != null)
				{
					return;
				}

				// Passing null leaves the slot empty, so a later call can still set a provider.
				_securityProvider = provider;
			}
		}

		public ISecurityProvider GetSecurityProvider()
		{
			return _securityProvider;
		}
	}
}
