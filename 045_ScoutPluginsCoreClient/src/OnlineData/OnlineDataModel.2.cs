/*
 * Fetches online data from the server through one shared instance, running each request inside a
 * task started with Task.Factory.StartNew and returning a response object. Three of the four
 * methods deal the requested ids into parts of at most NumberOfIdsInRequest, query a repository
 * once per part and merge the results. The terminal request is passed to its repository in a
 * single call. A null request, null id list or missing repository gives an unsuccessful response
 * instead of an exception, and exceptions caught inside are handed to ExceptionPolicy and turned
 * into unsuccessful responses. The methods share only the constant, so they can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Explorer.HingedEquipments;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.OnlineData;
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Client.OnlineData
{
    /// <summary>
    /// Содержит сведения, которые необходимо загрузить с сервера.
    /// </summary>
    public class OnlineDataModel
    {
        /// <summary>
        /// Фабрика для создания экземпляра.
        /// </summary>
        private static readonly Lazy<OnlineDataModel> InstanceFactory = new Lazy<OnlineDataModel>(() => new OnlineDataModel(), true);

        /// <summary>
        /// Единственный экземпляр модели.
        /// </summary>
        public static OnlineDataModel Instance
        {
            // Lazy was created with isThreadSafe true, so concurrent first calls still build
            // exactly one instance.
            get { return InstanceFactory.Value; }
        }

        /// <summary>
        /// Количество Id в одном запросе.
        /// </summary>
        private const int NumberOfIdsInRequest = 1000;

        /// <summary>
        /// The private constructor leaves Instance as the only way to get a model.
        /// </summary>
        private OnlineDataModel()
        {
        }

        /// <summary>
        /// Асинхронный метод запроса информации о сменах ТД
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <returns>Ответ с информацией о сменах ТД.</returns>
        public Task<HingedEquipmentOnlineDataResponse> RequestHintedEquipmentOnlineData(HingedEquipmentOnlineDataRequest request)
        {
            return Task<HingedEquipmentOnlineDataResponse>.Factory.StartNew(() =>
                {
                    try
                    {
                        if (request == null || request.TerminalIds == null)
                        {
                            // Unlike the later catch, these early failures carry no error text.
                            return new HingedEquipmentOnlineDataResponse(false, null, null);
                        }

                        var repository = HingedEquipmentRepositoryController.Instance.GetRepository();
                        if (repository == null)
                        {
                            return new HingedEquipmentOnlineDataResponse(false, null, null);
                        }

                        // Ceiling division gives the part count. For example, 2500 ids gives 2
                        // full parts plus 1 for the remaining 500, so 3 parts.
                        var numberOfParts = request.TerminalIds.Count / NumberOfIdsInRequest + (request.TerminalIds.Count % NumberOfIdsInRequest > 0 ? 1 : 0);
                        var i = 0;
                        // Ids are dealt round-robin by position, so 2500 ids split into groups of
                        // 834, 833 and 833, each within the limit. An empty list produces no
                        // groups, so the modulo by zero is never evaluated and an empty successful
                        // result is returned.
                        var groups = request.TerminalIds.GroupBy(item => i++ % numberOfParts);

                        // Keyed by terminal id. If a terminal appears in several sessions, the
                        // later session overwrites the earlier text.
                        var result = new Dictionary<int, string>(request.TerminalIds.Count);
                        foreach (var group in groups)
                        {
                            var responseTask = repository.GetCurrentSessionsAsync(group == null ? null : group.ToArray());

                            // Waits at most one minute. Reading Result below still blocks until
                            // the task ends. If the task faulted, WaitAll throws an
                            // AggregateException, which takes the ScoutException branch of the
                            // catch.
                            Task.WaitAll(new[] { responseTask }, TimeSpan.FromMinutes(1));

                            var repositoryResult = (responseTask == null) ? null : responseTask.Result;

                            if (repositoryResult != null)
                                foreach (var hingedEquipmentOnlineDataSession in repositoryResult)
                                {
                                    // Null sessions in a part are skipped.
                                    if (hingedEquipmentOnlineDataSession != null)
                                        result[hingedEquipmentOnlineDataSession.TerminalId] = hingedEquipmentOnlineDataSession.SessionText;
                                }
                        }

                        return new HingedEquipmentOnlineDataResponse(true, new ReadOnlyDictionary<int, string>(result), null);
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                        // Connection exceptions go to the policy unchanged, and every other
                        // exception is wrapped in a ScoutException.
                        if (ex is ScoutConnectionException)
                            ExceptionPolicy.Instance.HandleException(ex);
                        else
                            ExceptionPolicy.Instance.HandleException(new ScoutException(ex.Message, ex, false));
                        // The exception message becomes the response's error text.
                        return new HingedEquipmentOnlineDataResponse(false, null, ex.Message);
                    }
                });
        }

        /// <summary>
        /// Асинхронный метод запроса информации о состоянии оборудования ТС
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <returns>Ответ.</returns>
        public Task<UnitOnlineDataResponse> RequestUnitOnlineData(UnitOnlineDataRequest request)
        {
            return Task.Factory.StartNew(() =>
            {
                if (request == null || request.UnitIds == null)
                {
                    return new UnitOnlineDataResponse(false, null, null);
                }

                // These unit requests use the general repository controller, unlike the session
                // request above.
                var repository = RepositoryController.Instance.GetRepository<IOnlineDataRepository2>();
                if (repository == null)
                {
                    return new UnitOnlineDataResponse(false, null, null);
                }

                IReadOnlyList<int> unitIds = request.UnitIds;
                if (unitIds.Count == 0)
                {
                    // An empty id list counts as success with no data, and the repository is never
                    // called.
                    return new UnitOnlineDataResponse(true, new ReadOnlyList<UnitOnlineDataDto>(), null);
                }
                               
                // The try covers only the repository calls, so the validation above cannot reach
                // the exception handling.
                try
                {
                    var data = new List<UnitOnlineDataDto>();
                    var numberOfParts = unitIds.Count / NumberOfIdsInRequest + (unitIds.Count % NumberOfIdsInRequest > 0 ? 1 : 0);
                    var i = 0;
                    // Same round-robin split as the session request: each part holds at most 1000
                    // ids.
                    var groups = unitIds.GroupBy(item => i++ % numberOfParts);
                    foreach (var group in groups)
                    {
                        // Each part copies every flag and the sensor list from the original
                        // request, changing only the id subset.
                        var requstPart = new UnitOnlineDataRequest(new ReadOnlyList<int>(group.ToArray()), request.NeedDeviceId, request.NeedNavigation, request.NeedAddresss, request.NeedDriver, request.NeedConnectionInfo, request.Sensors);
                        var response = repository.GetUnitOnlineData(requstPart);
                        // A part that returns null, reports failure or has no data is skipped
                        // silently, so the overall response can still be successful with only some
                        // units' data.
                        if (response != null && response.IsSuccess && response.Data != null)
                        {
                            data.AddRange(response.Data);
                        }
                    }

                    return new UnitOnlineDataResponse(true, new ReadOnlyList<UnitOnlineDataDto>(data), null);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                    var connectionException = ex as ScoutConnectionException;
                    if (connectionException != null)
                    {
                        // Connection failures here are passed on with NeedShowMessage cleared. The
                        // session request above leaves that flag unchanged.
                        connectionException.NeedShowMessage = false;
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                    else
                        ExceptionPolicy.Instance.HandleException(new ScoutException(ex.Message, ex, false));
                    // The exception message becomes the response's error text, and any data
                    // gathered from earlier parts is discarded.
                    return new UnitOnlineDataResponse(false, null, ex.Message);
                }
            });
        }

        /// <summary>
        /// Асинхронный метод запроса пользовательских данных датчиков ТС
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <returns>Ответ.</returns>
        public Task<UnitOnlineDataSensorCustomsResponse> RequestSensorCustomData(UnitOnlineDataSensorCustomsRequest request)
        {
            return Task.Factory.StartNew(() =>
            {
                if (request == null || request.UnitIds == null)
                {
                    return new UnitOnlineDataSensorCustomsResponse(false, null, null);
                }

                var repository = RepositoryController.Instance.GetRepository<IOnlineDataRepository2>();
                if (repository == null)
                {
                    return new UnitOnlineDataSensorCustomsResponse(false, null, null);
                }

                IReadOnlyList<int> unitIds = request.UnitIds;
                if (unitIds.Count == 0)
                {
                    // An empty unit list is a success with an empty list, without calling the
                    // repository.
                    return new UnitOnlineDataSensorCustomsResponse(true, new ReadOnlyList<UnitOnlineDataSensorCustomsDto>(), null);
                }
                
                try
                {
                    var data = new List<UnitOnlineDataSensorCustomsDto>();
                    int numberOfParts = unitIds.Count / NumberOfIdsInRequest + (unitIds.Count % NumberOfIdsInRequest > 0 ? 1 : 0);
                    int i = 0;
                    // Ids are dealt round-robin into parts of at most 1000, as in
                    // RequestUnitOnlineData.
                    var groups = unitIds.GroupBy(item => i++ % numberOfParts);
                    foreach (var group in groups)
                    {
                        // Each part carries only the id subset and the requested sensors.
                        var requsetPart = new UnitOnlineDataSensorCustomsRequest(new ReadOnlyList<int>(group.ToArray()), request.Sensors);
                        var response = repository.GetUnitOnlineDataSensorCustoms(requsetPart );
                        // Parts with no successful data are dropped without failing the whole
                        // request.
                        if (response != null && response.IsSuccess && response.Data != null)
                        {
                            data.AddRange(response.Data);
                        }
                    }

                    return new UnitOnlineDataSensorCustomsResponse(true, new ReadOnlyList<UnitOnlineDataSensorCustomsDto>(data), null);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                    var connectionException = ex as ScoutConnectionException;
                    if (connectionException != null)
                    {
                        // Connection failures are passed on with NeedShowMessage cleared, matching
                        // RequestUnitOnlineData.
                        connectionException.NeedShowMessage = false;
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                    else
                        ExceptionPolicy.Instance.HandleException(new ScoutException(ex.Message, ex, false));
                    return new UnitOnlineDataSensorCustomsResponse(false, null, ex.Message);
                }
            });
        }


        /// <summary>
        /// Асинхронный метод запроса информации о состоянии терминалов
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <returns>Ответ.</returns>
        public Task<TerminalOnlineDataResponse> RequestOnlineDataForTerminals(TerminalOnlineDataRequest request)
        {
            return Task.Factory.StartNew(() =>
            {
                // The repository is looked up before the request is checked, so it is fetched even
                // for invalid input.
                IOnlineDataRepository2 repository = RepositoryController.Instance.GetRepository<IOnlineDataRepository2>();
                // An empty id list is a failure here, while the unit methods treat it as success.
                if (request == null || request.TerminalIds == null || request.TerminalIds.Count == 0 ||
                    repository == null)
                {
                    // Failures return an empty list rather than null data.
                    return new TerminalOnlineDataResponse(false, new ReadOnlyList<TerminalOnlineDataDto>(), null);
                }

                try
                {
                    // The whole request goes out in one call without splitting, and the
                    // repository's response is returned as is.
                    return repository.GetTerminalOnlineData(request);

                }
                catch (Exception ex)
                {
                    // Unlike the other methods, this catch does not write to the exception log,
                    // and it always wraps the exception in a ScoutException.
                    ExceptionPolicy.Instance.HandleException(new ScoutException(ex.Message, ex, false));
                    // No error text is returned, so callers see only the failure flag.
                    return new TerminalOnlineDataResponse(false, new ReadOnlyList<TerminalOnlineDataDto>(), null);
                }   
            });
        }
    }
}
