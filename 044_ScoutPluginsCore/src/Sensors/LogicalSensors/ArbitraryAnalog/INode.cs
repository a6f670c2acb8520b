/*
 * A tree node computes a double, or null when it has no value.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
	public interface INode
	{
		double? Calculate();
	}
}
