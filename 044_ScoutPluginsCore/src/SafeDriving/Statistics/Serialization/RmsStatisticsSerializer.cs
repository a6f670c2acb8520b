/*
 * Hands out one shared reader and one shared writer for RMS statistics. Each of them serves both
 * the statistics interface and the settings interface it implements.
 */
namespace Scout.Plugins.Core.SafeDriving.Statistics.Serialization
{
	#region

	using Scout.Infrastructure.Serialization;
	using Scout.Plugins.Core.Statistics;
	using Scout.Plugins.Core.Statistics.Serialization;

	#endregion

	public class RmsStatisticsSerializer : IStatisticsSerializer
	{
		public ICustomWriter<IStatistics> GetStatisticsWriter()
		{
			return _writer;
		}

		public ICustomReader<IStatistics> GetStatisticsReader()
		{
			return _reader;
		}

		public ICustomWriter<IStatisticsSettings> GetStatisticsSettingsWriter()
		{
			return _writer;
		}

		public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
		{
			return _reader;
		}

		/// <summary>
		/// Created once per serializer and returned on every call, so all callers share these two
		/// instances.
		/// </summary>
		readonly RmsStatisticsReader _reader = new RmsStatisticsReader();
		readonly RmsStatisticsWriter _writer = new RmsStatisticsWriter();
	}
}
