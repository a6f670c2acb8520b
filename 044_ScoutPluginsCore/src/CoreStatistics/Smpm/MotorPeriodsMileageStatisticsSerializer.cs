using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Smpm
{
	/// <summary>
	/// Serializer for motor periods mileage statistics
	/// </summary>
	public class MotorPeriodsMileageStatisticsSerializer : IStatisticsSerializer
    {
        /// <summary>
        /// A single reader and writer instance is shared by every call; they hold no state.
        /// </summary>
        private readonly MotorPeriodsMileageStatisticsReader _reader = new MotorPeriodsMileageStatisticsReader();
        private readonly MotorPeriodsMileageStatisticsWriter _writer = new MotorPeriodsMileageStatisticsWriter();

        /// <summary>
        /// Gets the motor periods mileage statistics writer
        /// </summary>
        /// <returns>
        /// object capable of writing statistics
        /// </returns>
        public ICustomWriter<IStatistics> GetStatisticsWriter()
        {
            return _writer;
        }

        /// <summary>
        /// Gets the motor periods mileage statistics reader.
        /// </summary>
        /// <returns>
        /// Statistics reader object
        /// </returns>
        public ICustomReader<IStatistics> GetStatisticsReader()
        {
            return _reader;
        }

        /// <summary>
        /// Gets the statistics settings writer; these statistics have no settings.
        /// </summary>
        /// <returns>Always null</returns>
        public ICustomWriter<IStatisticsSettings> GetStatisticsSettingsWriter()
        {
            return null;
        }

        /// <summary>
        /// Gets the statistics settings reader; these statistics have no settings.
        /// </summary>
        /// <returns>Always null</returns>
        public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
        {
            return null;
        }
    }
}
