/*
 * Acts as the client-side access point for terminal gateways, reaching the server through an
 * ITerminalGatewaysRepository that is fetched from RepositoryController on every call. Most
 * operations pass a repository call and a callback to the AsyncMethodExecute method inherited from
 * ModelBase. A few instead return a Task whose body catches exceptions and completes with null.
 * Two methods fetch a gateway's assigned device ids and then filter the full terminal list or the
 * preview list down to those ids. Port and translation operations share one pattern: they wrap a
 * gateway id with settings or a Guid into a request and report a GatewayTaskState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Tasks;
using Scout.Plugins.Core.TerminalGateway.Translations;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Manager.Gateways.Model
{
    /// <summary>
    /// Модель терминальных узлов связи
    /// </summary>
    public class TerminalGatewaysModel : ModelBase
    {
        /// <summary>
        /// Lazy&lt;T&gt; with the default thread-safety mode runs the factory once, even if several
        /// threads read Instance at the same moment. Every caller therefore shares one model.
        /// </summary>
        private static readonly Lazy<TerminalGatewaysModel> _instance = new Lazy<TerminalGatewaysModel>(() => new TerminalGatewaysModel());
        public static TerminalGatewaysModel Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// The constructor is private, so the Lazy factory above is the only place that creates an
        /// instance.
        /// </summary>
        private TerminalGatewaysModel()
        {
        }

        /// <summary>
        /// The repository is not cached. Each access asks RepositoryController again, so a
        /// repository registered or replaced after this model was created is still picked up.
        /// </summary>
        private static ITerminalGatewaysRepository Repository
        {
            get { return RepositoryController.Instance.GetRepository<ITerminalGatewaysRepository>(); }
        }

        /// <summary>
        /// Запрашивает информацию о состоянии всех терминальных узлов связи
        /// </summary>
        public void RequestGateways(Action<GatewayInfoDtoCollection> onRequestedCallback)
        {
            AsyncMethodExecute(() => Repository.GetGatewaysState(), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает информацию о состоянии терминального узла связи с указанным идентификатором
        /// </summary>
        public Task<GatewayInfoDto> RequestGatewayState(int gatewayId)
        {
            // The repository call runs on a thread-pool task. A thrown exception is handed to
            // ExceptionPolicy and the task completes with null instead of faulting, so callers
            // must treat null as failure.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    return Repository.GetGatewayState(new ObjectIdRequest(gatewayId));
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance.HandleException(ex);
                    return null;
                }
            });
        }

        /// <summary>
        /// Запрашивает подключенные к терминальному узлу связи устройства
        /// </summary>
        public void RequestAssignedTerminals(int gatewayId, Action<TerminalDtoCollection> onRequestedCallback)
        {
            // Everything in this delegate runs inside AsyncMethodExecute. It returns null when
            // there is no units repository or when GetAssignedTerminalsIds returned null after
            // handling an error.
            AsyncMethodExecute<TerminalDtoCollection>(() =>
                {
                    var unitsRepo = RepositoryController.Instance.GetRepository<IUnitsRepository>();
                    if (unitsRepo == null)
                        return null;
                    var devices = GetAssignedTerminalsIds(gatewayId);
                    if (devices == null)
                        return null;
                    var deviceIds = devices.DeviceIds;
                    // The total terminal count sizes a single chunk request starting at 0, so all
                    // terminals are loaded in one call. If no count DTO comes back, count stays 0
                    // and a zero-length chunk is requested.
                    var countDto = unitsRepo.GetAllTerminalsCount();
                    var count = 0;
                    if (countDto != null)
                        count = countDto.Count;
                    var unitsCollection = unitsRepo.GetAllTerminals(new ObjectChunkRequest(0, count));
                    // Null terminals are dropped before wrapping, and a missing collection becomes
                    // an empty array, so the loops below never see a null array.
                    var units = ((unitsCollection != null) && (unitsCollection.Terminals != null))
                        ? unitsCollection.Terminals.Where(terminal => terminal!=null)
                            .Select(terminal => new UnitViewModel(terminal)).ToArray()
                        : new UnitViewModel[0];
                    // The lookup is keyed by DeviceId. If two terminals share an id, the later one
                    // in the array overwrites the earlier one.
                    var unitsDict = new Dictionary<Infrastructure.Devices.DeviceId, UnitViewModel>();
                    foreach (var unit in units)
                    {
                        if(unit != null && unit.Terminal != null)
                            unitsDict[unit.Terminal.DeviceId] = unit;
                    }
                    var terminals = new List<TerminalDto>(units.Length);
                    // The output follows the order of the gateway's id list, and ids with no
                    // matching terminal are skipped. Example: ids [A, C] and loaded terminals A
                    // and B produce [A]. An id that appears twice in the list adds its terminal
                    // twice.
                    foreach (var id in deviceIds)
                    {
                        UnitViewModel unit;
                        if (unitsDict.TryGetValue(id, out unit) && unit != null)
                            terminals.Add(unit.Terminal);
                    }
                    return new TerminalDtoCollection { Terminals = terminals.ToArray()};
                }
                , onRequestedCallback
            );
        }

        /// <summary>
        /// Запрашивает предпросмотр устройств, привязанных к терминальному узлу связи
        /// </summary>
        public void RequestAssignedTerminalPreviews(int gatewayId, Action<TerminalPreviewDtoCollection> onRequestedCallback)
        {
            AsyncMethodExecute(() =>
            {
                var unitsRepo = RepositoryController.Instance.GetRepository<IUnitsRepository>();
                if (unitsRepo == null)
                    return null;
                var devices = GetAssignedTerminalsIds(gatewayId);
                if (devices == null)
                    return null;
                // A HashSet gives constant-time membership checks and collapses duplicate ids.
                // Unlike RequestAssignedTerminals, the result follows the order of the preview
                // list, not the gateway's id list.
                var deviceIds = new HashSet<Infrastructure.Devices.DeviceId>(devices.DeviceIds);
                var previewsCollection = unitsRepo.GetTerminalPreviews();
                // A missing preview list yields null here, not an empty collection.
                if ((previewsCollection == null) || (previewsCollection.TerminalPreviews == null))
                    return null;

                var previews = new List<TerminalPreviewDto>(previewsCollection.TerminalPreviews.Length);

                foreach (var preview in previewsCollection.TerminalPreviews)
                {
                    if (preview != null && deviceIds.Contains(preview.DeviceId))
                        previews.Add(preview);
                }
                return new TerminalPreviewDtoCollection { TerminalPreviews = previews.ToArray() };
            }, onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает идентификаторы устройств и групп, привязанных к терминальному узлу связи
        /// </summary>
        public void RequestAssignedTerminalsIds(int gatewayId, Action<DeviceIdsResponse> onRequestedCallback)
        {
            // Asynchronous counterpart of GetAssignedTerminalsIds. The repository call itself does
            // not catch anything, so error handling is left to AsyncMethodExecute.
            AsyncMethodExecute(() => Repository.GetGatewayAssignedTerminalsIds(new ObjectIdRequest(gatewayId)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает идентификаторы устройств и групп, привязанных к терминальному узлу связи
        /// </summary>
        public DeviceIdsResponse GetAssignedTerminalsIds(int gatewayId)
        {
            // Runs synchronously on the caller's thread. Both assigned-terminal methods call it
            // from inside their background delegates. An exception is routed to ExceptionPolicy
            // and null is returned.
            try
            {
                return Repository.GetGatewayAssignedTerminalsIds(new ObjectIdRequest(gatewayId));
            }
            catch (Exception ex)
            {
                ExceptionPolicy.Instance.HandleException(ex);
                return null;
            }
        }

        /// <summary>
        /// Запрашивает выполняется ли операция создания, вставки, обновления или удаления
        /// </summary>
        public Task<GatewayTaskState> RequestTaskState(Guid taskId)
        {
            // Same try/catch-to-null pattern as RequestGatewayState. A null result means the
            // task-state query failed, not that the task is absent.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    return Repository.GetTaskState(new ObjectGuidRequest(taskId));
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance.HandleException(ex);
                    return null;
                }
            });
        }        

        /// <summary>
        /// Запрашивает количество терминальных узлов связи, разбитых по состояниям
        /// </summary>
        public Task<GatewaysCountingInfoDto> GetGatewaysCounting()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    return Repository.GetGatewaysCountingInfo();
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Синхронизирует состояние порта терминального узла связи с сервера на устройство
        /// </summary>  
        public void RequestCreateGatewayPort(int gatewayId, GatewayPortSettings settings, Action<GatewayTaskState> onRequestedCallback)
        {
            // Create and update both send a GatewayPortCreationRequest built from the same gateway
            // id and settings. The repository method chosen is the only difference between them.
            AsyncMethodExecute(() => Repository.CreateGatewayPort(new GatewayPortCreationRequest(gatewayId, settings)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает обновление состояния порта терминального узла связи
        /// </summary>  
        public void RequestUpdateGatewayPort(int gatewayId, GatewayPortSettings settings, Action<GatewayTaskState> onRequestedCallback)
        {
            AsyncMethodExecute(() => Repository.UpdateGatewayPort(new GatewayPortCreationRequest(gatewayId, settings)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает удаление порта терминального узла связи
        /// </summary>  
        public void RequestDeleteGatewayPort(int gatewayId, Guid portId, Action<GatewayTaskState> onRequestedCallback)
        {
            // Delete, start and stop identify a port by the gateway id plus the port's Guid, and
            // each reports a GatewayTaskState to the callback.
            AsyncMethodExecute(() => Repository.DeleteGatewayPort(new GatewayPortIdRequest(gatewayId, portId)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает запуск порта терминального узла связи
        /// </summary>  
        public void RequestStartGatewayPort(int gatewayId, Guid portId, Action<GatewayTaskState> onRequestedCallback)
        {
            AsyncMethodExecute(() => Repository.StartGatewayPort(new GatewayPortIdRequest(gatewayId, portId)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает остановку порта терминального узла связи
        /// </summary>  
        public void RequestStopGatewayPort(int gatewayId, Guid portId, Action<GatewayTaskState> onRequestedCallback)
        {
            AsyncMethodExecute(() => Repository.StopGatewayPort(new GatewayPortIdRequest(gatewayId, portId)), onRequestedCallback);
        }



        /// <summary>
        /// Запрашивает создание терминального узла связи
        /// </summary>
        public void RequestCreateGateway(GatewayCreationRequest gateway, Action<GatewayInfoDto> onRequestedCallback)
        {
            AsyncMethodExecute(() =>
            {
                // The returned GatewayInfoDto is assembled locally rather than re-read from the
                // server. It holds the new Id and the request's Name and Description, and leaves
                // every other field at its default.
                var createOperation = Repository.CreateGateway(gateway);
                // Null is returned when the response is missing, Result is false or no Id came
                // back. Example: Result true with Id 7 gives a DTO with GatewayId 7.
                if (createOperation == null || !createOperation.Result || !createOperation.Id.HasValue)
                    return null;
                return new GatewayInfoDto { GatewayId = createOperation.Id.Value, GatewayName = gateway.Name, GatewayDescription = gateway.Description };
            }, onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает удаление терминального узла связи 
        /// </summary> 
        public void RequestDeleteGateway(int gatewayId, Action<Scout.Plugins.Core.ObjectOperations.ObjectOperationResponse> onRequestedCallback)
        {
            // The gateway's id is wrapped in an ObjectIdRequest, and the repository's
            // ObjectOperationResponse is passed to the callback unchanged.
            AsyncMethodExecute(() => Repository.DeleteGateway(new ObjectIdRequest(gatewayId)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает существует ли терминальный узел с указанным логином
        /// </summary> 
        public void RequestCheckLogin(string login, Action<Scout.Plugins.Core.ObjectOperations.ObjectOperationResponse> onRequestedCallback)
        {
            // The login string goes to the repository as is. Interpreting the returned
            // ObjectOperationResponse is left to the callback.
            AsyncMethodExecute(() => Repository.CheckLogin(login), onRequestedCallback);
        }

        /// <summary>
        /// Синхронизирует состояние перевода терминального узла связи с сервера на устройство
        /// </summary>  
        public void RequestCreateGatewayTranslation(int gatewayId, GatewayTranslation translation, Action<GatewayTaskState> onRequestedCallback)
        {
            // Translation operations mirror the port ones. Create and update share
            // GatewayTranslationCreationRequest, while delete, start and stop use the gateway id
            // plus the translation Guid.
            AsyncMethodExecute(() => Repository.CreateGatewayTranslation(new GatewayTranslationCreationRequest(gatewayId, translation)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает обновление состояния перевода терминального узла связи
        /// </summary>  
        public void RequestUpdateGatewayTranslation(int gatewayId, GatewayTranslation translation, Action<GatewayTaskState> onRequestedCallback)
        {
            AsyncMethodExecute(() => Repository.UpdateGatewayTranslation(new GatewayTranslationCreationRequest(gatewayId, translation)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает удаление перевода терминального узла связи
        /// </summary>  
        public void RequestDeleteGatewayTranslation(int gatewayId, Guid translationId, Action<GatewayTaskState> onRequestedCallback)
        {
            // Builds the same GatewayTranslationIdRequest as start and stop below. Only the
            // repository method differs.
            AsyncMethodExecute(() => Repository.DeleteGatewayTranslation(new GatewayTranslationIdRequest(gatewayId, translationId)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает запуск перевода терминального узла связи
        /// </summary>  
        public void RequestStartGatewayTranslation(int gatewayId, Guid translationId, Action<GatewayTaskState> onRequestedCallback)
        {
            AsyncMethodExecute(() => Repository.StartGatewayTranslation(new GatewayTranslationIdRequest(gatewayId, translationId)), onRequestedCallback);
        }

        /// <summary>
        /// Запрашивает остановку перевода терминального узла связи
        /// </summary>  
        public void RequestStopGatewayTranslation(int gatewayId, Guid translationId, Action<GatewayTaskState> onRequestedCallback)
        {
            AsyncMethodExecute(() => Repository.StopGatewayTranslation(new GatewayTranslationIdRequest(gatewayId, translationId)), onRequestedCallback);
        }
    }
}
