/*
 * Fuel event kinds; Undefined, being zero, is the enum default.
 */
namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents
{
	public enum FuelMapEventType
	{
		Undefined,
		Filling,
		Draining
	}
}
