/*
 * Describes a whole chart: title, axis labels, line series, bar series with their titles, a date
 * range, a legend flag and a chart type. There are two ways to copy one. The copy constructor
 * keeps only the layout and line styles: its lines have no points, and bars, bar titles and type
 * are not copied. Clone copies every field, and its flag decides whether each line's points get a
 * new array.
 */
using System.Linq;
using Scout.Infrastructure;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Charts
{
    [DataContract]
    public class ChartInfo
    {
        public ChartInfo()
        {
            // Bars and BarsTitles are left null here, and Clone and the binary writer both pass
            // those nulls along.
            Lines = new ChartLineInfo[0];
        }

        public ChartInfo(ChartInfo chart)
        {
            XAxisLabel = chart.XAxisLabel;
            YAxisLabel = chart.YAxisLabel;
            Title = chart.Title;
            // Each line is copied through ChartLineInfo's internal constructor, so it keeps its
            // style but starts with no points. The source Lines must not be null, or Select throws
            // ArgumentNullException.
            Lines = chart.Lines.Select(line => new ChartLineInfo(line)).ToArray();
            DateTimeRange = chart.DateTimeRange;
            IsLegendVisible = chart.IsLegendVisible;
        }

        [DataMember(EmitDefaultValue = false)]
        public string Title { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public string XAxisLabel { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public string YAxisLabel { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public ChartLineInfo[] Lines { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public ChartBarInfo[] Bars { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public string[] BarsTitles { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public DateTimeRange DateTimeRange { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsLegendVisible { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public ChartType Type { set; get; }

        public ChartInfo Clone(bool clonePoints)
        {
            // Null arrays stay null in the copy; each line is cloned on its own, so the new chart
            // never shares line objects with the old one.
            var lines = (Lines != null) ? Lines.Select(l => l.Clone(clonePoints)).ToArray() : null;
            var bars = (Bars != null) ? Bars.Select(b => b.Clone()).ToArray() : null;
            // Array.Clone is a shallow copy, but strings are immutable, so the title array is
            // effectively independent.
            var barsTitles = (string[])((BarsTitles != null) ? BarsTitles.Clone() : null);

            return new ChartInfo
            {
                Bars = bars,
                BarsTitles = barsTitles,
                DateTimeRange = DateTimeRange,
                IsLegendVisible = IsLegendVisible,
                Lines = lines,
                Title = Title,
                Type = Type,
                XAxisLabel = XAxisLabel,
                YAxisLabel = YAxisLabel,
            };
        }
    }
}
