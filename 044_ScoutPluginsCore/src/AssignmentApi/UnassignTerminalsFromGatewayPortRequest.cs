/*
 * Names the terminals by id to remove from the given gateway port.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class UnassignTerminalsFromGatewayPortRequest
	{
		public IReadOnlyList<int> TerminalIds { get; set; }

		public int GatewayId { get; set; }

		public int GatewayPortId { get; set; }
	}
}
