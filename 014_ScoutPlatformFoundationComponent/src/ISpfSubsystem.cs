using Scout.Platform.Foundation.Components.Diagnostics;
using Scout.Platform.Foundation.Components.Monitoring;

namespace Scout.Platform.Foundation.Components
{
	/// <summary>
	/// Интерфейс подсистемы Scout Platform Foundation (SPF).
	/// </summary>
	public interface ISpfSubsystem
	{
		/// <summary>
		/// Дескриптор подсистемы. 
		/// </summary>
		SpfComponentDescription Description { get; }

		/// <summary>
		/// Состояние подсистемы.
		/// </summary>
		SpfComponentStatus Status { get; }

		/// <summary>
		/// Получить информацию для мониторинга.
		/// </summary>
		/// <returns>Информация для мониторинга.</returns>
		SpfSubsystemMonitoringData GetMonitoringData();

		/// <summary>
		/// Выполнить техническое обслуживание.
		/// </summary>
		void Maintenance();

		/// <summary>
		/// Проверить возможность находиться в текущем состоянии.
		/// </summary>
		/// <returns>Результат выполнения.</returns>
		SpfResult Validate();

		/// <summary>
		/// Попытаться запустить вычислительные процессы подсистемы.
		/// </summary>
		/// <returns>Результат выполнения.</returns>
		SpfResult TryStart();

		/// <summary>
		/// Попытаться приостановить работу вычислительных процессов подсистемы.
		/// </summary>
		/// <returns>Результат выполнения.</returns>
		SpfResult TryPause();

		/// <summary>
		/// Попытаться возобновить работу вычислительных потоков подсистемы.
		/// </summary>
		/// <returns>Результат выполнения.</returns>
		SpfResult TryResume();

		/// <summary>
		/// Остановить вычислительные процессы подсистемы.
		/// </summary>
		void Stop();
	}
}
