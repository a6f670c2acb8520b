/*
 * Serializes charts to a binary stream as a fixed sequence of fields with no names or tags, the
 * mirror image of ChartReader. A chart writes its header fields, then lines, bars and bar titles.
 * Each line writes its title, type byte, trackable flag, stroke, optional fill, thickness and
 * points. Colours are four bytes in alpha, red, green, blue order, and points are a timestamp
 * followed by a value. Changing any order here needs the same change in the reader.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Charts.Serialization
{
    public class ChartWriter : ICustomWriter<ChartInfo>, ICustomWriter<ICollection<ChartInfo>>
    {
        public void Write(SerializationStream stream, ChartInfo chart)
        {
            WriteChartInfo(stream, chart);
        }

        public void Write(SerializationStream stream, ICollection<ChartInfo> data)
        {
            // A collection of charts uses the nullable-array form, which the reader matches with
            // ReadNullableArray.
            stream.WriteNullableArray(data, WriteChartInfo);
        }

        private void WriteChartInfo(SerializationStream stream, ChartInfo chartInfo)
        {
            stream.Write(chartInfo.Title);
            stream.Write(chartInfo.DateTimeRange);
            stream.Write(chartInfo.IsLegendVisible);
            stream.Write(chartInfo.XAxisLabel);
            stream.Write(chartInfo.YAxisLabel);
            // The enum is narrowed to one byte, so only values 0 to 255 are stored intact.
            stream.Write((byte)chartInfo.Type);
            stream.WriteArray(chartInfo.Lines, WriteChartLine);
            stream.WriteArray(chartInfo.Bars, WriteChartBar);
            stream.WriteArray(chartInfo.BarsTitles, (serializationStream, s) => serializationStream.Write(s));
        }

        private void WriteChartLine(SerializationStream stream, ChartLineInfo lineInfo)
        {
            stream.Write(lineInfo.Title);
            stream.Write((byte)lineInfo.LineType);
            stream.Write(lineInfo.IsTrackable);
            // This WriteChartPoint overload takes a ChartColorInfo and writes the colour; the
            // compiler picks it by argument type.
            WriteChartPoint(stream, lineInfo.Stroke);
            // The method group resolves to the colour overload because Fill is a nullable
            // ChartColorInfo.
            stream.WriteNullable(lineInfo.Fill, WriteChartPoint);
            stream.Write(lineInfo.Thickness);
            stream.WriteArray(lineInfo.Points, WriteChartPoint);
        }

        private void WriteChartBar(SerializationStream stream, ChartBarInfo barInfo)
        {
            stream.Write(barInfo.Title);
            stream.WriteNullable(barInfo.Fill, WriteChartPoint);
            stream.WriteArray(barInfo.Values, (serializationStream, d) => serializationStream.Write(d));
        }

        /// <summary>
        /// Despite its name, this overload writes a colour as four bytes, alpha first.
        /// </summary>
        private void WriteChartPoint(SerializationStream stream, ChartColorInfo color)
        {
            stream.Write(color.Alpha);
            stream.Write(color.Red);
            stream.Write(color.Green);
            stream.Write(color.Blue);
        }

        /// <summary>
        /// Writes a point as timestamp then value; reached through the points array of a line.
        /// </summary>
        private void WriteChartPoint(SerializationStream stream, ChartPoint chartPoint)
        {
            stream.Write(chartPoint.Timestamp);
            stream.Write(chartPoint.Value);
        }
    }
}
