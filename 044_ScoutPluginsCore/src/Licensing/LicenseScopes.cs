/*
 * Pairs a binding GUID and a license id with the scope ids assigned to it. The constructor keeps
 * the given collection reference as it was passed.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Licensing;

namespace Scout.Plugins.Core.Licensing
{
	public class LicenseScopes
	{
		public Guid BindingId { get; private set; }
		public int LicenseId { get; private set; }
		public IReadOnlyCollection<int> ScopeIds { get; private set; }

		public LicenseScopes(Guid bindingId, int licenseId, IReadOnlyCollection<int> scopeIds)
		{
			BindingId = bindingId;
			LicenseId = licenseId;
			ScopeIds = scopeIds;
		}
	}
}
