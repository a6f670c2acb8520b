/*
 * Tests a double against an inclusive range, rejecting NaN and infinities first.
 */
namespace Scout.Plugins.Core.Fuel.IxvoZo
{
    static class IxvozoLimitHelper
    {
		public static bool IsValidTimeSpanValue(double value, double lowerLimit, double upperLimit)
        {
            // NaN fails both comparisons below, so without this check it would pass.
            if (double.IsInfinity(value) || double.IsNaN(value))
            {
                return false;
            }

            if (value < lowerLimit)
            {
                return false;
            }

            if (value > upperLimit)
            {
                return false;
            }

            return true;
        }
    }
}
