/*
 * Identifies one port on a gateway by id and name.
 */
namespace Scout.Plugins.Core.AssignmentApi
{
	public class PortInfo
	{
		public int PortId { get; set; }
		public string Name { get; set; }
	}
}
