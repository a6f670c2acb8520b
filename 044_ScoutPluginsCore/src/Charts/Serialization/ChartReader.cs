/*
 * Rebuilds charts from a binary stream, reading fields in exactly the order ChartWriter writes
 * them. The order is: chart header fields, then lines, bars and bar titles; inside each line, the
 * title, type, flags, colours, thickness and points. Nothing in the stream names the fields, so
 * reordering, adding or removing a read here without the same change in the writer shifts every
 * later field. Single charts and arrays are read through explicit interface implementations, so
 * the public surface is only the two interfaces.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Charts.Serialization
{
    public class ChartReader : ICustomReader<ChartInfo>, ICustomReader<ChartInfo[]>
    {
        ChartInfo ICustomReader<ChartInfo>.Read(DeserializationStream stream)
        {
            return ReadChartInfo(stream);
        }

        ChartInfo[] ICustomReader<ChartInfo[]>.Read(DeserializationStream stream)
        {
            return ReadChartInfoArray(stream);
        }

        private ChartInfo[] ReadChartInfoArray(DeserializationStream stream)
        {
            // The outer array uses the nullable form, matching the writer's WriteNullableArray for
            // a collection of charts.
            return stream.ReadNullableArray(ReadChartInfo);
        }

        private ChartInfo ReadChartInfo(DeserializationStream stream)
        {
            // Object initializers evaluate their assignments top to bottom, so the reads below run
            // in the listed stream order.
            return new ChartInfo
            {
                Title = stream.ReadString(),
                DateTimeRange = stream.ReadDateTimeRange(),
                IsLegendVisible = stream.ReadBoolean(),
                XAxisLabel = stream.ReadString(),
                YAxisLabel = stream.ReadString(),
                Type = (ChartType)stream.ReadByte(),
                Lines = stream.ReadArray(ReadChartLine),
                Bars = stream.ReadArray(ReadChartBar),
                BarsTitles = stream.ReadArray((s) => s.ReadString()),
            };
        }

        private ChartLineInfo ReadChartLine(DeserializationStream stream)
        {
            return new ChartLineInfo
            {
                Title = stream.ReadString(),
                LineType = (ChartLineType)stream.ReadByte(),
                IsTrackable = stream.ReadBoolean(),
                Stroke = ReadColorInfo(stream),
                Fill = stream.ReadNullable(ReadColorInfo),
                Thickness = stream.ReadInt32(),
                Points = stream.ReadArray(ReadChartPoint),
            };
        }

        private ChartBarInfo ReadChartBar(DeserializationStream stream)
        {
            return new ChartBarInfo
            {
                Title = stream.ReadString(),
                Fill = stream.ReadNullable(ReadColorInfo),
                Values = stream.ReadArray(deserializationStream => deserializationStream.ReadDouble())
            };
        }

        private ChartColorInfo ReadColorInfo(DeserializationStream stream)
        {
            // C# evaluates arguments left to right, so the four bytes fill alpha, red, green and
            // blue in that order, matching WriteChartPoint for colours.
            return new ChartColorInfo(
                 stream.ReadByte(),
                 stream.ReadByte(),
                 stream.ReadByte(),
                 stream.ReadByte());
        }

        private ChartPoint ReadChartPoint(DeserializationStream stream)
        {
            // Timestamp is read before value, the same order the writer uses for a point.
            var timestamp = stream.ReadDateTime();
            var value = stream.ReadDouble();

            return new ChartPoint(timestamp, value);
        }
    }
}
