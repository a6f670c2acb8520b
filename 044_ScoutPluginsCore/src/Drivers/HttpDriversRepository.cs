/*
 * Client-side repository for drivers, driver groups, scope assignments, authorization tokens,
 * sessions and check-ins, with every call sent to the employees HTTP service through one proxy.
 * The constructor builds that proxy and registers a writer and reader for each request and
 * response type it carries. Every other method makes a single proxy call and returns its result
 * unchanged. Reads use read-only method URIs, changes use write-only URIs, and check-in calls use
 * annex URIs. Group, driver and token creations go as PUT, updates and most reads as POST, and
 * deletions as DELETE.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.Drivers
{
    using Scout.Plugins.Core.Drivers.Serialization;

    /// <summary>
    /// One instance serves both repository interfaces, so driver queries and session queries share
    /// the same proxy and serializer registrations.
    /// </summary>
    public class HttpDriversRepository : IDriversRepository, IDriverSessionsRepository
    {
        #region HTTP Client

        /// <summary>
        /// The null initializer is replaced in the constructor before any method can use the field.
        /// </summary>
        private readonly ScoutHttpProxy _proxy = null;

        public HttpDriversRepository(ScoutHttpConnection connection)
        {
            // All calls go through this one proxy, whose base URI comes from the employees service
            // base.
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.EmployeesBase), false);

            #region Serialization

            // One writer and reader pair per family is shared by every type registered with it:
            // drivers here, scopes next, object operations further down.
            DriversWriter driversWriter = new DriversWriter();
            DriversReader driversReader = new DriversReader();
            ScopesWriter scopesWriter = new ScopesWriter();
            ScopesReader scopesReader = new ScopesReader();
 
            //Cериализатор Drivers
            _proxy.RegisterCustomSerialization<DriverDto>(driversWriter, driversReader);
            // Every type that the methods below send or receive is in this list, so a new request
            // or response type needs its own line here with the matching writer and reader.
            _proxy.RegisterCustomSerialization<DriverDtoCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<GetSingleDriverRequest>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<GetSingleDriverResponse>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverPreviewDto>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverPreviewDtoCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverInfo>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriversGroupDto>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriversGroupDtoCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriversCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverTokenDto>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverTokenDtoCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverAvailableUnitsCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverBindingUnitsCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverCheckinUnitRequest>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverCheckInCreationResponse>(driversWriter, driversReader);
            // The two scope types use the scopes writer and reader instead of the drivers pair;
            // GetAssignedScopes and AssignScopes exchange them.
            _proxy.RegisterCustomSerialization<AssignedScopesResponse>(scopesWriter, scopesReader);
            _proxy.RegisterCustomSerialization<ObjectScopesAssignment>(scopesWriter, scopesReader);
            // Registration goes back to the drivers pair for the remaining driver types.
            _proxy.RegisterCustomSerialization<DriversCurrentDevicesCollectionDto>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverUnitSession>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverUnitSessionCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverSessionRequest>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<UnitSessionRequest>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<LicenseFiltrationDriversRequest>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverScopesPreviewDto>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<DriverScopesPreviewDtoCollection>(driversWriter, driversReader);
            _proxy.RegisterCustomSerialization<EmployeeDtoDictionary>(driversWriter, driversReader);

            // Сериализатор для ObjectOperations
            ObjectOperationsReader objectOperationsReader = new ObjectOperationsReader();
            // The shared id request and operation result types get their own writer and reader;
            // most methods here send or return one of them.
            ObjectOperationsWriter objectOperationsWriter = new ObjectOperationsWriter();

            _proxy.RegisterCustomSerialization<ObjectIdRequest>(
                objectOperationsWriter,
                objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdsRequest>(
                objectOperationsWriter,
                objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(
                objectOperationsWriter,
                objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(
                objectOperationsWriter,
                objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdsResponse>(
                objectOperationsWriter,
                objectOperationsReader);

            #endregion Serialization
        }

        #endregion HTTP Client

        #region IDriversRepository implementation

        #region Drivers

        /// <summary>
        /// Получение коллекции доступных групп драйверов.
        /// </summary>
        /// <returns>Коллекция доступных групп драйверов.</returns>
        public DriversGroupDtoCollection GetAvailableDriverGroups()
        {
            // Plain GET with no request body; GetAvailableDrivers is the only other method that
            // takes no argument.
            return _proxy.Get<DriversGroupDtoCollection>(
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/groups/available"));
        }

        public DriversGroupDto GetDriverDriversGroup(ObjectIdRequest driverId)
        {
            // Posts the driver id and reads back a single DriversGroupDto rather than a
            // collection.
            return _proxy.Post<ObjectIdRequest, DriversGroupDto>(
                            driverId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/getgroup"));
        }

        public AssignedScopesResponse GetAssignedScopes(ObjectIdRequest groupId)
        {
            // Posts a group id to the assignment path and reads the assigned scopes through the
            // scopes reader registered above.
            return _proxy.Post<ObjectIdRequest, AssignedScopesResponse>(
                            groupId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/assignment/get"));
        }

        public DriverDto GetDriver(ObjectIdRequest driverId)
        {
            // Single driver by id; this path sits at the service root, not under /drivers like the
            // other driver reads.
            return _proxy.Post<ObjectIdRequest, DriverDto>(
                            driverId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/getdriver"));
        }

        /// <summary>
        /// Получение коллекции доступных Водителей.
        /// </summary>
        /// <returns>Коллекция доступных Водителей.</returns>
        public DriversCollection GetAvailableDrivers()
        {
            // GET with no body; the returned DriversCollection also carries the CanAddGroups flag
            // next to the groups.
            return _proxy.Get<DriversCollection>(
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/available"));
        }

        /// <summary>
        /// Получение единственного водителя, заданного токеном.
        /// </summary>
        /// <param name="request">Запрос к репозиторию.</param>
        /// <returns>Ответ репозитория.</returns>
        public GetSingleDriverResponse GetSingleDriverByToken(GetSingleDriverRequest request)
        {
            // Sent as POST so that the request's TokenData travels in the body.
            return _proxy.Post<GetSingleDriverRequest, GetSingleDriverResponse>(
                request,
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/bytoken/single"));
        }

        public DriverPreviewDtoCollection GetDriverPreviews(ObjectIdsRequest driverIds)
        {
            // Posts a batch of driver ids and gets previews for all of them in one round trip.
            return _proxy.Post<ObjectIdsRequest, DriverPreviewDtoCollection>(
                            driverIds,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/previewsbyid"));
        }

        /// <summary>
        /// Получение списка Водителей, разрешенных для текущего пользователя.
        /// </summary>
        /// <param name="driversIds">Идентификаторы запрашиваемых драйверов.</param>
        /// <returns>Список разрешенных для текущего пользователя Водителей.</returns>
        public DriverDtoCollection GetDrivers(ObjectIdsRequest driversIds)
        {
            // Takes the same id batch as GetDriverPreviews but returns full DriverDto records.
            return _proxy.Post<ObjectIdsRequest, DriverDtoCollection>(
                            driversIds,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/ids"));
        }

        public DriversCollection GetScopeDrivers(ObjectIdRequest scopeId)
        {
            // Posts a scope id; the result has the same DriversCollection shape that
            // GetAvailableDrivers returns.
            return _proxy.Post<ObjectIdRequest, DriversCollection>(
                            scopeId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/scope"));
        }

        public DriversCollection GetPositionDrivers(ObjectIdRequest positionId)
        {
            // Same call as GetScopeDrivers, but keyed by a position id and sent to its own path.
            return _proxy.Post<ObjectIdRequest, DriversCollection>(
                            positionId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/position"));
        }


        public DriverDtoCollection GetGroupDrivers(ObjectIdRequest groupId)
        {
            // Unlike the scope and position queries, this returns a DriverDtoCollection, not a
            // DriversCollection of groups.
            return _proxy.Post<ObjectIdRequest, DriverDtoCollection>(
                            groupId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/group"));
        }


        /// <summary>
        /// Получение данных для массовой группировки сотруднков.
        /// </summary>
        /// <param name="request">Параметры запроса</param>
        /// <returns>Словарь идентификатаров сотрудников.</returns>
        public EmployeeDtoDictionary GetMassGroupEmployees(ObjectIdsRequest request)
        {
            return _proxy.Post<ObjectIdsRequest, EmployeeDtoDictionary>(
                            request,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/employees/massgroup"));
        }

        /// <summary>
        /// Получение коллекции Водителей разрешеных для текущего пользователя с учетом фильтрации лицензии и ролей.
        /// </summary>
        /// <param name="licenseFiltrationDriversRequest">
        /// Параметры коллекции водителей.
        /// </param>
        /// <returns>Коллекция доступных драйверов.</returns>
        public DriverScopesPreviewDtoCollection GetLicensingDriverScopesPreview(
            LicenseFiltrationDriversRequest licenseFiltrationDriversRequest)
        {
            // Both request constructors leave ExtensionIds non-null, so the body is posted as
            // built unless a caller later set that property to null.
            return _proxy.Post<LicenseFiltrationDriversRequest, DriverScopesPreviewDtoCollection>(
                licenseFiltrationDriversRequest,
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/licensing"));
        }

        /// <summary>
        /// Получение доступных водителю элементов.
        /// </summary>
        /// <param name="driverId">Параметры запроса (идентификатор водителя).</param>
        /// <returns>Коллекция доступных драйверу элементов.</returns>
        public DriverAvailableUnitsCollection GetDriverAvailableUnits(ObjectIdRequest driverId)
        {
            // Posts the driver id; the result holds AssignedUnitId next to the Units array.
            return _proxy.Post<ObjectIdRequest, DriverAvailableUnitsCollection>(
                            driverId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/units/available"));
        }

        /// <summary>
        /// Получение токена авторизации драйвера.
        /// </summary>
        /// <param name="driverTokenId">Идентификатор токена авторизации драйвера.</param>
        /// <returns>Токен авторизации драйвера.</returns>
        public DriverTokenDto GetDriverToken(ObjectIdRequest driverTokenId)
        {
            return _proxy.Post<ObjectIdRequest, DriverTokenDto>(
                            driverTokenId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/tokens/get"));
        }

        /// <summary>
        /// Получение токенов авторизации драйверов.
        /// </summary>
        /// <param name="driverTokenIds">Идентификаторы токенов авторизации драйверов.</param>
        /// <returns>Кокллекция токенов авторизации драйверов.</returns>
        public DriverTokenDtoCollection GetDriverTokens(ObjectIdsRequest driverTokenIds)
        {
            // The singular and plural token reads differ only in their paths, /tokens/get and
            // /tokens/gets, and in the request and result types.
            return _proxy.Post<ObjectIdsRequest, DriverTokenDtoCollection>(
                            driverTokenIds,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/tokens/gets"));
        }

        /// <summary>
        /// Получение информации о водителе, назначенного указанному элементу.
        /// </summary>
        /// <param name="unitId">Идентификатор элемента.</param>
        /// <returns>Информация о водителе.</returns>
        public DriverInfo GetUnitDriverInfo(ObjectIdRequest unitId)
        {
            // Posts a unit id and returns the driver set for that unit together with the optional
            // id of that driver's authorization token.
            return _proxy.Post<ObjectIdRequest, DriverInfo>(
                            unitId,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/driverinfo/unit"));
        }

        /// <summary>
        /// Получение списка текущих устройства.
        /// </summary>
        /// <param name="request">Запрос (идентификаторы требуемых драйверов)</param>
        /// <returns>Коллекция</returns>
        public DriversCurrentDevicesCollectionDto GetDriversCurrentDevices(ObjectIdsRequest request)
        {
            // Posts driver ids and returns their current devices in one collection.
            return _proxy.Post<ObjectIdsRequest, DriversCurrentDevicesCollectionDto>(
                            request,
                            ScoutHttpUriHelper.CreateReadOnlyMethodUri("/drivers/getcurrentdevices"));
        }
        #endregion Drivers

        #region Driver proxy methods

        public DriverUnitSessionCollection GetDriverSessions(DriverSessionRequest request)
        {
            // Both session queries return the same DriverUnitSessionCollection; this one posts a
            // DriverSessionRequest to the drivers sessions path.
            return _proxy.Post<DriverSessionRequest, DriverUnitSessionCollection>(
                        request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/driversessions/drivers"));
        }

        public DriverUnitSessionCollection GetUnitSessions(UnitSessionRequest request)
        {
            // Sends the unit ids and time range of the UnitSessionRequest; the response type is
            // the same as in GetDriverSessions.
            return _proxy.Post<UnitSessionRequest, DriverUnitSessionCollection>(
                        request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/driversessions/units"));
        }

        /// <summary>
        /// Создаёт новую группу водителей и выдаёт области группе.
        /// </summary>
        /// <param name="group">Параметры группы.</param>
        /// <returns>Результат создания группы: Успех/Ошибка.</returns>
        public ObjectIdResponse CreateGroupAndAssign(DriversGroupDto group)
        {
            // PUT like CreateGroup; only the groups/assign path differs, and the new id comes back
            // in ObjectIdResponse.
            return _proxy.Put<DriversGroupDto, ObjectIdResponse>(
                group,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("groups/assign"));
        }

        public ObjectIdResponse CreateGroup(DriversGroupDto group)
        {
            // Create and update share the groups path and differ by verb: PUT here returns the new
            // id, POST in UpdateGroup returns only an operation result.
            return _proxy.Put<DriversGroupDto, ObjectIdResponse>(
                group,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("groups"));
        }

        public ObjectOperationResponse UpdateGroup(DriversGroupDto group)
        {
            return _proxy.Post<DriversGroupDto, ObjectOperationResponse>(
                group,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("groups"));
        }

        public ObjectOperationResponse DeleteGroup(ObjectIdRequest groupId)
        {
            // DELETE with the group id as its request object, answered by an operation result.
            return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(
                groupId,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/groups"));
        }

        public ObjectOperationResponse AssignScopes(ObjectScopesAssignment request)
        {
            // Writes scope assignments; the ObjectScopesAssignment body goes through the scopes
            // writer registered above.
            return _proxy.Post<ObjectScopesAssignment, ObjectOperationResponse>(
                request,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/assignment"));
        }

        public ObjectIdResponse CreateDriver(DriverDto driver)
        {
            // Drivers use the same pattern as groups on /drivers: PUT creates and returns the id,
            // POST updates, DELETE removes.
            return _proxy.Put<DriverDto, ObjectIdResponse>(
                driver,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/drivers"));
        }

        public ObjectOperationResponse UpdateDriver(DriverDto driver)
        {
            return _proxy.Post<DriverDto, ObjectOperationResponse>(
                driver,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/drivers"));
        }

        public ObjectOperationResponse DeleteDriver(ObjectIdRequest driverId)
        {
            return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(
                driverId,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/drivers"));
        }

        /// <summary>
        /// Назначение водителю доступных ему элементов.
        /// </summary>
        /// <param name="driversBindingUnitsIds">Коллекция элементов и Id водителя</param>
        /// <returns>Результат назначения: Успех/Ошибка.</returns>
        public ObjectOperationResponse SetDriverBindingUnits(
            DriverBindingUnitsCollection driversBindingUnitsIds)
        {
            // Posts the driver id with its unit id array and gets back an operation result.
            return _proxy.Post<DriverBindingUnitsCollection, ObjectOperationResponse>(
                driversBindingUnitsIds,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/drivers/units"));
        }

        /// <summary>
        /// Создание токена авторизации драйвера.
        /// </summary>
        /// <param name="driverToken">Токен для создания.</param>
        /// <returns>Результат создания: успех/ошибка.</returns>
        public ObjectIdResponse CreateDriverToken(DriverTokenDto driverToken)
        {
            return _proxy.Put<DriverTokenDto, ObjectIdResponse>(
                driverToken,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/tokens/create"));
        }

        /// <summary>
        /// Создание токенов авторизации драйвера.
        /// </summary>
        /// <param name="driverTokens">Токены для создания.</param>
        /// <returns>Результат создания: успех/ошибка.</returns>
        public ObjectIdsResponse CreateDriverTokens(DriverTokenDtoCollection driverTokens)
        {
            // Batch form of CreateDriverToken; it answers with an ObjectIdsResponse instead of a
            // single ObjectIdResponse.
            return _proxy.Put<DriverTokenDtoCollection, ObjectIdsResponse>(
                driverTokens,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/tokens/creates"));
        }

        /// <summary>
        /// Удаление токена авторизации драйвера.
        /// </summary>
        /// <param name="driverTokenId">Идентификатор токена для удаления.</param>
        /// <returns>Результат удаления: успех/ошибка.</returns>
        public ObjectOperationResponse DeleteDriverToken(ObjectIdRequest driverTokenId)
        {
            return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(
                driverTokenId,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/tokens/delete"));
        }

        /// <summary>
        /// Удаление токенов авторизации драйвера.
        /// </summary>
        /// <param name="driverTokenIds">Идентификаторы токенов для удаления.</param>
        /// <returns>Результат удаления: успех/ошибка.</returns>
        public ObjectOperationResponse DeleteDriverTokens(ObjectIdsRequest driverTokenIds)
        {
            // Batch form of DeleteDriverToken; one DELETE carries all the token ids.
            return _proxy.Delete<ObjectIdsRequest, ObjectOperationResponse>(
                driverTokenIds,
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/tokens/deletes"));
        }

        public DriverCheckInCreationResponse SaveDriverCheckIn(DriverCheckinUnitRequest checkInRequest)
        {
            // Check-in calls go to annex URIs instead of read-only or write-only ones, and the
            // response carries success, error text and creation time.
            return _proxy.Post<DriverCheckinUnitRequest, DriverCheckInCreationResponse>(
                            checkInRequest,
                            ScoutHttpUriHelper.CreateAnnexMethodUri("/drivers/checkin"));
        }

        public ObjectOperationResponse ResetDriverCheckIn(ObjectIdRequest driverId)
        {
            // Posts the driver id to clear that driver's check-in; ResetUnitCheckIn does the same
            // keyed by unit.
            return _proxy.Post<ObjectIdRequest, ObjectOperationResponse>(
                            driverId,
                            ScoutHttpUriHelper.CreateAnnexMethodUri("/drivers/resetcheckin"));
        }

        public ObjectOperationResponse ResetUnitCheckIn(ObjectIdRequest unitId)
        {
            // Clears the check-in held for the unit, whichever driver made it.
            return _proxy.Post<ObjectIdRequest, ObjectOperationResponse>(
                            unitId,
                            ScoutHttpUriHelper.CreateAnnexMethodUri("/units/resetcheckin"));
        }

        #endregion Driver proxy methods

        #endregion IDriversRepository implementation
    }
}
