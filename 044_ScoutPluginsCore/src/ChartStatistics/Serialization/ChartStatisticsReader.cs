/*
 * Reads the four chart-statistics messages from a DeserializationStream. Each interface Read
 * passes a private static body to ReadNullableClassWithVersion, which supplies a version byte that
 * none of the bodies use. Fields are read in a fixed order, and that order is the wire format. A
 * GetChartStatisticsResponse goes down through a nullable ChartStatistics into three collections,
 * and the sensor collection nests a sensor definition and its points. Enum fields are raw numbers
 * cast to the enum type, so values outside the declared members pass through unchanged.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.ChartStatistics.Serialization
{
    /// <summary>
    /// Способ чтения сущностей <seealso cref="StartChartStatisticsRequest"/>, <seealso cref="StartChartStatisticsResponse"/>,
    /// <seealso cref="GetChartStatisticsRequest"/>, <seealso cref="GetChartStatisticsResponse"/>
    /// </summary>
    public sealed class ChartStatisticsReader : ICustomReader<StartChartStatisticsRequest>, 
        ICustomReader<StartChartStatisticsResponse>, ICustomReader<GetChartStatisticsRequest>,
        ICustomReader<GetChartStatisticsResponse>
    {
        /// <summary>
        /// The four Read methods differ only in their return type, which C# cannot overload, so
        /// each one is implemented explicitly and is reachable only through its
        /// ICustomReader&lt;T&gt; interface.
        /// </summary>
        StartChartStatisticsRequest ICustomReader<StartChartStatisticsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadStartChartStatisticsRequest);
        }

        StartChartStatisticsResponse ICustomReader<StartChartStatisticsResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadStartChartStatisticsResponse);
        }

        GetChartStatisticsRequest ICustomReader<GetChartStatisticsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGetChartStatisticsRequest);
        }

        GetChartStatisticsResponse ICustomReader<GetChartStatisticsResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGetChartStatisticsResponse);
        }

        /// <summary>
        /// Reads an Int32 unit id, then a date-time range, then an array of sensor definitions. If
        /// the array comes back null, the constructor substitutes an empty array.
        /// </summary>
        private static StartChartStatisticsRequest ReadStartChartStatisticsRequest(DeserializationStream stream, byte version)
        {
            var unitId = stream.ReadInt32();
            var range = stream.ReadDateTimeRange();
            var sensorDefinitions = stream.ReadArray(ReadSensorDefinition);

            return new StartChartStatisticsRequest(unitId, range, sensorDefinitions);
        }

        /// <summary>
        /// The body is a single Int64 id, the same layout that ReadGetChartStatisticsRequest reads.
        /// </summary>
        private static StartChartStatisticsResponse ReadStartChartStatisticsResponse(DeserializationStream stream, byte version)
        {
            return new StartChartStatisticsResponse(stream.ReadInt64());
        }

        private static GetChartStatisticsRequest ReadGetChartStatisticsRequest(DeserializationStream stream, byte version)
        {
            return new GetChartStatisticsRequest(stream.ReadInt64());
        }

        /// <summary>
        /// Reads four fields in order: an optional ChartStatistics, a status byte, an optional
        /// error-code byte and the error text. An absent error code stays null through the lifted
        /// cast to ChartStatisticsErrorCode?.
        /// </summary>
        private static GetChartStatisticsResponse ReadGetChartStatisticsResponse(DeserializationStream stream, byte version)
        {
            var statistics = stream.ReadNullableClass(ReadChartStatistics);
            var status = (ChartStatisticsStatus) stream.ReadByte();
            var errorCode = stream.ReadNullable(stream.ReadByte);
            var errorText = stream.ReadString();

            return new GetChartStatisticsResponse(statistics,
                status, (ChartStatisticsErrorCode?) errorCode, errorText);
        }

        /// <summary>
        /// Reads navigation points, then track periods, then sensor points. Any collection that
        /// comes back null becomes an empty list in the ChartStatistics constructor.
        /// </summary>
        private static ChartStatistics ReadChartStatistics(DeserializationStream stream)
        {
            var navigationPoints = stream.ReadCollection(ReadNavigationPoint);
            var trackPeriods = stream.ReadCollection(ReadChartTrackPeriod);
            var sensorPointStatistics = stream.ReadCollection(ReadChartSensorPoints);

            return new ChartStatistics(navigationPoints, trackPeriods, sensorPointStatistics);
        }

        /// <summary>
        /// Reads a UInt16 sensor type, an optional UInt16 sub and a byte format. Both the start
        /// request and every ChartSensorPoints use this reader, so changing it changes both
        /// formats.
        /// </summary>
        private static SensorDefinition ReadSensorDefinition(DeserializationStream stream)
        {
            var sensorType = (SensorType) stream.ReadUInt16();
            var sub = stream.ReadNullable(stream.ReadUInt16);
            var format = (SensorValueFormat) stream.ReadByte();
            return new SensorDefinition(sensorType, sub, format);
        }

        private static Core.CoreStatistics.Navigation.NavigationPoint ReadNavigationPoint(DeserializationStream stream)
        {
            var timestamp = stream.ReadDateTime();
            var navigation = stream.ReadNavigation();
            var isParkingQuality = stream.ReadNullableBoolean();
            
            return new Core.CoreStatistics.Navigation.NavigationPoint(timestamp, navigation, isParkingQuality);
        }

        private static ChartTrackPeriod ReadChartTrackPeriod(DeserializationStream stream)
        {
            var period = stream.ReadDateTimeRange();
            var periodType = (Core.CoreStatistics.Stp.TrackPeriodType) stream.ReadByte();
            
            return new ChartTrackPeriod(period, periodType);
        }

        /// <summary>
        /// The sensor definition is read inline, with no nullability or version marker, and its
        /// points follow it directly.
        /// </summary>
        private static ChartSensorPoints ReadChartSensorPoints(DeserializationStream stream)
        {
            var sensorDefinition = ReadSensorDefinition(stream);
            var points = stream.ReadCollection(ReadChartStatisticsPoint);

            return new ChartSensorPoints(sensorDefinition, points);
        }

        /// <summary>
        /// Each point is a DateTime followed by a double.
        /// </summary>
        private static ChartPoint ReadChartStatisticsPoint(DeserializationStream stream)
        {
            var timestamp = stream.ReadDateTime();
            var value = stream.ReadDouble();

            return new ChartPoint(timestamp, value);
        }
    }
}
