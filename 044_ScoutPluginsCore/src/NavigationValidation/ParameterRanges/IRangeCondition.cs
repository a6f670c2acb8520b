/*
 * A range condition tests one double value and answers true or false.
 */
namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
	public interface IRangeCondition
	{
		bool IsConditionTrue(double value);
	}
}
