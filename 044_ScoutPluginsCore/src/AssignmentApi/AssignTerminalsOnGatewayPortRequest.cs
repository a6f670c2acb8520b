/*
 * Carries the terminal ids plus the gateway and port they are assigned to.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class AssignTerminalsOnGatewayPortRequest
	{
		public IReadOnlyList<int> TerminalIds { get; set; }

		public int GatewayId { get; set; }

		public int GatewayPortId { get; set; }
	}
}
