/*
 * Supplies the message-count reader and writer to statistics serialization, creating one of each
 * per serializer and returning the same instance on every call. No settings serialization is
 * provided: both settings accessors return null.
 */
#region Using Directives

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sdmc
{
    public class DeviceMessagesCountSerializer : IStatisticsSerializer
	{
		#region Public Methods and Operators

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
			return null;
		}

		public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
		{
			return null;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Readonly instances shared across calls; neither class keeps any fields of its own.
		/// </summary>
		private readonly DeviceMessagesCountWriter _writer = new DeviceMessagesCountWriter();

		private readonly DeviceMessagesCountReader _reader = new DeviceMessagesCountReader();

		#endregion

	}
}
