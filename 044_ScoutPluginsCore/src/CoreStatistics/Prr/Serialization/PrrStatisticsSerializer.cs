using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Prr.Serialization
{
	/// <summary>
	/// Сериализатор статистики.
	/// </summary>
	public sealed class PrrStatisticsSerializer : IStatisticsSerializer
	{
		#region Приватные поля
		private readonly PrrStatisticsWriter _writer;
		private readonly PrrStatisticsReader _reader;
		#endregion

		#region Конструкторы

		/// <summary>
		/// A single writer and a single reader serve both statistics and settings, because each
		/// class implements both interfaces.
		/// </summary>
		public PrrStatisticsSerializer()
		{
			_writer = new PrrStatisticsWriter();
			_reader = new PrrStatisticsReader();
		}

		#endregion

		#region Реализация IStatisticsSerializer

		/// <summary>
		/// Возвращает сериализатор статистики.
		/// </summary>
		public ICustomWriter<IStatistics> GetStatisticsWriter()
		{
			return _writer;
		}

		/// <summary>
		/// Возвращает десериализатор статистики.
		/// </summary>
		public ICustomReader<IStatistics> GetStatisticsReader()
		{
			return _reader;
		}

		/// <summary>
		/// Возвращает сериализатор настроек статистики.
		/// </summary>
		public ICustomWriter<IStatisticsSettings> GetStatisticsSettingsWriter()
		{
			return _writer;
		}

		/// <summary>
		/// Возвращает десериализатор настроек статистики.
		/// </summary>
		public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
		{
			return _reader;
		}
		#endregion
	}
}
