using System.Threading;

using Scout.Platform.Foundation.Components.Diagnostics;
using Scout.Platform.Foundation.Components.Monitoring;

namespace Scout.Platform.Foundation.Components
{
	/// <summary>
	/// Интерфейс компонента управления загрузкой подсистем Scout Platform Foundation (SPF).
	/// </summary>
	public interface ISpfBootstrapper
	{
		/// <summary>
		/// Попытаться запустить все подсистемы Scout Platform Foundation (SPF) в правильной последовательности.
		/// </summary>
		/// <param name="cancellation">Ссылка для отслеживания и отмены запросов на отмену задач.</param>
		/// <returns>Результат выполнения.</returns>
		SpfResult TryStart(CancellationToken cancellation);

		/// <summary>
		/// Остановить все подсистемы Scout Platform Foundation (SPF) в правильной последовательности.
		/// </summary>
		void Stop();

		/// <summary>
		/// Получить информацию для мониторинга.
		/// </summary>
		/// <returns>Информация для мониторинга.</returns>
		SpfComponentMonitoringData GetMonitoringData();
	}
}
