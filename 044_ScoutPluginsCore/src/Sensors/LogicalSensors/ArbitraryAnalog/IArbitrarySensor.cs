/*
 * A formula sensor provides its definition, its formula items, an expression tree built from the
 * formula, and its CLR result type.
 */
using Scout.Plugins.Core.Sensors.Base;

using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
	public interface IArbitrarySensor
	{
		SensorDefinition GetSensorDefinition();

		FormulaSensorItem[] GetFormulaItems();

		ExpressionTree CreateFormulaExpressionTree();

		ClrType GetClrType();
	}
}
