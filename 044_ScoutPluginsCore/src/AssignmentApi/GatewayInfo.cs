/*
 * Describes a gateway by id and name, with its list of ports.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class GatewayInfo
	{
		public int GatewayId { get; set; }

		public string Name { get; set; }

		public IReadOnlyList<PortInfo> Ports { get; set; }
	}
}
