using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Geofences
{
    /// <summary>
    /// Pages are requested with GetPageGeofences, and the matching total comes from
    /// GetGeofencesCount under its own request. GetAllVisibleGeofences returns every visible
    /// geofence with no paging limit. MoveGeofenceToGroup also removes cached data, per its note.
    /// Group add, update and remove are separate calls from geofence add and save.
    /// </summary>
    public interface IGeofencesRepository : IRepository
    {
        /// <summary>
        /// Получения ответа на запрос страницы геозон 
        /// </summary>
        /// <param name="request">Запроса на получение страницы геозон</param>
        /// <returns>Ответ на запрос страницы геозон</returns>
        GeofenceDtoCollection GetPageGeofences(GetPageGeofencesRequest request);

        /// <summary>
        /// Получает количество геозон, попадающих под условия запроса
        /// </summary>
        /// <param name="request">Запроса на получение количества геозон</param>
        /// <returns>Ответ на запрос количества геозон</returns>
        ObjectCountResponse GetGeofencesCount(GetGeofencesCountRequest request);

        /// <summary>
        /// Получения пользователю групп <see cref="GeofenceGroupDtoCollection"/> геозон
        /// </summary>
        GeofenceGroupDtoCollection GetGeofenceGroups();

        /// <summary>
        /// Получения пользователю всех видимых геозон <see cref="GeofenceDtoCollection"/> без ограничений
        /// под определенное отображение
        /// </summary>
        GeofenceDtoCollection GetAllVisibleGeofences();

        /// <summary>
        /// Сохранение изменений страницы геозон
        /// </summary>
        /// <param name="request">Запрос на сохранение изменений пользовательских геозон <see cref="SaveGeofencePageChangesRequest"/></param>
        /// <returns>Ответ на запроса сохранения изменений пользовательских геозон <see cref="ObjectOperationErrorCode"/></returns>
        ObjectOperationResponse SaveGeofencePageChanges(SaveGeofencePageChangesRequest request);

        /// <summary>
        /// Добавляет геозоны на сервер
        /// </summary>
        /// <param name="addedGeofences">Добавленные геозоны пользователя <see cref="GeofenceDtoCollection"/></param>
        /// <returns>Ответ на запроса добавления пользовательских геозон <see cref="ObjectIdsResponse"/></returns>
        ObjectIdsResponse AddGeofences(GeofenceDtoCollection addedGeofences);

        /// <summary>
        /// Перемещение геозоны в другую группу и удаление кеша
        /// </summary>
        /// <param name="request">Запрос на перемещение геозоны в группу <see cref="MoveGeofenceToGroupRequest"/></param>
        /// <returns>Ответ на запроса перемещении геозоны в группу<see cref="ObjectOperationResponse"/></returns>
        ObjectOperationResponse MoveGeofenceToGroup(MoveGeofenceToGroupRequest request);

        /// <summary>
        /// Добавить группу геозон на сервере
        /// </summary>
        /// <param name="addedGroup">Добавленная группа геозон<see cref="GeofenceGroupDto"/></param>
        /// <returns>Ответ на запроса добавлении группы геозон <see cref="ObjectIdResponse"/></returns>
        ObjectIdResponse AddGeofenceGroup(GeofenceGroupDto addedGroup);


        /// <summary>
        /// Удаление группы геозон на сервере
        /// </summary>
        /// <param name="removedGroupId">Удаленная группа геозон<see cref="ObjectIdRequest"/></param>
        /// <returns>Ответ на запроса удалении группы геозон <see cref="ObjectOperationErrorCode"/></returns>
        ObjectOperationResponse RemoveGeofenceGroup(ObjectIdRequest removedGroupId);

        /// <summary>
        /// Обновление группы геозон
        /// </summary>
        /// <param name="request">Запрос на обновление группы геозон<see cref="UpdateGeofenceGroupRequest"/></param>
        /// <returns>Ответ на запроса обновлении группы геозон <see cref="ObjectOperationResponse"/></returns>
        ObjectOperationResponse UpdateGeofenceGroup(UpdateGeofenceGroupRequest request);
    }
}
