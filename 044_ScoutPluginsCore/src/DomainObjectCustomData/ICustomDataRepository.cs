using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
    /// <summary>
    /// Репозиторий для работы с пользовательскими полями доменных объектов
    /// </summary>
    public interface ICustomDataRepository : IRepository
    {
        /// <summary>
        /// Получение пользовательских полей доменного объекта
        /// </summary>
        /// <param name="request">Запрос на получение пользовательских полей доменного объекта</param>
        /// <returns>Ответ на запрос</returns>
        CustomDataDto GetCustomData(CustomDataRequest request);

        /// <summary>
        /// Получение пользовательских полей набора доменных объектов
        /// одного и того же типа
        /// </summary>
        /// <param name="request">Запрос на получение пользовательских полей набора доменных объектов</param>
        /// <returns>Ответ на запрос</returns>
        CustomDataCollectionDto GetCustomDataCollection(CustomDataCollectionRequest request);

        /// <summary>
        /// Создание пользовательских полей доменного объекта
        /// </summary>
        /// <param name="customDataDto">Информация для сохранения в базу данных</param>
        ObjectIdResponse CreateCustomData(CustomDataDto customDataDto);

        /// <summary>
        /// Обновление для одного и того же типа пользовательских полей доменных объектов
        /// </summary>
        /// <param name="customDataCollection">Информация для сохранения в базу данных</param>
        ObjectOperationResponse MassUpdateCustomData(CustomDataCollectionDto customDataCollection);

        /// <summary>
        /// Обновление для разного типа пользовательских полей доменных объектов
        /// </summary>
        ObjectOperationResponse MassUpdateDifferentCustomData(DifferentCustomDataCollectionDto customDataCollection);

        /// <summary>
        /// Обновление пользовательских полей одного доменного объекта
        /// </summary>
        /// <param name="customDataToUpdate">Информация для сохранения в базу данных</param>
        ObjectOperationResponse UpdateCustomData(CustomDataDto customDataToUpdate);

        /// <summary>
        /// Удаление пользовательских полей доменного объекта
        /// </summary>
        /// <param name="request">Идентификатор сущности, для которой нужно удалить пользовательских поля</param>
        ObjectOperationResponse DeleteCustomData(CustomDataRequest request);
    }
}
