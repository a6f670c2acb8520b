/*
 * Holds the result of a fuel flow calculation, a summary sensor plus per-sensor entries, and can
 * produce a copy with new arrays in which the copying of each sensor is delegated to
 * FuelFlowStatisticsSensor.Clone.
 */
using Scout.Plugins.Core.CoreStatistics.Ss.Analog;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sff
{
    /// <summary>
    ///     Encapsulates results of statictics calculation
    /// </summary>

    public class FuelFlowStatistics : IStatistics
    {
        /// <summary>
        ///     Sensors sp Fuel Flow met
        /// </summary>
        public FuelFlowStatisticsSensor[] Sensors { get; set; }

        /// <summary>
        ///     Summary statistics
        /// </summary>
        public FuelFlowStatisticsSensor Summary { get; set; }

        /// <summary>
        /// The flag is passed unchanged to the clone of every sensor and of the summary.
        /// </summary>
        public FuelFlowStatistics Clone(bool cloneFuelPoints)
        {
            var result = new FuelFlowStatistics();

            if (Sensors != null)
            {
                result.Sensors = new FuelFlowStatisticsSensor[Sensors.Length];
                for (int i = 0; i < Sensors.Length; i++)
                {
                    // Null entries stay null at the same index, so the copy keeps the original
                    // array length and positions.
                    if (Sensors[i] != null)
                        result.Sensors[i] = Sensors[i].Clone(cloneFuelPoints);
                }
            }

            if (Summary != null)
                result.Summary = Summary.Clone(cloneFuelPoints);

            return result;
        }
    }
}
