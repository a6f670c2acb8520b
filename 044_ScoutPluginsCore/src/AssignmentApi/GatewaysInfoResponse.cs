/*
 * Returns the gateways, each carrying its own port list.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class GatewaysInfoResponse
	{
		public IReadOnlyList<GatewayInfo> Gateways { get; set; }
	}
}
