using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Репозиторий пользователя для построения отчетов по расписанию
    /// </summary>
    public interface IReportSchedulerClientRepository : IRepository
    {
        /// <summary>
        /// Удаление задач на генерацию отчетов
        /// </summary>
        ObjectOperationResponse DeleteReportTasks(ObjectIdsRequest reportTaskIds);

        /// <summary>
        /// Получить список задач на генерацию отчетов
        /// </summary>
        /// <returns>Список задач на генерацию отчетов, заведенных пользователем</returns>
        ScheduledReportTaskDtoCollectionV2 GetScheduledReportTasks();

        /// <summary>
        /// Создание задачи на генерацию отчета
        /// </summary>
        /// <param name="request">Данные на создание задачи</param>
        /// <returns>Идентификатор созданной задачи</returns>
        ObjectIdResponse CreateScheduledReportTask(ScheduledReportCreateTaskRequestV2 request);

        /// <summary>
        /// Создание задачи на генерацию отчета
        /// </summary>
        /// <param name="request">Данные на создание задачи</param>
        /// <returns>Идентификатор созданной задачи</returns>
        ObjectIdResponse CreateVirtualScheduledReportTask(ScheduledReportCreateTaskRequestV2 request);

        /// <summary>
        /// Обновление существующей задачи на генерацию отчета
        /// </summary>
        ObjectOperationResponse UpdateScheduledReportTask(ScheduledReportUpdateTaskRequestV2 request);
    }
}
