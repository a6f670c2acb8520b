/*
 * One bar series of a chart: a title, its values and an optional fill colour. Values start as an
 * empty array, and Clone produces a copy whose values array is separate from the original's.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Charts
{
    public class ChartBarInfo
    {
        public ChartBarInfo()
        {
            Values = new double[0];
        }

        [DataMember(EmitDefaultValue = false)]
        public string Title { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double[] Values { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public ChartColorInfo? Fill { get; set; }

        public ChartBarInfo Clone()
        {
            // Copying the double array gives the clone its own values, so editing one bar's values
            // does not change the other; a null array stays null.
            var values = (double[])(Values != null ? Values.Clone() : null);

            return new ChartBarInfo
            {
                Fill = Fill,
                Title = Title,
                Values = values
            };
        }
    }
}
