/*
 * Byte-sized chart kinds, line graph or bar chart; the default zero is Unknown.
 */
namespace Scout.Plugins.Core.Charts
{
    public enum ChartType : byte
    {
        Unknown = 0,
        LineGraph = 1,
        BarChart = 2
    }
}
