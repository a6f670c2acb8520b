/*
 * Gives client code one shared entry point for unit data on the server, running each repository
 * call on a background thread or through an AsyncWorker and turning failures into ExceptionPolicy
 * reports plus null, false or empty results. It also keeps three client caches: unit types, filled
 * once with double-checked locking; the unit group tree with its unit view models, guarded by
 * _clientUnitCacheLocker; and scope names and unit counts, published after login and signalled
 * through a ManualResetEvent. Loading the group tree runs in order: settings migration at first
 * load, then RequestUnitGroups, then FillUnitGroups, which pulls unit data in chunks of 10000.
 * Logging out drops the group source setting and empties the unit cache.
 */
using System.Threading.Tasks;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Repositories;
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Units;
using Scout.Infrastructure;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Client.Authorization;
using System.Collections.ObjectModel;
using System.Threading;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Client.UnitGroupSources;
using System.Globalization;
using Scout.Plugins.Core.Scopes;
using System.Collections;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Client.Settings.IconSettings;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.UnitHistories;
using Scout.Plugins.Core.UnitNotes;
using Scout.Plugins.Core.CustomizableMasks;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Client.Units
{
    /// <summary>
    /// Методы в этом классе отвечают за запросы к репозиторию объекта.
    /// Вид запросов m&lt;Method&gt;(), Request&lt;Method&gt;, Asyed&lt;Method&gt;(),
    /// где Method - вызываемый метод.
    /// По факту, это удобный способ использования репозитория для обращения к серверу из клиента.
    /// Модели управляют моделированием данных на клиенте в UI-независимом виде.
    /// - Отметка из бущего:
    /// Если какой-то Request... метод не соответствует этим ограничениям,
    /// значит данные запросы находится не в том месте.
    /// </summary>
    public class UnitsModel : ModelBase
    {
        /// <summary>
        /// Количество юнитов для подгрузки за раз
        /// </summary>
        private const int UnitsChunkSize = 10000;

        /// <summary>
        /// Serializes the first fill of _unitTypeCache in GetUnitTypeCache, so concurrent first
        /// callers make only one server request between them.
        /// </summary>
        private readonly object _unitTypesLocker = new object();
        /// <summary>
        /// Volatile so the unlocked fast-path read in GetUnitTypeCache sees a reference that
        /// another thread has fully published. It is assigned in one place only, after a successful
        /// non-empty fetch. An empty or failed fetch leaves it null, so a later call tries the
        /// server again.
        /// </summary>
        private volatile UnitTypeCache _unitTypeCache;
        /// <summary>
        /// Built in the static constructor with a thread-safe Lazy, so the private constructor runs
        /// once however many threads read Instance at the same time.
        /// </summary>
        private static readonly Lazy<UnitsModel> InstanceFactory;

        /// <summary>
        /// Holds the group tree and the unit view models shared by GetUnitGroups,
        /// ForceUpdateUnitCache, ClearUnitCache, RequestUpdateUnits and TryGetUnit. Every access
        /// shown here happens while _clientUnitCacheLocker is held.
        /// </summary>
        private readonly ClientUnitCache _clientUnitCache = new ClientUnitCache();
        /// <summary>
        /// Lock for _clientUnitCache. GetUnitGroups and ForceUpdateUnitCache hold it for the whole
        /// load, so other cache users block until the load callback finishes.
        /// </summary>
        private readonly object _clientUnitCacheLocker = new object();

        /// <summary>
        /// Written by ProcessUnitGroupsOnLogin and read by RequestUnitGroups to choose between
        /// groups built from server scopes and the user's own groups alone. Logout resets it to
        /// null. When it is null, RequestUnitGroups logs an error and falls back to a new default
        /// setting.
        /// </summary>
        private UnitGroupSourceSetting _unitGroupSourceSetting;

        /// <summary>
        /// Ида корневой области
        /// </summary>
        private const int RootScopeId = 1;

        /// <summary>
        /// Пометка конца загрузки данных кэша областей и юнитов
        /// </summary>
        private readonly ManualResetEvent _scopesUnitCacheFilled;

        /// <summary>
        /// Кэш количества юнитов в областях с сортировкой в порядке, пригодном для выбора в Combobox
        /// </summary>
        private IReadOnlyList<ScopeUnitsCountViewModel> _scopesUnitsCount;

        /// <summary>
        /// Кэш названий областей
        /// </summary>
        private IReadOnlyDictionary<int, string> _scopeNames;

        /// <summary>
        /// Private so that Instance is the only way to get the model. The event starts unsignalled
        /// and the scope-name map starts empty, so TryGetScopeName returns false until
        /// LoadScopesUnitsCountCache has published its data.
        /// </summary>
        private UnitsModel()
        {
            // The handler lives as long as the singleton, so each logout resets the group source
            // setting and empties the unit cache.
            AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutEvent;

            // Stays unsignalled until LoadScopesUnitsCountCache finishes without an exception.
            // Because it is a manual-reset event, once set it lets every later wait in
            // RequestAvailableScopesAndUnitsCount return at once.
            _scopesUnitCacheFilled = new ManualResetEvent(false);
            // An empty read-only map rather than null, so TryGetScopeName can run before the cache
            // is loaded and just report that nothing is found.
            _scopeNames = new ReadOnlyDictionary<int, string>(new Dictionary<int, string>(0));
        }

        /// <summary>
        /// Единственный экземпляр модели.
        /// </summary>
        public static UnitsModel Instance
        {
            // The Lazy creates the instance on the first read of this property and returns that
            // same object on every later read.
            get { return InstanceFactory.Value; }
        }

        /// <summary>
        /// Clearing the group source setting makes the next load rely on ProcessUnitGroupsOnLogin
        /// to set it again. ClearUnitCache returns a task that is not awaited here, so the handler
        /// can return before the cache is actually empty. The unit-type cache and the scope caches
        /// are left as they are.
        /// </summary>
        private void OnLogoutEvent(object sender, LogoutEventArgs e)
        {
            _unitGroupSourceSetting = null;
            ClearUnitCache();
        }

        /// <summary>
        /// Returns null when RepositoryController.Instance is null. Callers reach the repository
        /// through ?. so a missing repository turns into a null result instead of an exception.
        /// </summary>
        private static IUnitsRepository GetRepository()
        {
            return RepositoryController.Instance?.GetRepository<IUnitsRepository>();
        }

        /// <summary>
        /// Runs on the thread pool. The task result is null when there is no repository, when the
        /// server returns null, or when an exception was passed to ExceptionPolicy.
        /// </summary>
        public Task<UnitScopesPreviewDtoCollection> RequestGetUnitScopesPreview(int scopeId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var repository = GetRepository();
                    return repository?.GetUnitScopesPreviews(new ObjectIdRequest(scopeId));
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return null;
                }
            });
        }

        /// <summary>
        /// Получить предпросмотр областей юнитов с кол-вом юних каждой области по фильтру
        /// </summary>
        /// <param name="scopeId"> Id области </param>
        /// <param name="filterType"> Тип фильтру </param>
        /// <param name="extensionIds"> Список id расширений, по которым следует фильтровать области и юниты</param>
        /// <param name="bindingId"> Id привязки к лицензиям, по которой следует фильтровать объекты и области</param>
        public async Task<UnitScopesPreviewDtoCollection> GetLicensingUnitScopesPreview(int scopeId, UnitLicenseFilter filterType, Guid[] extensionIds, Guid bindingId)
        {
            // With no repository the method answers at once with an empty preview array. Otherwise
            // the call is handed to the ExecuteAsync helper of the base class.
            var repository = GetRepository();
            if (repository == null)
            {
                return new UnitScopesPreviewDtoCollection { UnitPreviews = new UnitScopesPreviewDto[0] };
            }
            return await ExecuteAsync(() =>
                repository.GetLicensingUnitScopesPreviews(new LicenseFiltrationUnitsRequest(scopeId, filterType, extensionIds, bindingId)));
        }

        /// <summary>
        /// Получить Id юнитов из указанной области
        /// </summary>
        /// <param name="scopeId"> Id области </param>
        public ScopeUnitsDtoCollection GetScopeUnitIds(int scopeId)
        {
            // Synchronous, so the calling thread waits for the server. There is no exception
            // handling here, and a missing repository gives null.
            var repository = GetRepository();
            return repository?.GetScopeUnitIds(new ObjectIdRequest(scopeId));
        }

        /// <summary>
        /// Получить юнитов с их неполными данными
        /// </summary>
        /// <param name="scopeId"> Id области </param>
        public Task<UnitViewModel[]> RequestScopeUnits(int scopeId)
        {
            // Works in two steps: first it asks for the scope's unit count, then it makes that
            // many placeholder view models and fills them in chunks. For example, a count of 25000
            // leads to requests of 10000, 10000 and 5000 units.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var repository = GetRepository();
                    var unitsCount = repository?.GetScopeUnitsCount(new ObjectIdRequest(scopeId));
                    int count = 0;
                    // A null count response, including the no-repository case, leaves count at
                    // zero. Then the array is empty and no chunk request is made.
                    if (unitsCount != null)
                        count = unitsCount.Count;

                    var translatedUnits = new UnitViewModel[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Each slot gets a placeholder view model. UnitsLoadingMethod later
                        // assigns its Unit from the DTO at the same position.
                        translatedUnits[i] = new UnitViewModel(0);
                    }

                    // Can give null, not an empty array, when UnitsLoadingMethod catches an
                    // unexpected exception.
                    return ScopeUnitsLoading(translatedUnits, scopeId);
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    // An empty array marks a failure in the count step or in building the
                    // placeholders.
                    return new UnitViewModel[0];
                }
            });
        }

        /// <summary>
        /// Метод, отвечающий за асинхронную загрузку юнитов и их данных
        /// </summary>
        private UnitViewModel[] ScopeUnitsLoading(UnitViewModel[] units, int scopeId)
        {
            // The delegate receives (chunk size, offset) but the request is built as (scope id,
            // offset, chunk size). The repository is looked up again for every chunk.
            return UnitsLoadingMethod(units, (chunk, offset) => (GetRepository()?
                .GetScopeUnits(new ObjectRelatedChunkRequest(scopeId, offset, chunk))));
        }

        /// <summary>
        /// The same two-step count-then-chunk load as RequestScopeUnits, but for the units of a
        /// position, with the same null and empty results on failure.
        /// </summary>
        public Task<UnitViewModel[]> RequestPositionUnits(int positionId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var repository = GetRepository();
                    // A null count response leaves count at zero, which produces an empty array.
                    var unitsCount = repository?.GetPositionUnitsCount(new ObjectIdRequest(positionId));
                    int count = 0;
                    if (unitsCount != null)
                        count = unitsCount.Count;

                    var translatedUnits = new UnitViewModel[count];
                    for (int i = 0; i < count; i++)
                    {
                        translatedUnits[i] = new UnitViewModel(0);
                    }

                    // Can give null when UnitsLoadingMethod reports an exception.
                    return PositionUnitsLoading(translatedUnits, positionId);
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return new UnitViewModel[0];
                }
            });
        }

        /// <summary>
        /// Passes a chunk loader to UnitsLoadingMethod, keeping the parameter order (chunk size,
        /// offset) and building the request as (position id, offset, chunk size).
        /// </summary>
        private UnitViewModel[] PositionUnitsLoading(UnitViewModel[] units, int positionId)
        {
            return UnitsLoadingMethod(units, (chunk, offset) => (GetRepository()?
                .GetPositionUnits(new ObjectRelatedChunkRequest(positionId, offset, chunk))));
        }

        /// <summary>
        /// Fills the given array in place, slot by slot, from consecutive server chunks. As it goes
        /// it attaches the matching unit type to each DTO, and it returns the same array object it
        /// was given.
        /// </summary>
        private UnitViewModel[] UnitsLoadingMethod(UnitViewModel[] units, Func<int, int, UnitDtoCollection> loadUnitsMethod)
        {
            // The type lookup is taken once before the loop. On the first call in a session this
            // can start the server fetch of unit types, and it is null only if GetUnitTypeCache
            // returns null.
            var unitTypesDictionary = GetUnitTypeCache()?.UnitTypeById;
            try
            {
                int counter = 0;
                while (counter < units.Length)
                {
                    // Takes the rest of the array when less than a full chunk is left. For
                    // example, with length 25000 and counter 20000, 25000 is less than 30000, so
                    // iCount is 5000.
                    var iCount = units.Length < counter + UnitsChunkSize ? units.Length - counter : UnitsChunkSize;
                    var startIndex = counter;
                    // The loader is called with the size first and the offset second.
                    var unitDtos = loadUnitsMethod(iCount, startIndex)?.Units;

                    // A null or empty chunk leaves those slots as placeholders. The loop still
                    // moves on, so later chunks are still requested.
                    if (unitDtos != null && unitDtos.Length != 0)
                    {
                        try
                        {
                            for (var i = startIndex; i < iCount + startIndex; i++)
                            {
                                // Stops writing when the server returns fewer DTOs than requested.
                                // For example, if 10000 are asked for and 9000 arrive, the last
                                // 1000 slots of that chunk stay unfilled.
                                if (i >= startIndex && i < units.Length && i - startIndex < unitDtos.Length)
                                {
                                    var unitDto = unitDtos[i - startIndex];
                                    if (unitTypesDictionary != null && unitDto != null) //Такого никогда не должно случиться
                                    {
                                        if (unitDto.UnitTypeId != null)
                                        {
                                            // A DTO whose type id is null or unknown keeps
                                            // whatever UnitType it arrived with.
                                            if (unitTypesDictionary.TryGetValue(unitDto.UnitTypeId.Value, out var unitTypeDto))
                                            {
                                                // This writes into the DTO received from the server,
                                                // so the type object is shared with the unit-type
                                                // cache.
                                                unitDto.UnitType = unitTypeDto;
                                            }
                                        }
                                    }
                                    // A null DTO at this position still replaces the slot's Unit
                                    // with null.
                                    if (units[i] != null)
                                        units[i].Unit = unitDto;
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                            //когда нажимаем обновить и качается большая область, слишком активное взаимодействии с довольно объемным списком
                            //вызывают эту ошибку при закачке юнитов
                        }

                    }
                    // The counter moves forward even after an empty chunk, so there are exactly as
                    // many loader calls as chunks: three for 25000 units.
                    counter += iCount;
                    // The 10 ms pause runs after every chunk, including the last one, so a
                    // 25000-unit load takes about 30 ms longer.
                    Thread.Sleep(10);
                }
                return units;

            }
            catch (Exception ex)
            {
                ExceptionPolicy.Instance?.HandleException(ex);
                // Any exception outside the inner NullReferenceException catch ends the load, is
                // reported, and returns null for the whole result.
                return null;
            }

        }

        /// <summary>
        /// Запросить профиль терминала для выбранного юнита
        /// </summary>
        /// <param name="unit"> Выбранный юнит </param>
        /// <param name="callback"> Метод обратного вызова при успешном выполнении команды команды </param>
        public void RequestTerminalProfile(UnitViewModel unit, Action<TerminalProfileDto> callback)
        {
            // A null unit or a unit without a terminal never reaches the server. The callback, if
            // there is one, gets null through the UI thread dispatcher.
            if (unit?.Terminal == null)
            {
                if (callback != null)
                {
                    ThreadExtensions.BeginInvokeInUiThread(() => callback(null));
                }
                return;
            }

            // The worker runs GetTerminalProfile away from the caller and hands its result, which
            // is null on any failure, to the callback.
            new AsyncWorker<TerminalProfileDto>(() => GetTerminalProfile(unit), true).GetResult(callback);
        }

        /// <summary>
        /// Получить массив профиля терминала для выбранного юнита
        /// </summary>
        /// <param name="units"> Выбранные юниты </param>
        /// <returns> Задача на получения профилей терминалов </returns>
        public Task<Dictionary<UnitViewModel, TerminalProfileDto>> GetTerminalProfilesAsync(UnitViewModel[] units)
        {
            // Returns null instead of a Task when units or the repository is null, so callers must
            // check for null before awaiting.
            if (units == null)
            {
                return null;
            }

            var repository = GetRepository();
            if (repository == null)
            {
                return null;
            }

            // The task completes only when SetResult is reached at the end of the background loop.
            var tcs = new TaskCompletionSource<Dictionary<UnitViewModel, TerminalProfileDto>>();
            Task.Factory.StartNew(() =>
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentUICulture;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;

                // The result is keyed by view model instance. Units without a terminal, units
                // whose request throws, and units whose profile comes back null are left out. The
                // requests run one at a time, one server call per unit.
                var profiles = new Dictionary<UnitViewModel, TerminalProfileDto>(units.Length);
                foreach (var unit in units)
                {
                    if (unit?.Terminal == null)
                    {
                        continue;
                    }

                    TerminalProfileDto terminalProfile;
                    try
                    {
                        // The request is made per unit inside its own try block, so one failed
                        // terminal is reported and skipped while the other units are still
                        // processed.
                        terminalProfile = repository.GetTerminalProfile(new ObjectIdRequest(unit.Terminal.TerminalId));
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                        continue;
                    }

                    if (terminalProfile != null)
                    {
                        profiles.Add(unit, terminalProfile);
                    }
                }
                tcs.SetResult(profiles);
            });

            return tcs.Task;
        }
        /// <summary>
        /// Used by RequestTerminalProfile. Returns null for a missing terminal, a missing
        /// repository, or an exception after it has been reported.
        /// </summary>
        private static TerminalProfileDto GetTerminalProfile(UnitViewModel unit)
        {
            if (unit?.Terminal == null)
            {
                return null;
            }

            try
            {
                var repository = GetRepository();
                var terminalProfile = repository?.GetTerminalProfile(new ObjectIdRequest(unit.Terminal.TerminalId));
                return terminalProfile;
            }
            catch (Exception exception)
            {
                ExceptionPolicy.Instance?.HandleException(exception);
                return null;
            }
        }

        /// <summary>
        /// Запросить обновление профилей терминалов
        /// </summary>
        /// <param name="terminalProfile"> Профиль терминала </param>
        /// <param name="terminalsIds"> Массив ID терминалов, профили которых нужно </param>
        /// <param name="callback"> Коллбэк на результат выполнения команды (<i>integer массив Id терминалов, профили которых были обновлены</i>), null в случае неудачного обмена с сервером </param>
        public void RequestUpdateTerminalProfilesFor(TerminalProfileDto terminalProfile, int[] terminalsIds, Action<UpdateTerminalsProfileResponse> callback)
        {
            // Sends all terminal ids with the profile in one request. If no repository is
            // available the worker result is null, because ?. skips the call.
            new AsyncWorker<UpdateTerminalsProfileResponse>(
            () =>
            {
                try
                {
                    var request = new UpdateTerminalsProfileRequest
                    {
                        TerminalIds = terminalsIds,
                        TerminalProfile = terminalProfile
                    };

                    return GetRepository()?.UpdateTerminalProfileFor(request);
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return new UpdateTerminalsProfileResponse(
                        new string[0],
                        terminalsIds?.Select(terminalId => terminalId.ToString(CultureInfo.InvariantCulture)) ?? new string[0]);
                }

            }, true)
                .GetResult(callback);
        }

        /// <summary>
        /// Запросить обновление профилей терминалов
        /// </summary>
        /// <param name="filterOptions">Настройки фильтрации</param>
        /// <param name="terminalsIds">Массив ID терминалов, профили которых нужно</param>
        /// <param name="callback">Коллбэк на результат выполнения команды (<i>integer массив Id терминалов, профили которых были обновлены</i>), null в случае неудачного обмена с сервером</param>
        public void RequestUpdateTerminalsFiltrationFor(NavigationValidationOptions filterOptions, IReadOnlyList<int> terminalsIds, Action<UpdateTerminalsProfileResponse> callback)
        {
            new AsyncWorker<UpdateTerminalsProfileResponse>(
            () =>
            {
                try
                {
                    var unitsRepository = GetRepository();
                    // A missing repository produces the same all-ids-in-the-second-list response
                    // as an exception does, not null.
                    if (unitsRepository == null)
                    {
                        return new UpdateTerminalsProfileResponse(
                        new string[0],
                        terminalsIds?.Select(terminalId => terminalId.ToString(CultureInfo.InvariantCulture)) ?? new string[0]);
                    }
                    // The filter options and all terminal ids go to the server in one request.
                    var request = new ApplyFilterSettingsRequest(terminalsIds, filterOptions);

                    return unitsRepository.UpdateTerminalsFiltrationFor(request);
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return new UpdateTerminalsProfileResponse(
                        new string[0],
                        terminalsIds?.Select(terminalId => terminalId.ToString(CultureInfo.InvariantCulture)) ?? new string[0]);
                }

            }, true)
                .GetResult(callback);
        }

        /// <summary>
        /// Запросить обновление профилей терминалов
        /// </summary>
        /// <param name="terminalProfiles"> Профили терминала</param>
        /// <param name="callback"> Коллбэк на результат выполнения команды (<i>integer массив Id терминалов, профили которых были обновлены</i>), null в случае неудачного обмена с сервером </param>
        public void RequestUpdateTerminalProfiles(TerminalProfileDtoCollection terminalProfiles, Action<bool> callback)
        {
            new AsyncWorker<bool>(
            () =>
            {
                try
                {
                    // When the repository is missing the call is skipped and the result is still
                    // true. Only an exception gives false.
                    GetRepository()?.UpdateTerminalProfiles(terminalProfiles);
                    return true;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return false;
                }

            }, true)
                .GetResult(callback);
        }

        /// <summary>
        /// Запросить типы терминалов
        /// </summary>
        public void RequestUnitTypes(Action<UnitTypeDtoCollection> callback)
        {
            // Served from the unit-type cache, so only the first call in a session may hit the
            // server. An empty type list or a failed fetch gives an empty collection, not null.
            new AsyncWorker<UnitTypeDtoCollection>(() => GetUnitTypeCache()?.UnitTypeCollection, true).GetResult(callback);
        }

        /// <summary>
        /// Получить кэшированный список типов юнита.
        /// Инициализировать его, если кэш не заполнен.
        /// </summary>
        /// <returns> Список типов юнита, если он уже был заполнен - дешевая операция </returns>
        private UnitTypeCache GetUnitTypeCache()
        {
            // Lock-free fast path once the cache has been published.
            if (_unitTypeCache != null)
            {
                return _unitTypeCache;
            }

            lock (_unitTypesLocker)
            {
                // Checked again inside the lock, because another thread may have filled the cache
                // while this one waited.
                if (_unitTypeCache != null)
                {
                    return _unitTypeCache;
                }

                try
                {
                    var collection = GetRepository()?.GetUnitTypes();
                    // An empty or missing server list is returned as an empty cache but not
                    // stored, so the next call asks the server again.
                    if (collection?.UnitTypes == null || collection.UnitTypes.Length == 0)
                    {
                        return new UnitTypeCache(new UnitTypeDtoCollection
                        {
                            UnitTypes = new UnitTypeDto[0]
                        }, new Dictionary<int, UnitTypeDto>());
                    }

                    var dictionary = new Dictionary<int, UnitTypeDto>();
                    foreach (var unitType in collection.UnitTypes)
                    {
                        if (unitType != null)
                        {
                            // Null entries are left out of the lookup but stay in the collection.
                            // When two entries share an id, the later one overwrites the earlier
                            // one.
                            dictionary[unitType.UnitTypeId] = unitType;
                        }
                    }

                    var cache = new UnitTypeCache(collection, dictionary);
                    // The only assignment of the field. It happens after the dictionary is
                    // complete, so readers never see a half-built map.
                    _unitTypeCache = cache;
                    return cache;
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance?.HandleException(ex);
                    // A failure also gives an empty cache that is not stored, so a later call
                    // retries.
                    return new UnitTypeCache(new UnitTypeDtoCollection
                    {
                        UnitTypes = new UnitTypeDto[0]
                    }, new Dictionary<int, UnitTypeDto>());
                }
            }
        }

        /// <summary>
        /// Сохранить изменения, внесенные пользователем в юниты.
        /// </summary>
        /// <param name="editedUnits"> Коллекция обновленных пользователем веьмоделей юнитов </param>
        /// <param name="callback"> Коллбэк на результат обновления данных юнита на сервере. </param>
        public void RequestUpdateUnits(IList<UnitViewModel> editedUnits, Action<ObjectOperationResponse> callback)
        {
            // Saves the edited units one by one on the server. Null view models and view models
            // without a Unit are skipped and do not count as failures.
            new AsyncWorker<ObjectOperationResponse>(
                () =>
                {
                    var isActionFailed = false;
                    if (editedUnits != null)
                    {
                        var succeedUnits = new List<UnitViewModel>(editedUnits.Count);
                        foreach (var viewModel in editedUnits)
                        {
                            if (viewModel != null)
                            {
                                try
                                {
                                    var unit = viewModel.Unit;
                                    if (unit == null)
                                        continue;

                                    // A missing repository gives a null response, which is counted
                                    // as a failure for that unit.
                                    var response = GetRepository()?.UpdateUnit(unit);
                                    if (response == null || !response.Result)
                                    {
                                        isActionFailed = true;
                                        continue;
                                    }
                                    // The view model is queued for the cache only when the server
                                    // accepts the update.
                                    succeedUnits.Add(viewModel);
                                }
                                catch (Exception exception)
                                {
                                    ExceptionPolicy.Instance?.HandleException(exception);
                                    isActionFailed = true;
                                }
                            }
                        }
                        // Updating the cache is started here but not waited for, so the callback
                        // can run before the cache shows the saved units. It also starts when
                        // nothing succeeded.
                        Task.Factory.StartNew(() =>
                        {
                            lock (_clientUnitCacheLocker)
                            {
                                foreach (var unit in succeedUnits)
                                {
                                    _clientUnitCache.ChangeUnit(unit);
                                }
                            }
                        });
                    }
                    // Result is true only if no unit failed. A null list, or a list with only
                    // skipped entries, gives true.
                    return new ObjectOperationResponse() { Result = !isActionFailed };
                }, true
            ).GetResult(callback);
        }

        #region ClientUnitCache

        /// <summary>
        /// Keeps the loaded group tree and unit view models between requests. ChangedUnits survives
        /// Update and is only reset by Clear, so user edits stay preferred over server data when
        /// groups are reloaded. Only the owning model accesses it, always under
        /// _clientUnitCacheLocker.
        /// </summary>
        private sealed class ClientUnitCache
        {
            public UnitGroupViewModel[] Groups { get; private set; }
            public Dictionary<int, UnitViewModel> Units { get; private set; }
            public Dictionary<int, UnitViewModel> ChangedUnits { get; private set; }
            public bool IsFilled { get; private set; }

            public ClientUnitCache()
            {
                Groups = new UnitGroupViewModel[0];
                // Capacity is preset to one chunk size.
                Units = new Dictionary<int, UnitViewModel>(UnitsChunkSize);
                ChangedUnits = new Dictionary<int, UnitViewModel>(UnitsChunkSize);
            }

            /// <summary>
            /// Copies the array and the dictionary, so later changes to the caller's containers do
            /// not affect the cache. The group and unit view model objects themselves are shared.
            /// ChangedUnits is left untouched.
            /// </summary>
            public void Update(UnitGroupViewModel[] groups, Dictionary<int, UnitViewModel> units)
            {
                // A null group array becomes an empty one, so Groups is never null after Update.
                var originalGroups = groups != null ? groups.ToArray() : null;
                if (originalGroups == null)
                {
                    originalGroups = new UnitGroupViewModel[0];
                }
                Groups = originalGroups;
                Units = units != null ? new Dictionary<int, UnitViewModel>(units) : new Dictionary<int, UnitViewModel>();

                // Marks the cache as loaded, so GetUnitGroups serves clones from now on instead of
                // reloading.
                IsFilled = true;
            }

            public void Clear()
            {
                // Resetting IsFilled makes the next GetUnitGroups run a full load from the server.
                // Dropping ChangedUnits means earlier edits are no longer kept across that load.
                IsFilled = false;
                Groups = new UnitGroupViewModel[0];
                Units = new Dictionary<int, UnitViewModel>(UnitsChunkSize);
                ChangedUnits = new Dictionary<int, UnitViewModel>(UnitsChunkSize);
            }

            /// <summary>
            /// Stores a clone, so the caller's view model stays detached from the cache. The same
            /// clone goes into Units, ChangedUnits and every group slot with the same id, so the
            /// groups keep sharing one object per unit.
            /// </summary>
            public void ChangeUnit(UnitViewModel unit)
            {
                if (unit == null)
                {
                    return;
                }

                var clonedUnit = unit.Clone();

                Units[unit.UnitId] = clonedUnit;
                ChangedUnits[unit.UnitId] = clonedUnit;

                foreach (var group in Groups)
                {
                    if (group != null)
                    {
                        // Replaces the object at each matching index in place, so the collection
                        // keeps its order and size.
                        for (int i = 0; i < group.Units.Count; i++)
                        {
                            if (group.Units[i]?.UnitId == unit.UnitId)
                            {
                                group.Units[i] = clonedUnit;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns a clone, so the caller's edits do not reach the cached object. A null entry
            /// is reported as not found.
            /// </summary>
            public bool TryGetUnit(int unitId, out UnitViewModel unit)
            {
                if (Units.TryGetValue(unitId, out var viewModel) && viewModel != null)
                {
                    unit = viewModel.Clone();
                    return true;
                }

                unit = null;
                return false;
            }
        }

        #endregion

        #region UnitTypeCache

        /// <summary>
        /// Упаковка коллекции типов юнита и словаря для больстрого поиска чтоб они 
        /// инициализировались единовременно.
        /// </summary>
        public class UnitTypeCache
        {
            /// <summary>
            /// The full list as the server returned it, including any null entries.
            /// </summary>
            public UnitTypeDtoCollection UnitTypeCollection { get; }
            /// <summary>
            /// Lookup by type id, used by UnitsLoadingMethod to attach types to unit DTOs.
            /// </summary>
            public IReadOnlyDictionary<int, UnitTypeDto> UnitTypeById { get; }

            /// <summary>
            /// ReadOnlyDictionary wraps the given dictionary instead of copying it.
            /// GetUnitTypeCache builds a new dictionary for each cache, so nothing else holds that
            /// map afterwards.
            /// </summary>
            public UnitTypeCache(UnitTypeDtoCollection collection, IDictionary<int, UnitTypeDto> unitTypeById)
            {
                UnitTypeCollection = collection;
                UnitTypeById = new ReadOnlyDictionary<int, UnitTypeDto>(unitTypeById);
            }
        }

        #endregion

        /// <summary>
        /// Получить Id юнитов, которые попадают в лицензионный отчет с указанным Id.
        /// </summary>
        public void RequestUnitsLicensedForReport(Guid reportId, Action<ObjectIdsResponse> callback)
        {
            new AsyncWorker<ObjectIdsResponse>(
                () =>
                {
                    try
                    {
                        var repository = GetRepository();
                        // The report Guid becomes the request through a conversion to
                        // ObjectGuidRequest. Failures and a missing repository both give null.
                        return repository?.GetUnitsLicensedForReport((ObjectGuidRequest)reportId);
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                        return null;
                    }
                }, true
            ).GetResult(callback);
        }


        /// <summary>
        /// Получить отключенные юниты
        /// </summary>
        /// <param name="companyId"> ID компании, за которую осуществляется вход на сервер </param>
        /// <param name="callback">Callback с отключенными юнитами</param>
        public void RequestUnpluggedUnits(int companyId, Action<UnitDtoCollection> callback)
        {
            // Asks for the count of unplugged units and then fetches all of them in one request
            // from offset 0. The callback never receives null.
            new AsyncWorker<UnitDtoCollection>(
                () =>
                {
                    try
                    {
                        var repository = GetRepository();
                        // A missing repository or a null count response gives a count of 0.
                        var unitsCount = repository?.GetUnpluggedUnitsCount(new ObjectIdRequest(companyId))?.Count ?? 0;

                        // The whole set is taken as one chunk of the full count, not split into
                        // pieces of UnitsChunkSize.
                        var unplugList = GetRepository()?.GetUnpluggedUnits(new ObjectRelatedChunkRequest(companyId, 0, unitsCount));
                        if (unplugList == null)
                        {
                            unplugList = new UnitDtoCollection()
                            {
                                Units = new UnitDto[0]
                            };
                        }

                        return unplugList;
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                        return new UnitDtoCollection() { Units = new UnitDto[0] };
                    }
                }, true
            ).GetResult(callback);
        }

        /// <summary>
        /// Synchronous and without exception handling. It returns null when no repository is
        /// available.
        /// </summary>
        public ObjectOperationResponse AssignScopes(ObjectScopesAssignment assignment)
        {
            var response = GetRepository()?.AssignUnitScopes(assignment);
            return response;
        }

        /// <summary>
        /// Loads the scope ids assigned to one unit. On an exception the result has an empty id
        /// array, and with no repository it is null.
        /// </summary>
        public void RequestAssignedScopes(int unitId, Action<AssignedScopesResponse> callback)
        {
            new AsyncWorker<AssignedScopesResponse>(() =>
            {
                try
                {
                    var response = GetRepository()?.GetUnitAssignedScopes(new ObjectIdRequest(unitId));
                    return response;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return new AssignedScopesResponse { AssignedScopes = new int[0] };
                }
            }, true)
            .GetResult(callback);
        }

        /// <summary>
        /// Возвращает историю действий юнита.
        /// </summary>
        /// <param name="unitId">Id юнита</param>
        /// <param name="callback">Метод обратного вызова, в который передаётся история юнита</param>
        public void RequestUnitsHistory(int unitId, Action<UnitHistoryItemDtoCollection> callback)
        {
            // Null when no repository is available, and an empty history collection after an
            // exception.
            new AsyncWorker<UnitHistoryItemDtoCollection>(() =>
            {
                try
                {
                    var history = GetRepository()?.GetUnitHistory(new ObjectIdRequest(unitId));
                    return history;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return new UnitHistoryItemDtoCollection() { UnitHistoryItems = new UnitHistoryItemDto[0] };
                }
            }, true).GetResult(callback);
        }

        /// <summary>
        /// Возвращает заметок юнита
        /// </summary>
        /// <param name="unitId">Id юнита</param>
        /// <param name="callback">Метод обратного вызова, в который передаётся заметки юнита</param>
        public void RequestUnitNotes(int unitId, Action<UnitNoteDtoCollection> callback)
        {
            // Null when no repository is available, and an empty notes collection after an
            // exception.
            new AsyncWorker<UnitNoteDtoCollection>(() =>
            {
                try
                {
                    var notes = GetRepository()?.GetUnitNotes(new ObjectIdRequest(unitId));
                    return notes;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return new UnitNoteDtoCollection() { UnitNotes = new UnitNoteDto[0] };
                }
            }, true).GetResult(callback);
        }

        /// <summary>
        /// Возвращает словарь, который содержит произвольные проверки для полей
        /// ключом является Id области, для которой общие проверки
        /// значением является классы, содержащие необхомиые проверки
        /// </summary>
        /// <param name="assignedScopes">области, назначенные пользователю</param>
        /// <param name="callback">Метод обратного вызова, в который передаётся словарь с проверками</param>
        public Task RequestMasks(int[] assignedScopes, Action<Dictionary<int, FieldValidationCustomData>> callback)
        {
            // Starts the company-level and department-level requests at the same time with the
            // same ids. Department masks win when the same key appears in both. For example,
            // department {5: A} and company {5: B, 7: C} give {5: A, 7: C}.
            var companyMasksTask = CustomDataModel.Instance.GetCustomDataCollection(new CustomDataCollectionRequest
            {
                CustomDataType = FieldValidationIds.FieldValidationCustomTypeId,
                DomainObjectType = CoreDomainObject.Company,
                DomainObjectIds = assignedScopes
            });

            var departmentMasksTask = CustomDataModel.Instance.GetCustomDataCollection(new CustomDataCollectionRequest
            {
                CustomDataType = FieldValidationIds.FieldValidationCustomTypeId,
                DomainObjectType = CoreDomainObject.Department,
                DomainObjectIds = assignedScopes
            });

            // The continuation runs when both requests are done. Reading Result on a faulted
            // request throws an AggregateException, so then the callback is not called and the
            // returned task is faulted.
            return Task.Factory.ContinueWhenAll(new[] { companyMasksTask, departmentMasksTask }, tasks =>
            {
                var companyMasks = GetFieldValidationData(companyMasksTask.Result);
                var masks = GetFieldValidationData(departmentMasksTask.Result);

                companyMasks.ToList()
                    .ForEach(x1 =>
                    {
                        if (!masks.ContainsKey(x1.Key))
                        {
                            masks.Add(x1.Key, x1.Value);
                        }
                    });

                // The callback runs on the continuation's thread, not on the UI thread.
                callback.Invoke(masks);
            });
        }

        /// <summary>
        /// Keys by DomainObjectId, so a later response for the same object overwrites an earlier
        /// one. Responses whose Data is not FieldValidationCustomData are skipped.
        /// </summary>
        private Dictionary<int, FieldValidationCustomData> GetFieldValidationData(CustomDataResponse[] customDatasResponse)
        {
            var result = new Dictionary<int, FieldValidationCustomData>();

            foreach (var customDataResponse in customDatasResponse)
            {
                if (customDataResponse.CustomData.Data != null &&
                    customDataResponse.CustomData.Data is FieldValidationCustomData)
                {
                    result[customDataResponse.CustomData.DomainObjectId] =
                        customDataResponse.CustomData.Data as FieldValidationCustomData;
                }
            }

            return result;
        }

        /// <summary>
        /// The same company and department merge as RequestMasks, with department entries winning,
        /// but it returns whole responses instead of just the validation data.
        /// </summary>
        public Task RequestMasksCustomData(int[] assignedScopes, Action<Dictionary<int, CustomDataResponse>> callback)
        {
            var companyMasksTask = CustomDataModel.Instance.GetCustomDataCollection(new CustomDataCollectionRequest
            {
                CustomDataType = FieldValidationIds.FieldValidationCustomTypeId,
                DomainObjectType = CoreDomainObject.Company,
                DomainObjectIds = assignedScopes
            });

            var departmentMasksTask = CustomDataModel.Instance.GetCustomDataCollection(new CustomDataCollectionRequest
            {
                CustomDataType = FieldValidationIds.FieldValidationCustomTypeId,
                DomainObjectType = CoreDomainObject.Department,
                DomainObjectIds = assignedScopes
            });

            return Task.Factory.ContinueWhenAll(new[] { companyMasksTask, departmentMasksTask }, tasks =>
            {
                var companyMasks = GetCustomDataResponse(companyMasksTask.Result);
                var masks = GetCustomDataResponse(departmentMasksTask.Result);

                companyMasks
                    .ToList()
                    .ForEach(
                        x1 =>
                        {
                            if (!masks.ContainsKey(x1.Key))
                            {
                                masks.Add(x1.Key, x1.Value);
                            }
                        });

                callback.Invoke(masks);
            });
        }

        /// <summary>
        /// Keeps every response, keyed by DomainObjectId, with later duplicates overwriting earlier
        /// ones. Unlike GetFieldValidationData it does not check the Data type.
        /// </summary>
        private Dictionary<int, CustomDataResponse> GetCustomDataResponse(CustomDataResponse[] customDatasResponse)
        {
            var result = new Dictionary<int, CustomDataResponse>();

            foreach (var customDataResponse in customDatasResponse)
            {
                result[customDataResponse.CustomData.DomainObjectId] = customDataResponse;
            }

            return result;
        }

        /// <summary>
        /// Создает заметку юнита
        /// </summary>
        /// <param name="note">Записываемая заметка юнита</param>
        /// <param name="callback">Метод обратного вызова, в который передаётся идентификатор записанной заметки</param>
        public void CreateUnitNote(UnitNoteDto note, Action<UnitNoteDto> callback)
        {
            new AsyncWorker<UnitNoteDto>(() =>
            {
                try
                {
                    // Gets the repository the same way GetRepository does. The result is null on
                    // failure or when there is no repository.
                    var response = RepositoryController.Instance?.GetRepository<IUnitsRepository>()?.CreateUnitNote(note);
                    return response;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return null;
                }
            }, true).GetResult(callback);
        }

        /// <summary>
        /// Определяет, удалось ли записать изменения заметок юнита
        /// </summary>
        /// <param name="note">Записываемая заметка юнита</param>
        /// <param name="callback">Метод обратного вызова, который подтверждает, записана ли заметка юнита</param>
        public void UpdateUnitNote(UnitNoteDto note, Action<ObjectOperationResponse> callback)
        {
            new AsyncWorker<ObjectOperationResponse>(() =>
            {
                try
                {
                    // On an exception the callback gets null, not a response with Result false.
                    var success = RepositoryController.Instance?.GetRepository<IUnitsRepository>()?.UpdateUnitNote(note);
                    return success;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return null;
                }
            }, true).GetResult(callback);
        }

        /// <summary>
        /// Удаляет заметку юнита 
        /// </summary>
        /// <param name="note">Удаляемая заметка юнита</param>
        /// <param name="callback">Метод обратного вызова, подтверждающий удалена ли заметка юнита</param>
        public void DeleteUnitNote(UnitNoteDto note, Action<ObjectOperationResponse> callback)
        {
            new AsyncWorker<ObjectOperationResponse>(() =>
            {
                try
                {
                    // On an exception the callback gets a response with Result false. With no
                    // repository it gets null.
                    var success = RepositoryController.Instance?.GetRepository<IUnitsRepository>()?.DeleteUnitNote(note);
                    return success;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return new ObjectOperationResponse()
                    {
                        Result = false
                    };
                }
            }, true).GetResult(callback);
        }

        /// <summary>
        /// Запросить коллекцию типов юнитов, которые видны пользователю в указанных областях
        /// </summary>
        /// <param name="scopeIds"> Массив Id'шников областей </param>
        /// <param name="callback"> Коллбэк с результатом запроса (<i>UnitTypeDtoCollection - коллекция типов юнитов</i>), null в случае неудачного обмена с сервером </param>
        public void RequestUnitTypes(int[] scopeIds, Action<UnitTypeDtoCollection> callback)
        {
            // Fetches the full type list from the server on every call and does not use the
            // unit-type cache. After an exception it returns an empty collection.
            new AsyncWorker<UnitTypeDtoCollection>(
                () =>
                {
                    try
                    {
                        var collection = GetRepository()?.GetUnitTypes();
                        return collection;
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                        return new UnitTypeDtoCollection { UnitTypes = new UnitTypeDto[0] };
                    }
                }, true
            )
                .GetResult(callback);
        }

        /// <summary>
        /// Запросить обновление информации о объекте юнита (имя, внешний идентификатор, тип юнита или видимые области,
        /// перечисленные через запятую в формате области:'Название',области:'Название')
        /// </summary>
        /// <param name="editedUnit"> Модель юнита </param>
        /// <param name="callback"> Коллбэк с результатом запроса обновления (<i>bool</i> - выполнен или нет), null в случае неудачного обмена с сервером </param>
        public void RequestUpdateUnit(UnitDto editedUnit, Action<ObjectOperationResponse> callback)
        {
            new AsyncWorker<ObjectOperationResponse>(
                () =>
                {
                    try
                    {
                        // Sends the DTO as it is. An exception gives Result false, and a missing
                        // repository gives null.
                        var repository = GetRepository();
                        var response = repository?.UpdateUnit(editedUnit);
                        return response;
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                        return new ObjectOperationResponse() { Result = false };
                    }
                }, true
            )
                .GetResult(callback);
        }

        /// <summary>
        /// The callback gets no result. A failure is only reported to ExceptionPolicy.
        /// </summary>
        public void RequestAssignScopes(ObjectScopesAssignment request, Action callback)
        {
            new AsyncWorker(
                () =>
                {
                    try
                    {
                        var repository = GetRepository();
                        repository?.AssignUnitScopes(request);
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                    }
                }
            )
            .Start(callback);

        }

        /// <summary>
        /// Просить областей юнита
        /// </summary>
        /// <param name="unitIds"> Id юнита </param>
        /// <param name="callback"> Коллбэк с результатом запрошенного списка областей (<i>integer массив Id'шников областей, видимых текущим юнитом</i>), null в случае неудачного обмена с сервером </param>
        public void RequestAssignedScopes(int[] unitIds, Action<AssignedScopesResponse> callback)
        {
            // Loads the scope ids assigned to several units in one request. An exception gives an
            // empty id array.
            new AsyncWorker<AssignedScopesResponse>(
                () =>
                {
                    try
                    {
                        var repository = GetRepository();
                        var response = repository?.GetUnitsAssignedScopes(new ObjectIdsRequest(unitIds));
                        return response;
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                        return new AssignedScopesResponse { AssignedScopes = new int[0] };
                    }

                }, true
            )
            .GetResult(callback);
        }

        /// <summary>
        /// Запросить удаление юнита
        /// </summary>
        /// <param name="unitId"> ID удаляемого юнита </param>
        /// <param name="callback"> Коллбэк с результатом удаления - true, если юнит удален, false если зафиксировано некоторое исключение, либо юнита не существует, либо к нему нет доступа </param>
        public void RequestDeleteUnit(int unitId, Action<bool> callback)
        {
            // True only when a response arrives and its Result is set. A missing repository, a
            // null response and an exception all give false.
            new AsyncWorker<bool>(
                () =>
                {
                    try
                    {
                        var response = GetRepository()?.DeleteUnit(new ObjectIdRequest(unitId));
                        return response != null && response.Result;
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                        return false;
                    }
                }, false
            )
                .GetResult(callback);
        }

        /// <summary>
        /// Запросить удаление юнитов
        /// </summary>
        /// <param name="unitIds"> Массив Id'шников юнитов, которых нужно удалить </param>
        /// <param name="callback"> Коллбэк с результатом удаления - true если операция прошла успешно и false в случае нарушений, все-или-ничего </param>
        public void RequestDeleteUnits(int[] unitIds, Action<bool> callback)
        {
            // The same rules as RequestDeleteUnit, with all ids sent in one request.
            new AsyncWorker<bool>(
                () =>
                {
                    try
                    {
                        var response = GetRepository()?.DeleteUnits(new ObjectIdsRequest(unitIds));
                        return response != null && response.Result;
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                        return false;
                    }
                }, false
            )
                .GetResult(callback);
        }

        /// <summary>
        /// Запросить создание нового юнита
        /// </summary>
        /// <param name="newUnit"> Модель юнита </param>
        /// <param name="callback"> Коллбэк с результатом операции (<i>bool</i> - была создана или нет), null в случае неудачного обмена с сервером </param>
        public void RequestCreateUnit(UnitDto newUnit, Action<ObjectIdResponse> callback)
        {
            // An exception gives a response with Result false. A missing repository gives null.
            new AsyncWorker<ObjectIdResponse>(
                () =>
                {
                    try
                    {
                        var repository = GetRepository();
                        var response = repository?.CreateUnit(newUnit);
                        return response;
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);

                        return new ObjectIdResponse() { Result = false };
                    }
                }, true
            )
                .GetResult(callback);
        }

        /// <summary>
        /// Глубокое клонирование списка групп, сохраняющее структуру ссылок
        /// между одинаковыми юнитами в разных группах.
        /// </summary>
        private static UnitGroupViewModel[] GetUnitsGroupsClone(UnitGroupViewModel[] originalGroups)
        {
            // Clones the group tree and rebuilds each group's units from a single set of clones of
            // the all group's units, which is always taken from the first entry. For example, if
            // the all group holds units 1, 2 and 3 and group A holds 2 and 3, three clones are
            // made and A gets the clones of 2 and 3, the same objects the all group holds. Units
            // that are not in the all group are dropped from the other groups.
            if (originalGroups == null)
            {
                return null;
            }

            var sourceGroupsByNewIds = new Dictionary<Guid, UnitGroupViewModel>();
            var newGroups = new List<UnitGroupViewModel>(originalGroups.Length);
            foreach (var group in originalGroups)
            {
                if (group == null)
                {
                    continue;
                }
                // The source is keyed by its Id, and it is found again through the clone's Id
                // further down.
                sourceGroupsByNewIds[group.Id] = group;
                var newGroup = group.Clone(false);
                newGroups.Add(newGroup);
            }

            // If the first source entry is null, the clones come back without their unit lists
            // being rebuilt.
            var allGroup = originalGroups.Length > 0 ? originalGroups[0] : null;
            if (allGroup == null)
            {
                return newGroups.ToArray();
            }
            var newAllGroup = newGroups.Count > 0 ? newGroups[0] : null;
            if (newAllGroup == null)
            {
                return newGroups.ToArray();
            }
            // Duplicate unit ids in the all group collapse into one clone.
            var translatedAllGroupUnits = new Dictionary<int, UnitViewModel>();
            foreach (var unit in allGroup.Units)
            {
                if (unit != null)
                {
                    translatedAllGroupUnits[unit.UnitId] = unit.Clone();
                }
            }
            // The cloned all group gets exactly one clone per distinct unit id.
            newAllGroup.Units = new ObservableCollection<UnitViewModel>(translatedAllGroupUnits.Values);
            foreach (var newGroup in newGroups)
            {
                // Every clone, including the all group, gets its list rebuilt from the shared
                // clones, in the source group's order.
                if (newGroup != null && sourceGroupsByNewIds.TryGetValue(newGroup.Id, out var sourceGroup) && sourceGroup != null)
                {
                    var newGroupUnits = new List<UnitViewModel>(sourceGroup.Units.Count);
                    foreach (var unit in sourceGroup.Units)
                    {
                        UnitViewModel copyUnit;
                        if (unit != null && translatedAllGroupUnits.TryGetValue(unit.UnitId, out copyUnit))
                        {
                            newGroupUnits.Add(copyUnit);
                        }
                    }
                    newGroup.Units = new ObservableCollection<UnitViewModel>(newGroupUnits);
                }
            }
            return newGroups.ToArray();
        }



        /// <summary>
        /// Обновить дерево юнитов,
        /// пока не проверять время жизни юнита и снимка заполнения данных запроса
        /// </summary>
        /// <param name="loadedCallback"> Метод обратного вызова, которой вызовется после загрузки юнитов </param>
        public void GetUnitGroups(Action<UnitGroupViewModel[]> loadedCallback)
        {
            // Runs on the thread pool. If the cache is filled it returns a clone. Otherwise it
            // migrates the login settings, loads everything from the server, and stores the
            // result. The groups are then handed to the callback on the UI thread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var resultGroups = new UnitGroupViewModel[0];

                    // The lock is held for the whole load, so a second caller waits and then finds
                    // the cache filled.
                    lock (_clientUnitCacheLocker)
                    {
                        if (_clientUnitCache.IsFilled)
                        {
                            // Callers get a clone, so UI edits do not change the cached objects.
                            resultGroups = GetUnitsGroupsClone(_clientUnitCache.Groups);
                        }
                        else
                        {
                            var finishEvent = new ManualResetEvent(false);
                            // The isOk flag is ignored, so loading goes ahead even when saving the
                            // migrated settings did not succeed.
                            ProcessUnitGroupsOnLogin(isOk =>
                            {
                                // Passes true so that unit ids and DTOs come from the server.
                                // Units already edited in ChangedUnits are reused instead of being
                                // replaced.
                                StartUnitLoadingProcess(true, _clientUnitCache.ChangedUnits, _clientUnitCache.Units, (groups, units) =>
                                {
                                    _clientUnitCache.Update(groups, units);
                                    // On a fresh load the caller gets the same group objects that
                                    // were stored in the cache, because Update copies only the
                                    // array. Later calls get clones.
                                    resultGroups = groups;
                                    finishEvent.Set();
                                });
                            });
                            // The worker thread blocks here, still holding the cache lock, until
                            // the load callback sets the event.
                            finishEvent.WaitOne();
                            finishEvent.Close();
                        }
                    }

                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        try
                        {
                            // The callback runs inside a try block on the UI thread, so its own
                            // exceptions are reported instead of escaping the dispatcher.
                            loadedCallback?.Invoke(resultGroups);
                        }
                        catch (Exception exception)
                        {
                            ExceptionPolicy.Instance?.HandleException(exception);
                        }
                    });
                }
                catch (Exception exception)
                {
                    // Errors before dispatch are only logged, and loadedCallback is not called.
                    LogManager.ExceptionLog?.Error(exception);
                }
            });
        }

        /// <summary>
        /// Принудительно обновить кэш данных юнитов
        /// </summary>
        public Task ForceUpdateUnitCache()
        {
            // Rebuilds the groups from current settings but reuses the cached unit ids and DTOs
            // instead of asking the server for them. It does not run the login settings migration.
            // With an empty cache the result is a single empty all group.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    lock (_clientUnitCacheLocker)
                    {
                        var finishEvent = new ManualResetEvent(false);

                        // Passes false so that RequestUnitGroups takes ids from the cached Units
                        // and FillUnitGroups takes DTOs from them.
                        StartUnitLoadingProcess(
                            false,
                            _clientUnitCache.ChangedUnits, 
                            _clientUnitCache.Units,
                            (groups, units) =>
                        {
                            _clientUnitCache.Update(groups, units);
                            finishEvent.Set();
                        });
                        // Waits while holding the cache lock until the rebuilt groups have been
                        // stored.
                        finishEvent.WaitOne();
                        finishEvent.Close();
                    }
                }
                catch (Exception exception)
                {
                    LogManager.ExceptionLog?.Error(exception);
                }
            });
        }

        /// <summary>
        /// Passes the request on and turns a synchronous exception into a callback with empty
        /// groups and units, so a waiting caller is always released.
        /// </summary>
        private void StartUnitLoadingProcess(
            bool loadUnitsFromServer,
            Dictionary<int, UnitViewModel> changedUnits, 
            Dictionary<int, UnitViewModel> oldUnits,
            Action<UnitGroupViewModel[], Dictionary<int, UnitViewModel>> loadedCallback)
        {
            try
            {
                RequestUnitGroups(loadUnitsFromServer, changedUnits, oldUnits, loadedCallback);
            }
            catch (Exception exception)
            {
                LogManager.ExceptionLog?.Error(exception);
                loadedCallback?.Invoke(new UnitGroupViewModel[0], new Dictionary<int, UnitViewModel>());
            }
        }

        /// <summary>
        /// Принудительно очистить кэш данных юнитов
        /// </summary>
        public Task ClearUnitCache()
        {
            // Runs in the background. Clearing under the lock makes the next GetUnitGroups do a
            // full server load and drops any kept edits.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    lock (_clientUnitCacheLocker)
                    {
                        _clientUnitCache.Clear();
                    }
                }
                catch (Exception exception)
                {
                    LogManager.ExceptionLog?.Error(exception);
                }
            });
        }

        /// <summary>
        /// В кеш группы юнитов, полученный от
        /// </summary>
        private void ProcessUnitGroupsOnLogin(Action<bool> callback)
        {
            // Reads four settings and brings the stored groups into a single id scheme. The legacy
            // all-group id is dropped, and custom groups without an int-based Guid get new
            // negative int-based ids. A map from old to new ids is then used to rewrite the icon
            // and grid settings. Only the settings that actually changed are saved before the
            // callback runs.
            SettingsController.Instance.GetSettings<UnitGroupsSetting, UnitGroupSourceSetting, Settings.IconSettings.IconsSetting, GridProfilesSetting>(
                (unitGroupsSetting, unitGroupSourceSetting, iconSetting, gridProfilesSetting) =>
                {
                    var isGroupSourceSettingsChanged = false;
                    var isUnitGroupsSettingsChanged = false;
                    var isUnitIconSettingsChanged = false;
                    var isGridProfileSettingsChanged = false;
                    var groupIdMap = new Dictionary<Guid, Guid>();
                    IconsSetting newIconSetting = null;
                    GridProfilesSetting gridGroupSettings = null;
                    // Tracks the lowest negative group id found so far, and new ids are given out
                    // below it. For example, existing ids -1 and -3 give -3, and two custom groups
                    // then become -4 and -5.
                    var nextIdNumber = 0;

                    // A missing setting is replaced with a default and marked changed, so it gets
                    // saved.
                    if (unitGroupsSetting == null)
                    {
                        isUnitGroupsSettingsChanged = true;
                        unitGroupsSetting = new UnitGroupsSetting();
                    }


                    // A missing group source setting is also created and marked for saving.
                    if (unitGroupSourceSetting == null)
                    {
                        isGroupSourceSettingsChanged = true;
                        unitGroupSourceSetting = new UnitGroupSourceSetting();
                    }

                    // A default groups setting forces the server source and marks the first switch
                    // as already handled, so the group-clearing step below does not fire for it.
                    if (unitGroupsSetting.IsDefault)
                    {
                        unitGroupSourceSetting = new UnitGroupSourceSetting()
                        {
                            UnitGroupSource = UnitGroupSource.Server,
                            FirstChangeToServerHandled = true
                        };
                        isGroupSourceSettingsChanged = true;
                    }

                    // Holds the groups to be saved. Only kept negative int-based groups and
                    // renumbered custom groups end up here.
                    var groupsList = new List<UnitGroupInfo>(unitGroupsSetting.Groups?.Length ?? 0);

                    //формирование словаря эквивалентности старого и нового id групп

                    groupIdMap[UnitGroupInfo.LegacyAllGroupId] = UnitGroupInfo.AllGroupId;

                    if (unitGroupsSetting.Groups != null)
                    {
                        var custumGroups = new List<UnitGroupInfo>(unitGroupsSetting.Groups.Length);

                        foreach (var group in unitGroupsSetting.Groups ?? new UnitGroupInfo[0])
                        {
                            if (group == null)
                            {
                                continue;
                            }

                            // The legacy all group is left out, and the change flag makes sure the
                            // rewritten setting is saved without it.
                            if (group.Id == UnitGroupInfo.LegacyAllGroupId)
                            {
                                isUnitGroupsSettingsChanged = true;
                            }
                            else if (UnitGroupIdConverter.IsGuidBasedOnInt(group.Id))
                            {
                                var groupId = UnitGroupIdConverter.GuidToInt(group.Id);
                                // Only negative int-based ids are kept. Non-negative int-based ids
                                // are neither kept nor flagged as a change.
                                if (groupId < 0)
                                {
                                    if (groupId < nextIdNumber)
                                    {
                                        nextIdNumber = groupId;
                                    }
                                    groupsList.Add(group);
                                }
                            }
                            else
                            {
                                custumGroups.Add(group);
                            }
                        }

                        foreach (var group in custumGroups)
                        {
                            if (group == null)
                            {
                                continue;
                            }
                            isUnitGroupsSettingsChanged = true;
                            // Decrementing before use makes each new id one below the lowest id
                            // assigned so far.
                            nextIdNumber--;
                            var newGroupId = UnitGroupIdConverter.IntToGuid(nextIdNumber);
                            var newGroup = new UnitGroupInfo
                            {
                                Id = newGroupId,
                                UnitIds = group.UnitIds,
                                GroupName = group.GroupName
                            };
                            // Records the rename, so icon and grid entries that point to the old
                            // id can follow the group.
                            groupIdMap[group.Id] = newGroupId;
                            groupsList.Add(newGroup);
                        }
                    }

                    // The first time the source is found set to server, all custom groups are
                    // dropped, and both settings are marked so the switch is saved only once.
                    if (!unitGroupSourceSetting.FirstChangeToServerHandled && unitGroupSourceSetting.UnitGroupSource == UnitGroupSource.Server)
                    {
                        groupsList.Clear();
                        unitGroupSourceSetting.FirstChangeToServerHandled = true;
                        isUnitGroupsSettingsChanged = true;
                        isGroupSourceSettingsChanged = true;
                    }

                    // Published before any save, so RequestUnitGroups can read it even if the save
                    // callback arrives later.
                    _unitGroupSourceSetting = unitGroupSourceSetting;

                    // Only icon maps whose group id is in groupIdMap are carried over, with the
                    // new id. The rewritten setting is saved only if at least one map was carried
                    // over.
                    if (iconSetting != null)
                    {
                        //формирование новых Id у UnitGroupIconSetMaps

                        var newGroupIconMaps = new List<GroupIconSetMap>(iconSetting.GroupIconSetMaps?.Length ?? 0);

                        foreach (var map in iconSetting.GroupIconSetMaps ?? new GroupIconSetMap[0])
                        {
                            if (map == null)
                            {
                                continue;
                            }

                            // Maps for groups that were neither renamed nor the legacy all group
                            // are left out of the rewritten list.
                            if (!groupIdMap.TryGetValue(map.GroupId, out var newGroupId)) continue;

                            var newMap = new GroupIconSetMap(newGroupId, map.UnitIconSetId);
                            newGroupIconMaps.Add(newMap);
                            isUnitIconSettingsChanged = true;
                        }

                        newIconSetting = new IconsSetting
                        {
                            UnitIconSets = iconSetting.UnitIconSets,
                            CustomIcons = iconSetting.CustomIcons,
                            UnitIconSetsMaps = iconSetting.UnitIconSetsMaps,
                            GroupIconSetMaps = newGroupIconMaps.ToArray()
                        };
                    }

                    // Grid settings are rewritten the same way: only entries whose group id is in
                    // groupIdMap are carried over, with their new id.
                    if (gridProfilesSetting != null)
                    {
                        Guid? newSelectedGroupId = null;
                        var newGridSettings = new List<GridGroupSettings>(gridProfilesSetting.GroupSettings?.Length ?? 0);
                        var newGridProfiles = new List<GridGroupProfileMap>(gridProfilesSetting.GroupProfileMaps?.Length ?? 0);

                        // The selected group is kept only if its id is mapped. Otherwise the new
                        // setting has no selected group.
                        if (gridProfilesSetting.SelectedGroupId != null)
                        {
                            if (groupIdMap.TryGetValue(gridProfilesSetting.SelectedGroupId.Value, out var newSelectedGroup))
                            {
                                newSelectedGroupId = newSelectedGroup;
                                isGridProfileSettingsChanged = true;
                            }
                        }

                        foreach (var gridSettings in gridProfilesSetting.GroupSettings ?? new GridGroupSettings[0])
                        {
                            if (gridSettings == null || !groupIdMap.TryGetValue(gridSettings.GroupId, out var newGroupId)) continue;

                            var newMap = new GridGroupSettings(newGroupId, gridSettings.AutoUpdatePeriod);
                            newGridSettings.Add(newMap);
                            isGridProfileSettingsChanged = true;
                        }

                        foreach (var gridProfileMap in gridProfilesSetting.GroupProfileMaps ?? new GridGroupProfileMap[0])
                        {
                            if (gridProfileMap == null || !groupIdMap.TryGetValue(gridProfileMap.GroupId, out var newGroupId)) continue;

                            var newMap = new GridGroupProfileMap(newGroupId, gridProfileMap.ProfileId);
                            newGridProfiles.Add(newMap);
                            isGridProfileSettingsChanged = true;
                        }

                        gridGroupSettings = new GridProfilesSetting
                        {
                            GroupSettings = newGridSettings.ToArray(),
                            GroupProfileMaps = newGridProfiles.ToArray(),
                            SelectedGroupId = newSelectedGroupId,
                            Profiles = gridProfilesSetting.Profiles,
                            SensorAvailableColumns = gridProfilesSetting.SensorAvailableColumns
                        };
                    }

                    // Capacity four, one slot for each setting that may be rewritten.
                    var settingsList = new List<ISetting>(4);
                    if (isUnitGroupsSettingsChanged)
                    {
                        // Rebuilt from groupsList, keeping the IsDefault flag of the setting that
                        // was read.
                        var setting = new UnitGroupsSetting(groupsList) { IsDefault = unitGroupsSetting.IsDefault };
                        settingsList.Add(setting);
                    }
                    if (isGroupSourceSettingsChanged)
                    {
                        settingsList.Add(unitGroupSourceSetting);
                    }
                    if (isUnitIconSettingsChanged)
                    {
                        settingsList.Add(newIconSetting);
                    }
                    if (isGridProfileSettingsChanged)
                    {
                        settingsList.Add(gridGroupSettings);
                    }
                    if (settingsList.Count > 0)
                    {
                        // The save result goes straight to the callback. If nothing changed, the
                        // callback gets true without a save.
                        SettingsController.Instance.SaveSettings(settingsList.ToArray(), callback);
                    }
                    else
                    {
                        callback(true);
                    }
                });

        }

        /// <summary>
        /// Запросить юнитов и группы юнитов
        /// </summary>
        private void RequestUnitGroups(
            bool loadUnitsFromServer,
            Dictionary<int, UnitViewModel> changedUnits,
            Dictionary<int, UnitViewModel> oldUnits, 
            Action<UnitGroupViewModel[], Dictionary<int, UnitViewModel>> loadedCallback)
        {
            // Reads three settings, then does the actual build on the thread pool. Every path ends
            // by calling loadedCallback, either with the built groups or with empty ones.
            SettingsController.Instance.GetSettings<UnitGroupsSetting, IconsSetting, Settings.ViewSetting>((unitGroupsSetting,  iconsSetting, viewSettings) =>
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        if (unitGroupsSetting == null)
                        {
                            unitGroupsSetting = new UnitGroupsSetting();
                            LogManager.ExceptionLog?.Error("UnitsModel: пришли кривые или пустые настройки групп.");
                        }

                        if (iconsSetting == null)
                        {
                            iconsSetting = new IconsSetting();
                            LogManager.ExceptionLog?.Error("UnitsModel: пришли кривые или пустые настройки иконок.");
                        }

                        // Takes one copy of the field, so a logout during the build does not
                        // switch the source halfway through.
                        var unitGroupSourceSettings = _unitGroupSourceSetting;
                        if (unitGroupSourceSettings == null)
                        {
                            unitGroupSourceSettings = new UnitGroupSourceSetting();
                            LogManager.ExceptionLog?.Error("UnitsModel: при логине UnitGroupSourceSetting не был задан.");
                        }

                        int[] unitsIds;
                        if (loadUnitsFromServer)
                        {
                            // With no ids from the server, the callback gets empty groups and the
                            // build stops.
                            var ids = GetRepository()?.GetAllUnitsIds();
                            if (ids?.Ids == null || ids.Ids.Length == 0)
                            {
                                loadedCallback?.Invoke(new UnitGroupViewModel[0], new Dictionary<int, UnitViewModel>());
                                //Исключительная ситуация. Если все умерло или никаких юнитов пока нет.
                                return;
                            }

                            unitsIds = ids.Ids;
                        }
                        else
                        {
                            // Without a server load, the ids come from the cached Units. This
                            // makes ForceUpdateUnitCache work only with units that are already
                            // known.
                            unitsIds = oldUnits != null ?
                                oldUnits.Select(unit => unit.Key).ToArray() :
                                new int[0];
                        }

                        // Custom groups are sorted by name, and any stored entry with the
                        // all-group id is left out, because the all group is built separately.
                        var customGroups = unitGroupsSetting.Groups
                            ?.Where(x => x != null && x.Id != UnitGroupInfo.AllGroupId)
                            .OrderBy(x => x.GroupName)
                            .ToList();

                        if (customGroups == null)
                        {
                            customGroups = new List<UnitGroupInfo>();
                        }

                        List<UnitGroupInfo> unitGroups;

                        // With the server source, groups made from scopes, already sorted by name,
                        // come before the user's custom groups.
                        if (unitGroupSourceSettings.UnitGroupSource == UnitGroupSource.Server)
                        {
                            var groupsFromServer = CreateGroupsFromServer();
                            unitGroups = new List<UnitGroupInfo>(groupsFromServer.Count + customGroups.Count);
                            unitGroups.AddRange(groupsFromServer);
                            unitGroups.AddRange(customGroups);
                        }
                        else
                        {
                            unitGroups = customGroups;
                        }

                        var translatedUnits = new Dictionary<int, UnitViewModel>(unitsIds.Length);
                        var units = new List<UnitViewModel>(unitsIds.Length);
                        foreach (var unitId in unitsIds)
                        {
                            // An edited unit is reused as the same instance, so its edits survive
                            // the rebuild. Every other id gets a fresh view model.
                            if (changedUnits == null || !changedUnits.TryGetValue(unitId, out var currentUnit) || currentUnit == null)
                            {
                                currentUnit = new UnitViewModel(unitId);
                            }

                            // If an id repeats, the dictionary keeps one entry but the list keeps
                            // both.
                            translatedUnits[currentUnit.UnitId] = currentUnit;
                            units.Add(currentUnit);
                        }

                        // The all group always comes first. FillUnitGroups and GetUnitsGroupsClone
                        // both read the first entry as the all group.
                        var allUnitViewModel = new UnitGroupViewModel(Properties.Resources.Units_GroupAllName, UnitGroupInfo.AllGroupId);

                        allUnitViewModel.Units = new ObservableCollection<UnitViewModel>(units);

                        var unitGroupViewModels = new List<UnitGroupViewModel>(unitGroups.Count + 1) { allUnitViewModel };
                        foreach (var unitGroup in unitGroups)
                        {
                            var viewModel = new UnitGroupViewModel(unitGroup);

                            // Group members whose ids are not among the loaded units are skipped.
                            foreach (var id in unitGroup.UnitIds)
                            {
                                if (translatedUnits.TryGetValue(id, out var unit))
                                {
                                    viewModel.Units.Add(unit);
                                }
                            }
                            unitGroupViewModels.Add(viewModel);
                        }

                        foreach (var group in unitGroupViewModels)
                        {
                            // Each group gets the icon set mapped to its id. Groups without a map,
                            // or all groups when there are no maps, get the default set.
                            if (iconsSetting.GroupIconSetMaps == null || iconsSetting.GroupIconSetMaps.Length == 0)
                            {
                                group.UnitIconSetId = UnitIconSet.DefaultIconSetId;
                            }
                            else
                            {
                                var groupIconSetMap = iconsSetting.GroupIconSetMaps.FirstOrDefault(item => item != null && group != null && item.GroupId == group.Id);

                                group.UnitIconSetId = groupIconSetMap == null ? UnitIconSet.DefaultIconSetId : groupIconSetMap.UnitIconSetId;
                            }
                        }
                        // Icon sets are applied once for every unit, before the DTOs are filled.
                        SetupIconSets(units, (IconSize)viewSettings.IconsGlobalScale, iconsSetting);
                        FillUnitGroups(loadUnitsFromServer, changedUnits, oldUnits, unitGroupViewModels, translatedUnits, loadedCallback);
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance.HandleException(exception);
                        loadedCallback?.Invoke(new UnitGroupViewModel[0], new Dictionary<int, UnitViewModel>());
                    }
                });
            });
        }

        /// <summary>
        /// Turns each non-root scope that has units into a group. The group id comes from the scope
        /// id, and the groups are sorted by name.
        /// </summary>
        private List<UnitGroupInfo> CreateGroupsFromServer()
        {
            var unitGroups = new List<UnitGroupInfo>();
            var repository = GetRepository();
            // Asks for the root scope, whose answer lists each scope with its unit ids.
            var scopeUnitIds = repository?.GetScopeUnitIds(new ObjectIdRequest(RootScopeId));
            if (scopeUnitIds?.Scopes != null)
            {
                foreach (var scope in scopeUnitIds.Scopes)
                {
                    // Scopes that are empty and the root scope itself get no group.
                    if (scope?.UnitIds != null && scope.UnitIds.Length != 0 && scope.ScopeId != RootScopeId)
                    {
                        var group = new List<int>(scope.UnitIds.Length);
                        foreach (var unitId in scope.UnitIds)
                        {
                            group.Add(unitId);
                        }
                        var unitGroup = new UnitGroupInfo
                        {
                            Id = UnitGroupIdConverter.IntToGuid(scope.ScopeId),
                            GroupName = scope.Name,
                            UnitIds = group.ToArray()
                        };
                        unitGroups.Add(unitGroup);
                    }
                }
            }
            return unitGroups.OrderBy(group => group?.GroupName).ToList();
        }

        /// <summary>
        /// Does nothing when no icon setting is given.
        /// </summary>
        public void SetupIconSets(List<UnitViewModel> units, IconSize globalScale, IconsSetting iconsSetting)
        {
            if (iconsSetting != null)
            {
                ApplyIconSets(units, globalScale, iconsSetting);
            }
        }

        /// <summary>
        /// Gives each unit the icon set from its own map. If that set is missing, or the unit has
        /// no map, it uses the default set. If neither exists, the unit keeps its current set.
        /// </summary>
        private static void ApplyIconSets(IEnumerable<UnitViewModel> units, IconSize globalScale, IconsSetting iconsSetting)
        {
            if (units == null)
                return;

            // Builds a lookup of the available sets for the given scale. When that lookup is null,
            // no unit is changed.
            var newIconSets = UnitIconSetHelper.GetIconSets(iconsSetting, globalScale)?
                .ToDictionary(iconSet => iconSet?.Id, iconSet => iconSet);

            if (newIconSets == null)
                return;

            var unitIconMaps = new Dictionary<int, UnitIconSetMap>(iconsSetting?.UnitIconSetsMaps?.Length ?? 0);
            foreach (var iconMap in iconsSetting?.UnitIconSetsMaps ?? new UnitIconSetMap[0])
            {
                // If a unit appears in more than one map, the last map wins.
                unitIconMaps[iconMap.UnitId] = iconMap;
            }

            foreach (var unit in units)
            {
                if (unit == null)
                    continue;

                if (unitIconMaps.TryGetValue(unit.UnitId, out var iconSetMap))
                {
                    if (newIconSets.TryGetValue(iconSetMap.UnitIconSetId, out var unitIconSet))
                    {
                        unit.UnitIconSet = unitIconSet;
                    }
                    else if (newIconSets.TryGetValue(UnitIconSet.DefaultIconSetId, out unitIconSet))
                    {
                        unit.UnitIconSet = unitIconSet;
                    }
                }
                else
                {
                    if (newIconSets.TryGetValue(UnitIconSet.DefaultIconSetId, out var unitIconSet))
                    {
                        unit.UnitIconSet = unitIconSet;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the DTOs of the already-built view models in chunks, sized by the all group's unit
        /// count. It then sorts every group and hands the groups and units to loadedCallback.
        /// </summary>
        private static void FillUnitGroups(
            bool loadUnitsFromServer,
            Dictionary<int, UnitViewModel> changedUnits,
            Dictionary<int, UnitViewModel> oldUnits, 
            List<UnitGroupViewModel> unitGroups,
            Dictionary<int, UnitViewModel> units,
            Action<UnitGroupViewModel[], Dictionary<int, UnitViewModel>> loadedCallback)
        {
            try
            {
                // RequestUnitGroups always puts the all group first, so the list from there is
                // never empty here.
                var unitGroup = unitGroups?.FirstOrDefault();
                if (unitGroup == null)
                {
                    return;
                }
                var count = unitGroup.Units.Count;
                var counter = 0;
                while (counter < count)
                {
                    // For example, with 25000 units the chunks are 10000, 10000 and 5000.
                    int iCount = count < counter + UnitsChunkSize ? count - counter : UnitsChunkSize;
                    int startingWith = counter;
                    UnitDto[] unitsChunk;
                    if (loadUnitsFromServer)
                    {
                        // Chunks are taken by offset from the server's full unit list. An empty
                        // chunk ends the whole load with empty groups.
                        var response = GetRepository()?.GetAllUnits(new ObjectChunkRequest(startingWith, iCount));
                        if (response?.Units == null || response.Units.Length == 0)
                        {
                            loadedCallback?.Invoke(new UnitGroupViewModel[0], new Dictionary<int, UnitViewModel>());
                            return;
                        }

                        unitsChunk = response.Units;
                    }
                    else
                    {
                        // On the cached path, DTOs are read in the enumeration order of the cached
                        // Units, skipping null view models. The sequence is enumerated again for
                        // every chunk.
                        unitsChunk = oldUnits?
                            .Select(unit => unit.Value).Where(unit => unit != null).Select(unit => unit.Unit).Skip(counter).Take(iCount).ToArray() ??
                            new UnitDto[0];
                    }

                    // DTOs are matched to view models by UnitId, not by position. Units found in
                    // changedUnits keep their edited data. When changedUnits is null, no DTO is
                    // assigned.
                    if (changedUnits != null)
                    {
                        foreach (var unit in unitsChunk)
                        {
                            if (unit != null && !changedUnits.ContainsKey(unit.UnitId) && units != null && units.TryGetValue(unit.UnitId, out var viewModel))
                            {
                                viewModel.Unit = unit;
                            }
                        }
                    }

                    // Moves on by the chunk size, so the loop makes one request per chunk.
                    counter += iCount;
                }

                foreach (var group in unitGroups)
                {
                    if (group != null)
                    {
                        // Sorting runs after all DTOs are assigned, and the result replaces each
                        // group's collection with a new one.
                        group.Units = new ObservableCollection<UnitViewModel>(group.Units
                            .OrderBy(unit => unit?.Name));
                    }
                }

                // The units dictionary is handed over as the cache's new Units.
                loadedCallback?.Invoke(unitGroups.ToArray(), units);
            }
            catch (Exception exception)
            {
                // Any exception in the fill step still calls the callback with empty results, so a
                // waiting GetUnitGroups is released.
                ExceptionPolicy.Instance.HandleException(exception);
                loadedCallback?.Invoke(new UnitGroupViewModel[0], new Dictionary<int, UnitViewModel>());
            }
        }

        /// <summary>
        /// Попытаться найти юнита среди ранее загруженных и обновить его данные.
        /// </summary>
        public bool TryGetUnit(int unitId, out UnitViewModel unit)
        {
            // Looks only in the client cache under its lock and gives back a clone. It returns
            // false when the cache has not been filled.
            lock (_clientUnitCacheLocker)
            {
                return _clientUnitCache.TryGetUnit(unitId, out unit);
            }
        }

        /// <summary>
        /// Запросить количество юнитов доступных в областях, которые видно текущему профилю.
        /// Синхронный метод для начальной инициализации.
        /// Вызывать его в фоне.
        /// </summary>
        /// <returns>
        /// Абстракция на ответ.
        /// </returns>
        public Task<UnitsCountInfo> RequestAvailableScopesUnitsCountInfo()
        {
            // Runs on the thread pool. Null means no repository or a reported exception.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var repository = RepositoryController.Instance?.GetRepository<IUnitsRepository>();
                    return repository?.GetAvailableScopesUnitsCountInfo();
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return null;
                }
            });
        }

        /// <summary>
        /// Лениво получить количество юнитов, доступных пользователю незое, с удобной структурой для комбобокса,
        /// выбирающего область юнитов.
        /// </summary>
        /// <param name="loadedCallback"> Метод обратного вызова при получении данных </param>
        public void RequestAvailableScopesAndUnitsCount(Action<IReadOnlyList<ScopeUnitsCountViewModel>> loadedCallback)
        {
            // Waits up to 30 seconds for the scope cache. After a timeout the callback still runs,
            // with whatever list has been published, which may be null.
            Task.Factory.StartNew(() =>
            {
                _scopesUnitCacheFilled.WaitOne(TimeSpan.FromSeconds(30));
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    try
                    {
                        loadedCallback?.Invoke(_scopesUnitsCount);
                    }
                    catch (Exception exception)
                    {
                        ExceptionPolicy.Instance?.HandleException(exception);
                    }
                });
            });
        }

        /// <summary>
        /// Получить имя области по ее ID.
        /// Если область пропала/неактуальна/отключена, то вернуть нужно false, а name = null.
        /// Данный метод обращается не к серверу, а к кэшу, который заполняется ленивым запросом при логине.
        /// </summary>
        /// <returns>
        /// True - если название найдено
        /// False - если нет.
        /// </returns>
        public bool TryGetScopeName(int scopeId, out string name)
        {
            name = null;
            // Looks only in the published cache. Before LoadScopesUnitsCountCache has succeeded it
            // returns false for every id.
            return _scopeNames.TryGetValue(scopeId, out name);
        }

        /// <summary>
        /// Заполнить кэши юнитов, экземпляр. Кэш заполняется в фоне после логина.
        /// Обратившись к этому свойству поток(UI или иной) будет синхронизирован с фоном,
        /// однако создание экземпляра не будет блокировать UI.
        /// </summary>
        public void LoadScopesUnitsCountCache()
        {
            // Loads the scope unit counts, puts the root scope first, moves scopes whose parent is
            // unknown under the root, and publishes the names and the list. Then it signals the
            // event. When it fails, the event stays unsignalled.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var repository = RepositoryController.Instance?.GetRepository<IUnitsRepository>();
                    var scopeUnitsCount = repository?.GetAvailableScopesUnitsCount();
                    var units = Properties.Resources.Units_GroupAllName;
                    // The root scope is always named with the all-units resource, whatever name
                    // the server gives it.
                    var scopeNames = new Dictionary<int, string> { [RootScopeId] = units };
                    var scopes = new List<ScopeUnitsCountViewModel>(scopeUnitsCount?.Scopes?.Count ?? 0)
                    {
                        new ScopeUnitsCountViewModel(RootScopeId, units, null, 0)
                    };
                    // Takes the count from the server's root entry, and stays null if that entry
                    // is missing.
                    int? rootUnitCount = null;
                    if (scopeUnitsCount?.Scopes != null)
                    {
                        foreach (var scope in scopeUnitsCount.Scopes)
                        {
                            if(scope == null)
                                continue;
                            if (scope.ScopeId == RootScopeId)
                            {
                                rootUnitCount = scope.UnitsCount;
                            }
                            else
                            {
                                scopes.Add(new ScopeUnitsCountViewModel(scope));
                                scopeNames[scope.ScopeId] = scope.ScopeName;
                            }
                        }
                        // A scope keeps its parent only if that parent is the root or a scope in
                        // the list. Any other parent, or none, is replaced by the root. For
                        // example, scope 7 with parent 3, where 3 is not listed, is moved under 1.
                        for (int i = 0; i < scopes.Count; i++)
                        {
                            ScopeUnitsCountViewModel scope = scopes[i];
                            if(scope == null || scope.ScopeId == RootScopeId)
                                continue;

                            if (scope.ParentId != null && scope.ParentId != RootScopeId && scopeNames.ContainsKey(scope.ParentId.Value))
                            {
                                continue;
                            }

                            if (scope.ParentId != RootScopeId)
                            {
                                scopes[i] = new ScopeUnitsCountViewModel(scope.ScopeId, scope.ScopeName, RootScopeId, scope.UnitsCount);
                            }
                        }
                    }
                    // Replaces the placeholder at index 0 with the root entry that carries the
                    // count found above.
                    scopes[0] = new ScopeUnitsCountViewModel(RootScopeId, units, null, rootUnitCount);

                    // Each reference is replaced as a whole, so readers see either the old map or
                    // the new one, never a partly built one.
                    _scopeNames = new ReadOnlyDictionary<int, string>(scopeNames);
                    _scopesUnitsCount = new ReadOnlyList<ScopeUnitsCountViewModel>(scopes);

                    // Reached only on success. After an exception, waiters in
                    // RequestAvailableScopesAndUnitsCount wait the full 30 seconds.
                    _scopesUnitCacheFilled.Set();
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                }
            });
        }

        static  UnitsModel()
        {
            // The second argument true makes the Lazy thread-safe, so the private constructor runs
            // only once.
            InstanceFactory = new Lazy<UnitsModel>(() => new UnitsModel(), true);
        }
    }
}
