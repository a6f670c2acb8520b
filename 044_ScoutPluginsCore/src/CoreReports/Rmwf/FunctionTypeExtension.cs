/*
 * Reduces an array of sensor points to one number chosen by a FunctionType. It returns null when
 * the array is null or empty, and 0 for any function it does not handle.
 */
using System;
using System.Linq;

using Scout.Plugins.Core.CoreStatistics.Ss;

namespace Scout.Plugins.Core.CoreReports.Rmwf
{
    public static class FunctionTypeExtension
    {
        public static double? Execute(this FunctionType functionType, SensorValuePoint[] values)
        {
            var count = values?.Length;
            if (count == null || count == 0)
                return null;

            if (functionType == FunctionType.Avg)
                return values.Select(x => (double) x.Value).Average();
            // Diff needs at least two points. With one point it falls past every other check and
            // returns 0; for example, a single point of 12 gives 0, not null.
            if (functionType == FunctionType.Diff && count > 1)
                return (double) values[count.Value - 1].Value - (double) values[0].Value;
            if (functionType == FunctionType.End)
                return (double) values[count.Value - 1].Value;
            if (functionType == FunctionType.Max)
                return values.Select(x => (double) x.Value).Max();
            if (functionType == FunctionType.Min)
                return values.Select(x => (double) x.Value).Min();
            if (functionType == FunctionType.Start)
                return (double) values[0].Value;
            if (functionType == FunctionType.Median)
            {
                // Sorts the points by value; for an even count it averages the two middle values.
                // [1, 3, 5, 7] gives middle 2 and (5 + 3) / 2 = 4, while [1, 3, 5] gives 3.
                var datas = values.OrderBy(t => t.Value).ToList();
                var count2 = datas.Count();

                int middle = count2/2;

                return count2%2 != 0 ? (double) datas[middle].Value 
                                    : ((double)datas[middle].Value + (double)datas[middle-1].Value)/2;
            }
            return 0;
        }
    }
}
