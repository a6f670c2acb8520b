/*
 * Identifies a geozone by id and name; the aggregator compares only GeozoneId.
 */
namespace Scout.Plugins.Core.SafeDriving.Statistics
{
	public class RmsGeozoneInfo
	{
		public int GeozoneId { get; set; }

		public string Name { get; set; }
	}
}
