using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    /// <summary>
    /// Statistics calculator
    /// </summary>
    public static class Calculator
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
            // Both ints are widened to double so the division is not integer division; 1 of 3
            // gives about 33.33, not 0.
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
            // No guard on zero: a zero total yields NaN for a zero value, or infinity otherwise.
            // Example: 3 of 12 gives 25.
            return (value / total) * 100;
        }
    }
}
