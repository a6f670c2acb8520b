#region Using Directives

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sa
{
    /// <summary>
    /// Serializer for accident statistics. It has no settings, so both settings accessors return
    /// null.
    /// </summary>
    public class AccidentsStatisticsSerializer : IStatisticsSerializer
	{
		#region Public Methods and Operators

		/// <summary>
		/// Получить сериализатор статистики.
		/// Этот сериализатор будет обрабатывать все экземпляры подтипов <see cref="IStatistics"/>,
		/// которые были возвращены этим плагином.
		/// </summary>
		/// <returns>Сериализатор статистики.</returns>
		public ICustomWriter<IStatistics> GetStatisticsWriter()
		{
			return _writer;
		}

		/// <summary>
		/// Получить десериализатор статистики.
		/// Этот сериализатор будет обрабатывать все экземпляры подтипов <see cref="IStatistics"/>,
		/// которые были возвращены этим плагином.
		/// </summary>
		/// <returns>Десериализатор статистики.</returns>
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

		private readonly AccidentsStatisticsReader _reader = new AccidentsStatisticsReader();

		private readonly AccidentsStatisticsWriter _writer = new AccidentsStatisticsWriter();

		#endregion
	}
}
