/*
 * Serializes four chart statistics messages: a start request, its response, a get request and its
 * response. Each public Write wraps its message with WriteNullableClassWithVersion using version
 * byte 0, and a private method then writes the fields. The get response nests ChartStatistics,
 * which writes three collections: navigation points, track periods and per-sensor point series.
 * Enumerations are written as fixed-width integers, so any reader of this format must consume the
 * same fields in the same order and widths.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics.Navigation;
using Scout.Plugins.Core.Sensors;
using System;

namespace Scout.Plugins.Core.ChartStatistics.Serialization
{
	public sealed class ChartStatisticsWriter : ICustomWriter<StartChartStatisticsRequest>, ICustomWriter<StartChartStatisticsResponse>, ICustomWriter<GetChartStatisticsRequest>, ICustomWriter<GetChartStatisticsResponse>
	{
		/// <summary>
		/// All four message types share this version value, so changing it changes the header of
		/// every message this writer emits.
		/// </summary>
		private const byte Version = 0;

		public void Write(SerializationStream stream, StartChartStatisticsRequest data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteStartChartStatisticsRequest);
		}

		public void Write(SerializationStream stream, StartChartStatisticsResponse data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteStartChartStatisticsResponse);
		}

		public void Write(SerializationStream stream, GetChartStatisticsRequest data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteGetChartStatisticsRequest);
		}

		public void Write(SerializationStream stream, GetChartStatisticsResponse data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteGetChartStatisticsResponse);
		}

		/// <summary>
		/// The start response and the get request both carry only ChartStatisticsId, so their
		/// bodies have the same layout.
		/// </summary>
		private static void WriteStartChartStatisticsResponse(SerializationStream stream, StartChartStatisticsResponse data)
		{
			stream.Write(data.ChartStatisticsId);
		}

		private static void WriteGetChartStatisticsRequest(SerializationStream stream, GetChartStatisticsRequest data)
		{
			stream.Write(data.ChartStatisticsId);
		}

		private static void WriteStartChartStatisticsRequest(SerializationStream stream, StartChartStatisticsRequest data)
		{
			stream.Write(data.UnitId);
			stream.Write(data.Period);
			stream.WriteArray<SensorDefinition>(data.SensorDefinitions, WriteSensorDefinition);
		}

		private static void WriteGetChartStatisticsResponse(SerializationStream stream, GetChartStatisticsResponse data)
		{
			// Statistics may be null. Status is written as a byte, ErrorCode as a nullable byte
			// and ErrorText as a string.
			stream.WriteNullableClass(data.Statistics, WriteChartStatistics);
			stream.Write((byte) data.Status);
			stream.WriteNullable((byte?) data.ErrorCode, stream.Write);
			stream.Write(data.ErrorText);
		}

		private static void WriteChartStatistics(SerializationStream stream, ChartStatistics data)
		{
			stream.WriteCollection(data.NavigationPoints, WriteNavigationPoint);
			stream.WriteCollection(data.TrackPeriods, WriteChartTrackPeriod);
			stream.WriteCollection(data.SensorStatistics, WriteChartSensorPoints);
		}
		
		private static void WriteSensorDefinition(SerializationStream stream, SensorDefinition data)
		{
			// SensorType is cast to ushort and Format to byte, and SensorNumber is nullable. This
			// method writes no null marker of its own and serves both the request's sensor array
			// and each ChartSensorPoints entry.
			stream.Write((ushort) data.SensorType);
			stream.WriteNullable(data.SensorNumber, stream.Write);
			stream.Write((byte) data.Format);
		}

		private static void WriteNavigationPoint(SerializationStream stream, NavigationPoint data)
		{
			stream.Write(data.Timestamp);
			stream.Write(data.Navigation);
			// IsNavigationValid goes through WriteNullableBoolean, so it may be null as well as
			// true or false.
			stream.WriteNullableBoolean(data.IsNavigationValid);
		}

		private static void WriteChartTrackPeriod(SerializationStream stream, ChartTrackPeriod data)
		{
			stream.Write(data.Period);
			stream.Write((byte) data.PeriodType);
		}
		
		private static void WriteChartSensorPoints(SerializationStream stream, ChartSensorPoints data)
		{
			WriteSensorDefinition(stream, data.SensorDefinition);
			stream.WriteCollection(data.Points, WriteChartStatisticsPoint);
		}

		private static void WriteChartStatisticsPoint(SerializationStream stream, ChartPoint data)
		{
			stream.Write(data.Timestamp);
			stream.Write(data.Value);
		}
	}
}
