/*
 * Identifies a speed profile by id and name; the aggregator groups and compares by Id.
 */
namespace Scout.Plugins.Core.SafeDriving.Statistics
{
	public class RmsSpeedProfileInfo
	{
		public int Id { get; set; }

		public string Name { get; set; }
	}
}
