using System;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Statistics chunks written by StatisticsWriter and read by StatisticsReader
    /// through CustomSerializer's Base64 form, as StatisticsRepositoryProxy and
    /// StatisticsRepositoryHandler pass them.
    /// </summary>
    public class StatisticsSerializationTests
    {
        // No serializer is registered for this type, so its settings and results travel raw.
        private static readonly Guid UnregisteredTypeId = new Guid("0C6E2B53-1D7A-4E0B-9A61-3F1F4A9D2E10");

        private static readonly StatisticsWriter Writer = new StatisticsWriter();
        private static readonly StatisticsReader Reader = new StatisticsReader();

        [Fact]
        public void ChunkResponse_KeepsTheBytesOfAnUnregisteredStatisticsType()
        {
            var response = new StatisticsChunkResponse
            {
                Status = StatisticsChunkResponseStatus.Finished,
                StatisticsChunk = new StatisticsChunk
                {
                    ChunkNumber = 3,
                    IsFinalChunk = true,
                    Period = new DateTimeRange(new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2024, 3, 1, 6, 0, 0, DateTimeKind.Utc)),
                    Statistics = new[]
                    {
                        new StatisticsResult(Guid.NewGuid(), UnregisteredTypeId, new RawStatistics { Data = new byte[] { 9, 8, 7, 6 } })
                    }
                }
            };

            var base64 = CustomSerializer.Instance.SerializeBase64<StatisticsChunkResponse>(Writer, response);
            var read = CustomSerializer.Instance.DeserializeBase64<StatisticsChunkResponse>(Reader, base64);

            Assert.Equal(StatisticsChunkResponseStatus.Finished, read.Status);
            Assert.Null(read.ErrorCode);
            Assert.Equal(3, read.StatisticsChunk.ChunkNumber);
            Assert.True(read.StatisticsChunk.IsFinalChunk);
            var result = Assert.Single(read.StatisticsChunk.Statistics);
            Assert.Equal(response.StatisticsChunk.Statistics[0].StatisticsId, result.StatisticsId);
            Assert.Equal(new byte[] { 9, 8, 7, 6 }, Assert.IsType<RawStatistics>(result.Statistics).Data);
        }

        [Fact]
        public void UnregisteredStatisticsThatAreNotRaw_CannotBeWritten()
        {
            var chunk = new[]
            {
                new StatisticsChunk
                {
                    Statistics = new[] { new StatisticsResult(Guid.NewGuid(), UnregisteredTypeId, new NotRegisteredStatistics()) }
                }
            };

            Assert.Throws<SerializationException>(() => CustomSerializer.Instance.Serialize<StatisticsChunk[]>(Writer, chunk));
        }

        private class NotRegisteredStatistics : IStatistics
        {
        }
    }
}
