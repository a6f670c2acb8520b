/*
 * One line series of a chart: its drawing type, title, stroke and optional fill colours,
 * thickness, whether it is trackable, and its timestamped points. A new line defaults to thickness
 * 1, trackable, type Line and no points. The internal copy constructor copies style only and
 * starts with no points. Clone copies style and either shares or duplicates the points array,
 * depending on its flag.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Charts
{
    public class ChartLineInfo
    {
        public ChartLineInfo()
        {
            Points = new ChartPoint[0];
            Thickness = 1;
            IsTrackable = true;
            LineType = ChartLineType.Line;
        }

        internal ChartLineInfo(ChartLineInfo other)
        {
            // Points are left empty on purpose, so a chart copy can be refilled with new data
            // under the same styling.
            Points = new ChartPoint[0];
            LineType = other.LineType;
            Title = other.Title;
            Stroke = other.Stroke;
            Fill = other.Fill;
            Thickness = other.Thickness;
            IsTrackable = other.IsTrackable;
        }

        [DataMember(EmitDefaultValue = false)]
        public ChartLineType LineType { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Title { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ChartPoint[] Points { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public int Thickness { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ChartColorInfo Stroke { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public ChartColorInfo? Fill { set; get; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsTrackable { get; set; }

        public ChartLineInfo Clone(bool clonePoints)
        {
            // Without clonePoints, the clone shares this same array, so writing to an element
            // through either line changes both.
            var points = Points;

            if (clonePoints)
            {
                // ChartPoint is a struct, so copying elements one by one gives a fully independent
                // array of the same length.
                points = (Points != null) ? new ChartPoint[Points.Length] : null;

                if ((Points != null) && (points != null))
                {
                    for (int i = 0; i < Points.Length; i++)
                    {
                        points[i] = Points[i];
                    }
                }
            }

            return new ChartLineInfo
            {
                Fill = Fill,
                IsTrackable = IsTrackable,
                LineType = LineType,
                Points = points,
                Stroke = Stroke,
                Thickness = Thickness,
                Title = Title,
            };
        }
    }
}
