/*
 * Keeps the client's settings: a registry of setting descriptors keyed by Guid, a lazily loaded
 * cache of deserialized settings, and per-id change handlers, all behind one process-wide
 * instance. Descriptors must be registered before the cache is first loaded, because the load asks
 * the server only for the ids registered at that moment. Logout drops the cache so that the next
 * request reloads it. Reads, dialog requests and the SaveSetting/SaveSettings paths all go through
 * GetCache. GetCache answers on the caller's thread when the cache exists and otherwise loads it
 * on a background task. Reads and dialogs hand out clones, and saves store clones, so outside
 * edits reach the cache only through a save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// Диспетчер настроек клиента
    /// </summary>
    public class SettingsController
    {
        #region Singleton

        /// <summary>
        /// Lazy in thread-safe mode builds exactly one controller on the first access to Instance,
        /// even when several threads reach it at once. The private constructor keeps other code
        /// from creating a second one.
        /// </summary>
        [NotNull]
        private static readonly Lazy<SettingsController> InstanceFactory = new Lazy<SettingsController>(() => new SettingsController(), true);

        [NotNull]
        public static SettingsController Instance
        {
            get { return InstanceFactory.Value; }
        }

        #endregion Singleton

        #region Constructor

        /// <summary>
        /// Serializes cache loading in GetCache. Only one thread at a time may query the server,
        /// and threads that waited here find the loaded cache instead of querying again.
        /// </summary>
        [NotNull]
        private readonly object _settingsCahceLocker = new object();

        /// <summary>
        /// Runs once through InstanceFactory. The registry and the handler map start empty, and the
        /// cache starts null, which GetCache reads as not loaded.
        /// </summary>
        private SettingsController()
        {
            SettingsInfo = new Dictionary<Guid, ISettingInfo>();
            ChangeHandlers = new Dictionary<Guid, Dictionary<object, Action<ISetting>>>();
            // The subscription lives as long as the singleton. Clearing the cache on logout makes
            // the next GetCache call reload every registered setting from the server instead of
            // reusing what was loaded before logout.
            AuthorizationController.Instance.LogoutRequestedEvent += (s, e) =>
            {
                SettingsCache = null;
            };
        }

        #endregion Constructor


        #region ChangeHandlers

        /// <summary>
        /// Словарь обработчиков событий об изменении настроек: id -> key -> handler
        /// </summary>
        [NotNull]
        private Dictionary<Guid, Dictionary<object, Action<ISetting>>> ChangeHandlers { get; }

        /// <summary>
        /// Зарегистрировать обработчик события изменения настроек по их id
        /// </summary>
        /// <param name="id">id настоек</param>
        /// <param name="handler">обработчик</param>
        public void RegisterChangeHandler(Guid id, Action<ISetting> handler)
        {
            if (handler == null)
            {
                return;
            }

            // The delegate itself is the key, so UnregisterChangeHandler with the same delegate
            // instance removes it. Registering the same delegate twice for one id makes
            // Dictionary.Add throw ArgumentException.
            RegisterChangeHandler(id, handler, handler);
        }

        /// <summary>
        /// Регистрация обработчика событий смены настроек по типу настроек
        /// </summary>
        /// <typeparam name="T">Тип настроек</typeparam>
        /// <param name="handler">Обработчик</param>
        public void RegisterChangeHandler<T>(Action<T> handler)
            where T : class, ISetting
        {
            if (handler == null)
            {
                return;
            }

            // Resolves the Guid from the exact type T. If no descriptor has SettingsType ==
            // typeof(T), the handler is silently dropped, and it is not attached if such a
            // descriptor is registered later.
            var info = GetSettingInfo<T>();

            if (info != null)
            {
                // The wrapper casts each ISetting to T, but the key stays the caller's Action<T>.
                // This lets UnregisterChangeHandler<T> with that same delegate find and remove the
                // wrapper.
                RegisterChangeHandler(info.SettingId, handler, s => handler((T)s));
            }
        }

        /// <summary>
        /// Регистрация обработчика событий смены настроек
        /// </summary>
        /// <param name="id">Uid настроек</param>
        /// <param name="handlerKey">Ключ обработчика</param>
        /// <param name="handler">Обработчик</param>
        private void RegisterChangeHandler(Guid id, object handlerKey, Action<ISetting> handler)
        {
            if (handler == null)
            {
                return;
            }

            Dictionary<object, Action<ISetting>> handlers;
            // The inner dictionary for an id is created on the first registration and is never
            // removed, even after its last handler is unregistered.
            if (!ChangeHandlers.TryGetValue(id, out handlers))
            {
                handlers = new Dictionary<object, Action<ISetting>> { { handlerKey, handler } };
                ChangeHandlers.Add(id, handlers);
            }
            else
            {
                // Add rather than the indexer: a key already present for this id throws instead of
                // replacing the earlier handler.
                handlers.Add(handlerKey, handler);
            }
        }

        /// <summary>
        /// Дерегистрация обработчика событий смены настроек по типу настроек
        /// </summary>
        /// <typeparam name="T">Тип настроек</typeparam>
        /// <param name="handler">Обработчик</param>
        public void UnregisterChangeHandler<T>(Action<T> handler)
           where T : class, ISetting
        {
            if (handler == null)
            {
                return;
            }

            var info = GetSettingInfo<T>();

            if (info != null)
            {
                // Removes by the Action<T> key that RegisterChangeHandler<T> stored, not by a
                // wrapper, which is why registration kept the original delegate as the key.
                UnregisterChangeHandler(info.SettingId, handler);
            }
        }

        /// <summary>
        /// Дерегистрация обработчика событий смены настроек
        /// </summary>
        /// <param name="id">Uid настроек</param>
        /// <param name="handlerKey">Ключ обработчика</param>
        private void UnregisterChangeHandler(Guid id, object handlerKey)
        {
            if (handlerKey == null)
            {
                return;
            }

            Dictionary<object, Action<ISetting>> handlers;
            if (!ChangeHandlers.TryGetValue(id, out handlers))
            {
                return;
            }

            // Remove on an absent key returns false and changes nothing, so unregistering twice
            // has no further effect.
            handlers.Remove(handlerKey);
        }

        /// <summary>
        /// Дерегистрация обработчика событий смены настроек
        /// </summary>
        /// <param name="id">Uid настроек</param>
        /// <param name="handler">Обработчик</param>
        public void UnregisterChangeHandler(Guid id, Action<ISetting> handler)
        {
            // The cast to object selects the private overload that takes a key; without the cast
            // the call would bind back to this same method.
            UnregisterChangeHandler(id, (object)handler);
        }

        /// <summary>
        /// Дерегистрация обработчика событий смены настроек
        /// </summary>
        /// <param name="handler">Обработчик</param>
        public void UnregisterChangeHandler(Action<ISetting> handler)
        {
            if (handler == null)
            {
                return;
            }

            // Walks the ids in dictionary enumeration order and removes the delegate only from the
            // first id whose handlers contain it. A delegate registered under several ids stays
            // registered under the others.
            foreach (var kvp in ChangeHandlers)
            {
                var handlers = kvp.Value;
                if (handlers != null && handlers.ContainsKey(handler))
                {
                    UnregisterChangeHandler(kvp.Key, handler);
                    break;
                }
            }
        }


        #endregion ChangeHandlers

        #region Cache

        /// <summary>
        /// Null until the first load finishes, and null again after logout; GetCache treats null as
        /// not loaded. Readers take the reference without the lock, and the save paths mutate the
        /// loaded dictionary in place.
        /// </summary>
        private Dictionary<Guid, ISetting> SettingsCache { get; set; }

        /// <summary>
        /// Hands the cache to callback, loading it first if needed. When the cache exists, callback
        /// runs synchronously on the calling thread; otherwise it runs later on a background
        /// thread. Exceptions thrown by callback are swallowed on every path, so callers that need
        /// to see a failure must catch it inside the callback.
        /// </summary>
        private void GetCache(Action<Dictionary<Guid, ISetting>> callback)
        {
            var localCache = SettingsCache;
            if (localCache != null)
            {
                if (callback != null)
                {
                    try
                    {
                        callback(localCache);
                    }
                    catch (Exception)
                    {
                    }
                }
                return;
            }

            // Starts the load on a task so the caller never blocks; GetCache returns immediately
            // in this case.
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        lock (_settingsCahceLocker)
                        {
                            // Second check, made under the lock: a thread that waited while
                            // another thread loaded the cache uses that result instead of asking
                            // the server again.
                            localCache = SettingsCache;
                            if (localCache != null)
                            {
                                if (callback != null)
                                {
                                    try
                                    {
                                        callback(localCache);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                return;
                            }

                            // The event holds this thread, and with it the lock, until the
                            // asynchronous reply arrives. Without it the lock would be released at
                            // once, and a concurrent caller could start a second server request.
                            var finishEvent = new ManualResetEvent(false);

                            // Only the ids registered at this moment are requested. A descriptor
                            // registered after the load has no cache entry until the cache is
                            // cleared and reloaded.
                            var ids = SettingsInfo.Keys.ToArray();

                            SettingModel.Instance.GetSettingsByKeys(
                                ids,
                                settingObjects =>
                                    {
                                        if (settingObjects != null)
                                        {
                                            foreach (var id in ids)
                                            {
                                                // Every requested id gets an entry so that
                                                // ConvertFromSettingObjects gives defaults to ids
                                                // missing from the reply. For example, with
                                                // registered ids A and B and a reply holding only A,
                                                // the map becomes {A: dto, B: null}, and
                                                // GetDefaultSettings fills B.
                                                if (!settingObjects.ContainsKey(id))
                                                {
                                                    settingObjects[id] = null;
                                                }
                                            }


                                            localCache = ConvertFromSettingObjects(settingObjects) ?? new Dictionary<Guid, ISetting>();

                                            // The cache is published only for a non-null reply.
                                            // After a null reply SettingsCache stays null, the
                                            // callback gets an empty dictionary, and the next
                                            // GetCache call tries the server again.
                                            SettingsCache = localCache;
                                        }

                                        // Set before the callback runs, so the loading thread can
                                        // leave the lock while the callback is still executing;
                                        // callbacks themselves are not serialized by
                                        // _settingsCahceLocker.
                                        finishEvent.Set();

                                        if (callback != null)
                                        {
                                            try
                                            {
                                                callback(localCache ?? new Dictionary<Guid, ISetting>());
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    });

                            //не отпускаем ManualResetEvent, пока не получим ответ от 3го лица:
                            finishEvent.WaitOne();
                            finishEvent.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs failures from the lock region, such as an exception thrown
                        // synchronously by GetSettingsByKeys; the callback is then not invoked for
                        // this call.
                        LogManager.ExceptionLog?.Error(ex);
                    }
                });
        }

        /// <summary>
        /// Проверить загружен ли кэш настроек - для обновления настроек, запрашиваемых непосредственно с сервера
        /// </summary>
        /// <param name="callback"></param>
        public void CheckCache(Action callback)
        {
            // The settings dictionary is discarded. The callback fires on the calling thread if
            // the cache is already loaded, and otherwise after the background load.
            GetCache(settings => callback?.Invoke());
        }

        #endregion Cache


        #region Serialization

        private ISetting ConvertFromSettingObject(ClientSettingsDto settingObject)
        {
            if (settingObject == null)
            {
                return null;
            }

            // The descriptor is looked up by the SettingsTypeId inside the DTO, not by the
            // dictionary key the DTO came under. An unregistered type gives a null reader and
            // therefore a null setting.
            var reader = GetSettingInfo(settingObject.SettingsTypeId)?.GetReader();
            if (reader == null)
            {
                return null;
            }

            // Data holds the bytes produced by ConvertToSettingObject; the result is null when
            // CustomSerializer.Instance is null.
            return CustomSerializer.Instance?.Deserialize<ISetting>(reader, SerializedObject.FromByteArray(settingObject.Data));
        }

        /// <summary>
        /// Returns a new dictionary, never null. A DTO that deserializes to an object is stored. A
        /// null DTO, or a DTO that throws while deserializing, is replaced by the descriptor's
        /// default. A DTO that deserializes to null gets no entry, because the continue skips the
        /// default. Ids without a registered descriptor never get a default.
        /// </summary>
        private Dictionary<Guid, ISetting> ConvertFromSettingObjects(Dictionary<Guid, ClientSettingsDto> settingObjects)
        {
            var result = new Dictionary<Guid, ISetting>();

            if (settingObjects == null)
            {
                return result;
            }

            try
            {
                foreach (var kvp in settingObjects)
                {
                    if (kvp.Value != null)
                    {
                        try
                        {
                            var setting = ConvertFromSettingObject(kvp.Value);
                            if (setting != null)
                            {
                                result.Add(kvp.Key, setting);
                            }
                            continue;
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog?.Error(ex);
                        }
                    }

                    var info = GetSettingInfo(kvp.Key);
                    if (info != null)
                    {
                        result.Add(kvp.Key, info.GetDefaultSettings());
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure outside the per-entry try, such as a descriptor's GetDefaultSettings
                // throwing, ends the loop; the entries collected so far are still returned.
                LogManager.ExceptionLog?.Error(ex);
            }

            return result;
        }


        /// <summary>
        /// Returns null for a null setting, for an id with no registered descriptor, or for any
        /// exception during serialization. Data is null when CustomSerializer.Instance is null.
        /// SettingsTypeId is the setting's own SettingId, which ConvertFromSettingObject later uses
        /// to find the reader.
        /// </summary>
        private ClientSettingsDto ConvertToSettingObject(ISetting setting)
        {
            try
            {
                if (setting == null)
                {
                    return null;
                }

                var info = GetSettingInfo(setting.SettingId);
                if (info == null)
                {
                    return null;
                }

                var writer = info.GetWriter();

                var serialized = CustomSerializer.Instance?.Serialize(writer, setting);

                return new ClientSettingsDto
                {
                    SettingsTypeId = setting.SettingId,
                    Data = serialized?.ToByteArray(),
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Settings that fail conversion are dropped rather than sent, so the saved collection can
        /// be shorter than the input. For example, three settings with one unregistered id give two
        /// DTOs.
        /// </summary>
        private ClientSettingsDtoCollection ConvertToSettingObjects(IEnumerable<ISetting> settings)
        {
            if (settings == null)
            {
                return new ClientSettingsDtoCollection { ClientSettings = new ClientSettingsDto[0] };
            }

            return new ClientSettingsDtoCollection
            {
                ClientSettings = settings
                    .Select(ConvertToSettingObject)
                    .Where(s => s != null)
                    .ToArray()
            };
        }

        #endregion Serialization


        #region SettingInfo

        /// <summary>
        /// Descriptor registry keyed by SettingId. It decides which ids are loaded into the cache,
        /// which type maps to which id, and which dialogs can be shown.
        /// </summary>
        [NotNull]
        private Dictionary<Guid, ISettingInfo> SettingsInfo { get; }

        /// <summary>
        /// Регистрация информации о новом типе настроек
        /// </summary>
        /// <param name="info">Информация о настройках</param>
        public void RegisterSettingsInfo(ISettingInfo info)
        {
            if (info == null)
            {
                return;
            }

            // The first descriptor registered for an id wins; a later one with the same SettingId
            // is ignored rather than replacing it.
            if (SettingsInfo.ContainsKey(info.SettingId))
            {
                return;
            }

            SettingsInfo.Add(info.SettingId, info);
        }

        /// <summary>
        /// Зарегистрировать информацию об нескольких типта настроек
        /// </summary>
        /// <param name="infos">Информация о НАСТРОЙКАХ </param>
        public void RegisterSettingsInfos(ISettingInfo[] infos)
        {
            if (infos == null || infos.Length == 0)
            {
                return;
            }

            foreach (var info in infos)
            {
                // Applies the same rule as RegisterSettingsInfo to each item: nulls are skipped,
                // and so are ids already present, including duplicates within infos itself.
                if (info != null && !SettingsInfo.ContainsKey(info.SettingId))
                {
                    SettingsInfo.Add(info.SettingId, info);
                }
            }
        }

        /// <summary>
        /// Дерегистрация информации о типе настроек
        /// </summary>
        /// <param name="infoId">Uid информации о настройках</param>
        public void UnregisterSettingsInfo(Guid infoId)
        {
            // Removing a descriptor leaves its entry in a loaded cache and its change handlers in
            // place. It only stops type lookups, defaults and dialogs for that id.
            if (!SettingsInfo.ContainsKey(infoId))
            {
                return;
            }

            SettingsInfo.Remove(infoId);
        }

        /// <summary>
        /// Дерегистрация информации о нескольких типах настроек
        /// </summary>
        /// <param name="infoIds">Набор идентификаторов</param>
        public void UnregisterSettingsInfos(Guid[] infoIds)
        {
            if (infoIds == null || infoIds.Length == 0)
            {
                return;
            }

            foreach (var id in infoIds)
            {
                if (SettingsInfo.ContainsKey(id))
                {
                    SettingsInfo.Remove(id);
                }
            }
        }

        /// <summary>
        /// Получить настройки по указанному типу
        /// </summary>
        /// <typeparam name="T">Тип информации об интерфейсе настроек</typeparam>
        /// <returns></returns>
        public ISettingInfo[] GetSettingInfosOfType<T>()
            where T : class
        {
            // T is tested against the descriptor objects themselves, not against the setting type
            // they describe, so this selects the descriptors that are of type T.
            return SettingsInfo.Values.Where(item => item is T).ToArray();
        }

        private ISettingInfo GetSettingInfo(Guid id)
        {
            ISettingInfo info;
            if (SettingsInfo.TryGetValue(id, out info))
            {
                return info;
            }

            return null;
        }

        private ISettingInfo GetSettingInfo<T>()
           where T : class, ISetting
        {
            // Matches only the exact type, so a descriptor whose SettingsType is a base or derived
            // type of T is not found. If several descriptors share the type, the first one in
            // dictionary enumeration order is used.
            return SettingsInfo.Values.FirstOrDefault(item => item?.SettingsType == typeof(T));
        }

        #endregion SettingInfo


        #region ShowSettings

        /// <summary>
        /// Raised with a null sender from a UI-thread dispatch, once per ShowSettings call, after
        /// the cache is available.
        /// </summary>
        public event EventHandler<SettingsInfoEventArgs> ShowSettingsRequested;


        /// <summary>
        /// Показать диалог настроек по id
        /// </summary>
        /// <param name="id">Uid настроек</param>
        /// <param name="settingParams">Параметры настроек</param>
        public void ShowSettings(Guid id, ISettingParams settingParams)
        {
            // Passing a one-entry dictionary shows only this id, whether or not its descriptor is
            // in the default view.
            ShowSettings(new Dictionary<Guid, ISettingParams> { { id, settingParams } });
        }

        /// <summary>
        /// Показать выбранные диалоги настроек
        /// </summary>
        /// <param name="settingsParams">Uid-ы и параметры настроек. NULL - показать все.</param>
        public void ShowSettings(IDictionary<Guid, ISettingParams> settingsParams = null)
        {
            ISettingInfo[] infos;
            // Null means every descriptor flagged IsInDefaultView. A dictionary, even an empty
            // one, means exactly its registered keys, so an empty dictionary still raises the
            // event, with no entries.
            if (settingsParams == null)
            {
                // The descriptor list is taken now, on the calling thread, so registrations made
                // while the cache loads do not change what is shown.
                infos = SettingsInfo.Where(item => item.Value.IsInDefaultView).Select(item => item.Value).ToArray();
            }
            else
            {
                var ids = settingsParams.Keys.ToArray();
                infos = SettingsInfo.Where(item => ids.Contains(item.Key)).Select(item => item.Value).ToArray();
            }

            // Each view gets a clone of the cached setting, made in FillSettingsInfoViews;
            // registered ids that are missing from the cache are skipped.
            GetCache(settingCache =>
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    var viewInfos = FillSettingsInfoViews(settingCache, settingsParams, infos);

                    var eventArgs = new SettingsInfoEventArgs();
                    foreach (var settingsInfo in viewInfos)
                    {
                        var info = new SettingInfoParams
                        {
                            Id = settingsInfo.SettingId,
                            SettingViewInfo = settingsInfo,
                        };
                        // If SettingsInfoEventArgs leaves SettingInfoParams null, nothing is
                        // added, and the event still fires with no entries.
                        eventArgs.SettingInfoParams?.Add(info);
                    }
                    ShowSettingsRequested?.Invoke(null, eventArgs);
                });

            });
        }


        /// <summary>
        /// Получить информацию для отображения настроек: View, ViewModel, Интерфейс
        /// </summary>
        /// <param name="ids">Ids настроек</param>
        /// <param name="settingParams">параметры</param>
        /// <param name="callback">Обработчик</param>
        public void GetSettingViewsInfo(Guid[] ids, Dictionary<Guid, ISettingParams> settingParams, Action<SettingViewInfo[]> callback)
        {
            // This query is deferred and runs inside FillSettingsInfoViews on the UI thread. It
            // therefore reads ids and SettingsInfo as they are at that later moment, and a null
            // ids throws there rather than here.
            var infos = SettingsInfo.Values.Where(item => ids.Contains(item.SettingId));

            GetCache(settingCache =>
                       {
                           ThreadExtensions.BeginInvokeInUiThread(() =>
                           {
                               //Инициализируем видьюху
                               var viewInfos = FillSettingsInfoViews(settingCache, settingParams, infos);
                               // The array follows descriptor order, not the order of ids. It
                               // omits ids that have no descriptor or no cache entry.
                               callback?.Invoke(viewInfos.ToArray());

                           });
                       }
            );

        }

        /// <summary>
        /// Only reads the given dictionaries and never touches controller state. param stays null
        /// when settingParams is null or lacks the id, and that null is passed on to
        /// GetSettingViewInfo.
        /// </summary>
        [NotNull]
        private static IEnumerable<SettingViewInfo> FillSettingsInfoViews(
          [NotNull]IDictionary<Guid, ISetting> settings, [CanBeNull]IDictionary<Guid, ISettingParams> settingParams,
          [NotNull]IEnumerable<ISettingInfo> infos)
        {
            var result = new List<SettingViewInfo>();

            foreach (var info in infos)
            {
                ISetting setting;
                // Only infos with an entry in settings produce a view; a descriptor registered
                // after the cache loaded has no entry and is silently left out.
                if (settings.TryGetValue(info.SettingId, out setting))
                {
                    ISettingParams param = null;
                    if (settingParams != null)
                    {
                        settingParams.TryGetValue(info.SettingId, out param);
                    }

                    //Начинаем редактирование объекта копии:
                    //Копия нужна для того, чтобы в случае отмены редактирования объект не видоизменился.

                    var viewInfo = info.GetSettingViewInfo(setting.Clone(), param);
                    result.Add(viewInfo);
                }
            }

            return result;
        }


        #endregion ShowSettings


        #region SaveSetting

        /// <summary>
        /// Сохранить настройки - сохранение одного набора настроек
        /// </summary>
        /// <param name="setting">Набор настроек</param>
        /// <param name="callback">Обработчик</param>
        public void SaveSetting(ISetting setting, Action<bool> callback = null)
        {
            // A null setting returns without invoking callback.
            if (setting == null)
            {
                return;
            }

            // A null DTO from a failed conversion is passed to the model as it is.
            var settingDto = ConvertToSettingObject(setting);

            SettingModel.Instance.SaveSetting(settingDto, result =>
            {
                // Runs after the server replies. If the cache was cleared or never loaded, it is
                // loaded first and then overwritten with the saved value.
                GetCache(settingCache =>
                {
                    // The cache is updated whatever result the server gave, so a failed save still
                    // changes what later GetSettings calls return. A clone is stored so the caller
                    // can keep editing its own instance without touching the cache.
                    if (!settingCache.TryGetValue(setting.SettingId, out var _))
                    {
                        settingCache.Add(setting.SettingId, setting.Clone());
                    }
                    else
                    {
                        settingCache[setting.SettingId] = setting.Clone();
                    }

                    // The callback sees the cache already updated, and the handlers run after it.
                    callback?.Invoke(result);

                    if (!ChangeHandlers.TryGetValue(setting.SettingId, out var handlers))
                    {
                        return;
                    }

                    foreach (var handler in handlers)
                    {
                        // Handlers receive the caller's own instance, not the cached clone. An
                        // exception from one handler is swallowed by GetCache, and the remaining
                        // handlers for this id are skipped.
                        handler.Value(setting);
                    }
                });
            });
        }

        /// <summary>
        /// Сохранить настройки - сохранение нескольких наборов настроек
        /// </summary>
        /// <param name="settings">Наборы настроек</param>
        /// <param name="callback">Обработчик</param>
        public void SaveSettings(ISetting[] settings, Action<bool> callback = null)
        {
            // A throwing callback is invoked a second time with false; an exception from that
            // second call leaves the method.
            if (settings == null)
            {
                try
                {
                    callback?.Invoke(false);
                }
                catch (Exception)
                {
                    callback?.Invoke(false);
                }
                return;
            }

            // An empty array counts as success, and no request is sent.
            if (settings.Length == 0)
            {
                try
                {
                    callback?.Invoke(true);
                }
                catch (Exception)
                {
                    callback?.Invoke(false);
                }
                return;
            }

            try
            {
                // Null entries and settings that fail conversion are left out of the request, but
                // the cache update and the handlers below still go over the full array.
                var settingDtos = ConvertToSettingObjects(settings);

                SettingModel.Instance.SaveSettings(settingDtos, result =>
                {
                    GetCache(settingCache =>
                    {
                        // The indexer handles new and existing ids alike. As in SaveSetting, the
                        // cache is written whatever result the server returned. A failing Clone
                        // leaves that id's cached value unchanged.
                        foreach (var st in settings)
                        {
                            if (st != null)
                            {
                                try
                                {
                                    settingCache[st.SettingId] = st.Clone();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        if (callback != null)
                        {
                            try
                            {
                                // The callback runs after every cache write and before any
                                // handler.
                                callback(result);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        foreach (var st in settings)
                        {
                            if (st != null && ChangeHandlers.TryGetValue(st.SettingId, out var handlers))
                            {
                                foreach (var kvp in handlers)
                                {
                                    // Handlers run per setting, in array order. An exception from
                                    // a handler is caught by GetCache and ends the remaining
                                    // notifications for this save.
                                    kvp.Value?.Invoke(st);
                                }
                            }
                        }
                    });
                });
            }
            catch (Exception)
            {
                // Covers only the conversion and the start of the request; failures inside the
                // asynchronous reply never reach this catch.
                callback?.Invoke(false);
            }
        }

        /// <summary>
        /// Сохранить настройки при закрытии - выполняется синхронно, весь остальной WCF босит.
        /// </summary>
        /// <param name="setting">Настроки</param>
        public bool FlushSettingsOnClose(ISetting setting)
        {
            if (setting == null)
            {
                return false;
            }

            // The conversion and the synchronous save run on a pool thread so that the wait below
            // can be bounded. Unlike SaveSetting, this updates neither the cache nor any change
            // handler.
            var task = Task<bool>.Factory.StartNew(() =>
            {
                var settingDto = ConvertToSettingObject(setting);

                return SettingModel.Instance.SaveSettingSynchronous(settingDto);
            });

            // Returns false if the save has not finished within 10 seconds. For example, a save
            // taking 12 seconds returns false here while the task keeps running. A save that
            // throws in time surfaces as an AggregateException from Wait.
            var wait = task.Wait(TimeSpan.FromSeconds(10));//даем 10 секунд на закрывающие действия с базой
            return wait && task.Result;
        }

        #endregion SaveSettings


        #region GetSettings

        /// <summary>
        /// Получить настройки одного типа
        /// </summary>
        /// <typeparam name="TSetting">Тип настроек</typeparam>
        /// <param name="callback">Обработчик</param>
        public void GetSettings<TSetting>(Action<TSetting> callback)
            where TSetting : class, ISetting, new()
        {
            // With no callback there is nothing to deliver, so the cache is not even loaded.
            if (callback == null)
            {
                return;
            }

            var info = GetSettingInfo<TSetting>();
            if (info == null)
            {
                // For an unregistered type the callback runs synchronously with a fresh instance,
                // and the cache is not touched.
                callback(new TSetting());
                LogManager.DebugLog?.Debug($"Запрос незарегистрированных настроек типа: {typeof(TSetting)}");
                return;
            }

            // A loaded setting is handed back at once on the calling thread, so a caller may wait
            // for it there; one loaded from the server comes back through the UI dispatcher.
            var isLoaded = SettingsCache != null;
            GetCache(settings =>
            {
                ISetting setting;
                // A missing id and a null cached value both fall back to a new TSetting, so the
                // callback always gets a non-null object.
                if (!settings.TryGetValue(info.SettingId, out setting) || settings[info.SettingId] == null)
                {
                    setting = new TSetting();
                }
                Action handOver = () =>
                {
                    // Cloning keeps caller edits out of the cache; if Clone returns null or
                    // another type, a new instance is used instead.
                    var item = (setting.Clone() as TSetting) ?? new TSetting();
                    callback(item);
                };
                if (isLoaded)
                {
                    handOver();
                }
                else
                {
                    ThreadExtensions.BeginInvokeInUiThread(handOver);
                }
            });
        }

        /// <summary>
        /// Получить несколько типов настроек
        /// </summary>
        /// <typeparam name="TSetting1">Тип 1 настроек</typeparam>
        /// <typeparam name="TSetting2">Тип 2 настроек</typeparam>
        /// <param name="callback">Обработчик</param>
        public void GetSettings<TSetting1, TSetting2>(Action<TSetting1, TSetting2> callback)
            where TSetting1 : class, ISetting, new()
            where TSetting2 : class, ISetting, new()
        {
            if (callback == null)
            {
                return;
            }

            // An unregistered type is filled with a new instance, and the request is delegated to
            // the overload with one type fewer. The recursion ends at GetSettings<TSetting>, which
            // answers an unregistered type synchronously.
            var info1 = GetSettingInfo<TSetting1>();
            if (info1 == null)
            {
                GetSettings<TSetting2>(setting => callback(new TSetting1(), setting));
                return;
            }

            var info2 = GetSettingInfo<TSetting2>();
            if (info2 == null)
            {
                GetSettings<TSetting1>(setting => callback(setting, new TSetting2()));
                return;
            }

            // Unlike the single-type overload, this one always dispatches the callback to the UI
            // thread, even when the cache is already loaded.
            GetCache(settings =>
            {
                ISetting setting1;
                ISetting setting2;

                // Same fallback as the single-type overload: a missing or null entry becomes a new
                // instance.
                if (!settings.TryGetValue(info1.SettingId, out setting1) || settings[info1.SettingId] == null)
                {
                    setting1 = new TSetting1();
                }

                if (!settings.TryGetValue(info2.SettingId, out setting2) || settings[info2.SettingId] == null)
                {
                    setting2 = new TSetting2();
                }

                ThreadExtensions.BeginInvokeInUiThread(() =>
                       {
                           var item1 = (setting1.Clone() as TSetting1) ?? new TSetting1();
                           var item2 = (setting2.Clone() as TSetting2) ?? new TSetting2();

                           callback(item1, item2);
                       }
                );
            });
        }

        /// <summary>
        /// Получить несколько типов настроек
        /// </summary>
        /// <typeparam name="TSetting1">Тип 1 настроек</typeparam>
        /// <typeparam name="TSetting2">Тип 2 настроек</typeparam>
        /// <typeparam name="TSetting3">Тип 3 настроек</typeparam>
        /// <param name="callback">Обработчик</param>
        public void GetSettings<TSetting1, TSetting2, TSetting3>(Action<TSetting1, TSetting2, TSetting3> callback)
            where TSetting1 : class, ISetting, new()
            where TSetting2 : class, ISetting, new()
            where TSetting3 : class, ISetting, new()
        {
            if (callback == null)
            {
                return;
            }

            var info1 = GetSettingInfo<TSetting1>();
            if (info1 == null)
            {
                // Peels off one unregistered type per call. For example, <A, B, C> with A and B
                // unregistered becomes GetSettings<B, C>, then GetSettings<C>, wrapped in two
                // lambdas that insert new A() and new B().
                GetSettings<TSetting2, TSetting3>((setting2, setting3) => callback(new TSetting1(), setting2, setting3));
                return;
            }

            var info2 = GetSettingInfo<TSetting2>();
            if (info2 == null)
            {
                GetSettings<TSetting1, TSetting3>((setting1, setting3) => callback(setting1, new TSetting2(), setting3));
                return;
            }

            var info3 = GetSettingInfo<TSetting3>();
            if (info3 == null)
            {
                GetSettings<TSetting1, TSetting2>((setting1, setting2) => callback(setting1, setting2, new TSetting3()));
                return;
            }


            GetCache(settings =>
            {
                ISetting setting1;
                ISetting setting2;
                ISetting setting3;

                if (!settings.TryGetValue(info1.SettingId, out setting1) || settings[info1.SettingId] == null)
                {
                    setting1 = new TSetting1();
                }

                if (!settings.TryGetValue(info2.SettingId, out setting2) || settings[info2.SettingId] == null)
                {
                    setting2 = new TSetting2();
                }

                if (!settings.TryGetValue(info3.SettingId, out setting3) || settings[info3.SettingId] == null)
                {
                    setting3 = new TSetting3();
                }

                // The three references come from the same cache lookup, and all three clones are
                // made in one UI-thread call before the callback.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    var item1 = (setting1.Clone() as TSetting1) ?? new TSetting1();
                    var item2 = (setting2.Clone() as TSetting2) ?? new TSetting2();
                    var item3 = (setting3.Clone() as TSetting3) ?? new TSetting3();

                    callback(item1, item2, item3);
                }
                       );
            });
        }

        /// <summary>
        /// Получить несколько типов настроек
        /// </summary>
        /// <typeparam name="TSetting1">Тип 1 настроек</typeparam>
        /// <typeparam name="TSetting2">Тип 2 настроек</typeparam>
        /// <typeparam name="TSetting3">Тип 3 настроек</typeparam>
        /// <typeparam name="TSetting4">Тип 4 настроек</typeparam>
        /// <param name="callback">Обработчик</param>
        public void GetSettings<TSetting1, TSetting2, TSetting3, TSetting4>(
            Action<TSetting1, TSetting2, TSetting3, TSetting4> callback)
            where TSetting1 : class, ISetting, new()
            where TSetting2 : class, ISetting, new()
            where TSetting3 : class, ISetting, new()
            where TSetting4 : class, ISetting, new()
        {
            if (callback == null)
            {
                return;
            }

            var info1 = GetSettingInfo<TSetting1>();
            if (info1 == null)
            {
                // Uses the same peeling as the smaller overloads. For example, <A, B, C, D> with A
                // and C unregistered goes to GetSettings<B, C, D>, then to GetSettings<B, D>,
                // which makes a single cache request.
                GetSettings<TSetting2, TSetting3, TSetting4>((setting2, setting3, setting4) => callback(new TSetting1(), setting2, setting3, setting4));
                return;
            }

            var info2 = GetSettingInfo<TSetting2>();
            if (info2 == null)
            {
                GetSettings<TSetting1, TSetting3, TSetting4>((setting1, setting3, setting4) => callback(setting1, new TSetting2(), setting3, setting4));
                return;
            }

            var info3 = GetSettingInfo<TSetting3>();
            if (info3 == null)
            {
                GetSettings<TSetting1, TSetting2, TSetting4>((setting1, setting2, setting4) => callback(setting1, setting2, new TSetting3(), setting4));
                return;
            }

            var info4 = GetSettingInfo<TSetting4>();
            if (info4 == null)
            {
                GetSettings<TSetting1, TSetting2, TSetting3>((setting1, setting2, setting3) => callback(setting1, setting2, setting3, new TSetting4()));
                return;
            }


            GetCache(settings =>
            {
                ISetting setting1;
                ISetting setting2;
                ISetting setting3;
                ISetting setting4;

                if (!settings.TryGetValue(info1.SettingId, out setting1) || settings[info1.SettingId] == null)
                {
                    setting1 = new TSetting1();
                }

                if (!settings.TryGetValue(info2.SettingId, out setting2) || settings[info2.SettingId] == null)
                {
                    setting2 = new TSetting2();
                }

                if (!settings.TryGetValue(info3.SettingId, out setting3) || settings[info3.SettingId] == null)
                {
                    setting3 = new TSetting3();
                }

                if (!settings.TryGetValue(info4.SettingId, out setting4) || settings[info4.SettingId] == null)
                {
                    setting4 = new TSetting4();
                }

                // Cloning happens on the UI thread, not on the thread that read the cache; the
                // objects captured there are the cached instances themselves.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                       {
                           var item1 = (setting1.Clone() as TSetting1) ?? new TSetting1();
                           var item2 = (setting2.Clone() as TSetting2) ?? new TSetting2();
                           var item3 = (setting3.Clone() as TSetting3) ?? new TSetting3();
                           var item4 = (setting4.Clone() as TSetting4) ?? new TSetting4();

                           callback(item1, item2, item3, item4);
                       }
                       );
            });
        }


        #endregion GetSettings
    }
}
