using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    /// <summary>
    /// Statistics calculator
    /// </summary>
    public static class StatisticsCalculator
    {
        /// <summary>
        /// Gets percentage of the specified value related to the total
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="total">Total</param>
        /// <returns>Percentage of the value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Percentage(int value, int total)
        {
            // Ints are converted to double so a part smaller than the total does not round down to
            // zero percent.
            return Percentage(Convert.ToDouble(value), Convert.ToDouble(total));
        }

        /// <summary>
        /// Gets percentage of the specified value related to the total
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="total">Total</param>
        /// <returns>Percentage of the value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Percentage(double value, double total)
        {
            // A zero total gives NaN or infinity rather than an exception. Example: 5 of 20 gives
            // 25.
            return (value / total) * 100;
        }
    }
}
