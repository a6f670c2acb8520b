using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.GeoZones
{
    /// <summary>
    /// Visible geofences are read either as a count (GetVisibleGeozonesCount) or a page at a time
    /// (GetVisibleGeozones with a chunk request), so a caller can size its paging before fetching.
    /// GetGeozones and GetGeofencesPreviews page by GeozonesRequest; previews leave out boundaries.
    /// Group content can be read for one group or for several at once (GetMassGroupGeofences).
    /// Changes to a set of geofences go through SaveGeozonesChanges in a single request. Per the
    /// AssignScopes note, newly assigned scopes take effect only within the scopes already in use
    /// by the service in the current session.
    /// </summary>
    public interface IGeozonesRepository : IRepository
    {
        /// <summary>
        /// Получить перечень всех групп геозон, доступных для управления
        /// </summary>
        /// <returns>Информация о группах геозон</returns>
        GeozoneGroupCollection GetGeozoneGroups();

        /// <summary>
        /// Получить информацию о групповом назначении объектов
        /// </summary>
        ///  <param name="scopeId">Область видимости</param>
        /// <returns>Информация о групповом назначении объектов</returns>
        GeozoneGroupCollection GetScopeGeozoneGroups(Core.ObjectOperations.ObjectIdRequest scopeId);

        /// <summary>
        /// Получение информации о групповом назначении объектов
        /// </summary>
        /// <param name="positionId">Идентификатор должности</param>
        /// <returns>Информация о групповом назначении объектов</returns>
        GeozoneGroupCollection GetPositionGeozoneGroups(Core.ObjectOperations.ObjectIdRequest positionId);

        /// <summary>
        /// Получить количество видимых геозон
        /// </summary>
        /// <returns>Количество геозон</returns>
        GeozonesVisibleCountResponse GetVisibleGeozonesCount();

        /// <summary>
        /// Получить страницу видимых геозон
        /// </summary>
        /// <param name="request">Запрос на получение видимых геозон</param>
        /// <returns>Ответ на запрос</returns>
        GeozoneCollection GetVisibleGeozones(Core.ObjectOperations.ObjectChunkRequest request);

        /// <summary>
        /// Получение набора геозон, принадлежащих группе
        /// </summary>
        /// <param name="request">Запрос на получение набора геозон</param>
        /// <returns>Ответ на запрос</returns>
        GeozoneCollection GetGroupGeozones(GetGroupGeozonesRequest request);

        /// <summary>
        /// Получить набор геозон, принадлежащих заданным группам
        /// </summary>
        /// <param name="request">Запрос</param>
        GeofenceDtoDictionary GetMassGroupGeofences(Core.ObjectOperations.ObjectIdsRequest request);

        /// <summary>
        /// Сохранить изменения для коллекции геозон
        /// </summary>
        /// <param name="request">Запрос на изменение</param>
        /// <returns>Ответ на запрос</returns>
        Changes.GeozonesChangesResponse SaveGeozonesChanges(Changes.GeozonesChangesRequest request);

        /// <summary>
        /// Назначение группе геозон областей видимости
        /// <note type="important">
        /// Вновь назначенные области видимости будут действовать только внутри срока занятых областей видимости в сервисе в текущей сессии
        /// </note>
        /// </summary>
        /// <param name="request">Запрос на выполнение операции</param>
        Core.ObjectOperations.ObjectOperationResponse AssignScopes(Core.Scopes.ObjectScopesAssignment request);

        /// <summary>
        /// Получить список объектов, назначенных группе геозон
        /// </summary>
        /// <param name="groupId">Идентификатор группы геозон</param>
        Core.Scopes.AssignedScopesResponse GetAssignedScopes(Core.ObjectOperations.ObjectIdRequest groupId);

        /// <summary>
        /// Получить набор геозон по старинице
        /// <remarks>Используется начиная с версии 1.4.4.18</remarks>
        /// </summary>
        /// <param name="request">Запрос на получение набора геозон</param>
        /// <returns>Ответ на запрос</returns>
        GeozoneCollection GetGeozones(GeozonesRequest request);

        /// <summary>
        /// Получить информацию о геозонах постранично без границ
        /// </summary>
        /// <param name="request">Запрос на получение набора геозон</param>
        /// <returns>Ответ на запрос</returns>
        GeofencePreviewCollection GetGeofencesPreviews(GeozonesRequest request);
    }
}
