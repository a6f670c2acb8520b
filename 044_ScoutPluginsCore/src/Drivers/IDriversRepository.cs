using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// Репозиторий водителей
    /// </summary>
    public interface IDriversRepository : IRepository
    {
        /// <summary>
        /// Получить группы доступных в текущем scope водителей
        /// </summary>
        DriversGroupDtoCollection GetAvailableDriverGroups();

        /// <summary>
        /// Получить коллекцию водителей текущего scope <see cref="DriversCollection"/>
        /// </summary>
        DriversCollection GetAvailableDrivers();

        /// <summary>
        /// Получить сведения о водителе по токену
        /// </summary>
        GetSingleDriverResponse GetSingleDriverByToken(GetSingleDriverRequest request);

        /// <summary>
        /// Получить основные сведения о требуемых водителях
        /// </summary>
        DriverPreviewDtoCollection GetDriverPreviews(ObjectIdsRequest driverIds);

        /// <summary>
        /// Получить список устройств, доступных для привязки к водителю
        /// </summary>
        /// <param name="driverId">Идентификатор водителя</param>
        /// <returns>Информация о юнитах</returns>
        DriverAvailableUnitsCollection GetDriverAvailableUnits(ObjectIdRequest driverId);

        /// <summary>
        /// Получить коллекцию водителей, назначенных пользователю
        /// </summary>
        /// <param name="scopeId">Идентификатор пользователя</param>
        DriversCollection GetScopeDrivers(ObjectIdRequest scopeId);

        /// <summary>
        /// Получить коллекцию водителей, назначенных должности
        /// </summary>
        /// <param name="positionId">Идентификатор должности</param>
        DriversCollection GetPositionDrivers(ObjectIdRequest positionId);

        /// <summary>
        /// Регистрация водителя
        /// <remarks>
        /// Если привязанной к водителю транспортное средство привязано к другому водителю,
        /// то его привязка к транспсортному средству перебивается на нового.
        /// Также, если с регистрируемогу водителя сняты все назначения,
        /// то он по умолчанию назначается юзеру-создателю.
        /// </remarks>
        /// </summary>
        /// <param name="driver">Водитель</param>
        ObjectIdResponse CreateDriver(DriverDto driver);

        /// <summary>
        /// Обновление информации о водителе
        /// <remarks>
        /// Если привязанной к водителю транспортное средство привязано к другому водителю,
        /// то его привязка к транспсортному средству перебивается на нового.
        /// Также, если с водителя сняты все назначения,
        /// то он по умолчанию назначается юзеру-создателю.
        /// </remarks>
        /// </summary>
        /// <param name="driver">Водитель</param>
        ObjectOperationResponse UpdateDriver(DriverDto driver);

        /// <summary>
        /// Удаление водителя
        /// </summary>
        /// <param name="driverId">Идентификатор водителя</param>
        ObjectOperationResponse DeleteDriver(ObjectIdRequest driverId);

        /// <summary>
        /// Получить список водителей по их идентификаторам
        /// </summary>
        /// <param name="driversIds">Список идентификаторов водителей</param>
        DriverDtoCollection GetDrivers(ObjectIdsRequest driversIds);

        /// <summary>
        /// Получить водителя
        /// </summary>
        /// <param name="driverId">Идентификатор водителя</param>
        DriverDto GetDriver(ObjectIdRequest driverId);

        /// <summary>
        /// Получить водителей группы
        /// </summary>
        /// <param name="groupId">Идентификатор группы водителей</param>
        DriverDtoCollection GetGroupDrivers(ObjectIdRequest groupId);

        /// <summary>
        /// Получить данные о водителях, принадлежащих заданным группам
        /// </summary>
        /// <param name="groupId">Идентификаторы групп водителей</param>
        EmployeeDtoDictionary GetMassGroupEmployees(ObjectIdsRequest groupId);

        /// <summary>
        /// Создать группу водителей и опционально назначить ее текущему пользователю
        /// </summary>
        /// <param name="group">Группа водителей</param>
        ObjectIdResponse CreateGroupAndAssign(DriversGroupDto group);

        /// <summary>
        /// Создать группу        
        /// <para>Группа будет создана в текущей области видимости пользователя
        /// Начиная с версии 1.4.7.20, новая группа автоматически привязывается к текущей области видимости</para>
        /// </summary>
        /// <param name="group">Группа водителей</param>
        ObjectIdResponse CreateGroup(DriversGroupDto group);

        /// <summary>
        /// Обновить группу
        /// </summary>
        /// <param name="group">Группа водителей</param>
        ObjectOperationResponse UpdateGroup(DriversGroupDto group);

        /// <summary>
        /// Удалить группу
        /// </summary>
        /// <param name="groupId">Идентификатор группы водителей</param>
        ObjectOperationResponse DeleteGroup(ObjectIdRequest groupId);

        /// <summary>
        /// Назначение группе водителей областей видимости
        /// </summary>
        /// <param name="request">Запрос на выполнение операции</param>
        ObjectOperationResponse AssignScopes(ObjectScopesAssignment request);

        /// <summary>
        /// Получить список объектов, назначенных группе водителей
        /// </summary>
        /// <param name="groupId">Идентификатор группы водителей</param>
        AssignedScopesResponse GetAssignedScopes(ObjectIdRequest groupId);

        /// <summary>
        /// Получить токен водителя
        /// </summary>
        /// <param name="driverTokenId">Идентификатор токена</param>
        DriverTokenDto GetDriverToken(ObjectIdRequest driverTokenId);

        /// <summary>
        /// Получить список токенов водителей
        /// </summary>
        DriverTokenDtoCollection GetDriverTokens(ObjectIdsRequest driverTokenIds);

        /// <summary>
        /// Добавить токен водителя
        /// </summary>
        /// <param name="driverToken">Токен водителя</param>
        ObjectIdResponse CreateDriverToken(DriverTokenDto driverToken);

        /// <summary>
        /// Добавить токены водителей
        /// </summary>
        /// <param name="driverTokens">Токены водителей</param>
        ObjectIdsResponse CreateDriverTokens(DriverTokenDtoCollection driverTokens);

        /// <summary>
        /// Удалить токен водителя
        /// </summary>
        /// <param name="driverTokenId">Идентификатор токена</param>
        ObjectOperationResponse DeleteDriverToken(ObjectIdRequest driverTokenId);

        /// <summary>
        /// Удалить токены водителей
        /// </summary>
        /// <param name="driverTokenId">Идентификаторы токенов</param>
        ObjectOperationResponse DeleteDriverTokens(ObjectIdsRequest driverTokenId);

        /// <summary>
        /// Волевая привязка водителей к устройствам. Отличие от назначения: с устройства автоматически
        /// снимается назначение на другого водителя, а для новых пар создается назначения.
        /// </summary>
        /// <param name="driversBindingUnitsIds">Идентификаторы водителей и устройств, между которыми необходимо выполнить привязку.</param>
        ObjectOperationResponse SetDriverBindingUnits(DriverBindingUnitsCollection driversBindingUnitsIds);

        /// <summary>
        /// Установление/снятие для водителя check in
        /// </summary>
        /// <param name="checkInRequest">Данные по check in</param>
        /// <returns>Ответ на запрос</returns>
        DriverCheckInCreationResponse SaveDriverCheckIn(DriverCheckinUnitRequest checkInRequest);

        /// <summary>
        /// Сброс на сервере, запомненного устройства, для которого был установлен check in или была перепривязка объекта наблдения водителя
        /// </summary>
        /// <param name="driverId">Идентификатор водителя</param>
        ObjectOperationResponse ResetDriverCheckIn(ObjectIdRequest driverId);

        /// <summary>
        /// Сброс на сервере check in, установленного для устройства
        /// </summary>
        /// <param name="unitId">Идентификатор устройства</param>
        ObjectOperationResponse ResetUnitCheckIn(ObjectIdRequest unitId);

        /// <summary>
        /// Получить коллекцию устройств актуальных для каждого водителя <see cref="DriversCurrentDevicesCollectionDto"/>
        /// </summary>
        DriversCurrentDevicesCollectionDto GetDriversCurrentDevices(ObjectIdsRequest request);

        /// <summary>
        /// Получить группу водителя
        /// </summary>
        /// <param name="driverId">Идентификатор водителя</param>
        DriversGroupDto GetDriverDriversGroup(ObjectIdRequest driverId);

        /// <summary>
        /// Получение информации о назначениях водителей для пользователя
        /// с указанием заблокированного статуса для устройства
        /// </summary>
        /// <param name="licenseFiltrationDriversRequest">Водители и фильтрация по лицензии TerminalsLicensedQuantity или UnitsLicensedQuantity</param>
        DriverScopesPreviewDtoCollection GetLicensingDriverScopesPreview(LicenseFiltrationDriversRequest licenseFiltrationDriversRequest);
    }
}
