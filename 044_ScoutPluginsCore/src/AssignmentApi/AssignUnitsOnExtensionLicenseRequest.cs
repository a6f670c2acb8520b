/*
 * Carries unit ids and the Guid binding they are assigned to.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class AssignUnitsOnExtensionLicenseRequest
	{
		public IReadOnlyList<int> UnitIds { get; set; }
		public Guid BindingId { get; set; }
	}
}
