/*
 * Serves online data requests for hinged equipment, units, sensor custom data and terminals
 * through one lazily created shared instance. Each public method runs its work on a task, checks
 * the request, gets a repository from a controller and queries it. Unit and sensor custom requests
 * are cut into chunks sized by the client's capability limits, and hinged equipment ids are cut
 * into groups of about 1000. The results of each chunk are merged into one response. Failures
 * inside the try blocks are logged or passed to the exception policy, and the caller gets an
 * unsuccessful response instead of a faulted task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Explorer.HingedEquipments;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.OnlineData;

namespace Scout.Plugins.Core.Client.OnlineData
{
    public class OnlineDataModel
    {
        /// <summary>
        /// Chunk size used for hinged equipment groups, and the fallback chunk size when the
        /// capability limits give none or give a value of zero or less.
        /// </summary>
        private const int DefaultNumberOfIdsInRequest = 1000;

        /// <summary>
        /// ExecutionAndPublication means that if several threads ask for the instance at the same
        /// moment, the factory runs only once and all of them get the same object.
        /// </summary>
        private static readonly Lazy<OnlineDataModel> InstanceFactory = new Lazy<OnlineDataModel>(() => new OnlineDataModel(), LazyThreadSafetyMode.ExecutionAndPublication);

        public static OnlineDataModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        /// <summary>
        /// The constructor is private, so the only way to get an instance is through Instance.
        /// </summary>
        private OnlineDataModel()
        {

        }

        /// <summary>
        /// Fetches the current session text for each terminal id and returns it keyed by terminal
        /// id. Exceptions are caught inside the task, so the returned task completes normally with
        /// IsSuccess false instead of faulting.
        /// </summary>
        public Task<HingedEquipmentOnlineDataResponse> RequestHintedEquipmentOnlineData(HingedEquipmentOnlineDataRequest request)
        {
            return Task<HingedEquipmentOnlineDataResponse>.Factory.StartNew(() =>
            {
                try
                {
                    // A null request or null id list gives an unsuccessful response with no data
                    // and no message.
                    if (request == null || request.TerminalIds == null)
                    {
                        return new HingedEquipmentOnlineDataResponse(false, null, null);
                    }

                    var repository = HingedEquipmentRepositoryController.Instance.GetRepository();
                    
                    if (repository == null)
                    {
                        return new HingedEquipmentOnlineDataResponse(false, null, null);
                    }

                    // Works out how many groups to use by rounding up. For example, 2500 ids give
                    // 2 full groups plus a remainder of 500, so 3 groups.
                    int numberOfParts = request.TerminalIds.Count / DefaultNumberOfIdsInRequest;
                    if (request.TerminalIds.Count % DefaultNumberOfIdsInRequest > 0)
                    {
                        ++numberOfParts;
                    }

                    var i = 0;
                    // Ids are dealt round-robin by their position, so groups are not contiguous
                    // ranges. With 3 groups, positions 0, 3, 6 and so on go to group 0. GroupBy is
                    // deferred, so the shared counter i only advances while the loop enumerates.
                    // For an empty list the key selector never runs, so the modulo by zero is
                    // never reached and the result is an empty success.
                    var splittedIds = request.TerminalIds.GroupBy(item => i++ % numberOfParts);

                    var result = new Dictionary<int, string>(request.TerminalIds.Count);
                    foreach (var ids in splittedIds)
                    {
                        // Groups are requested one after another, and each one is waited on before
                        // the next starts.
                        var task = repository.GetCurrentSessionsAsync(ids != null ? ids.ToArray() : null);
                        Task.WaitAll(new[] {task}, TimeSpan.FromMinutes(1));
                        var sessions = task != null ? task.Result : null;
                        if (sessions != null)
                        {
                            foreach (var session in sessions)
                            {
                                if (session != null)
                                {
                                    // The indexer assignment means a later session for the same
                                    // terminal id replaces an earlier one instead of throwing.
                                    result[session.TerminalId] = session.SessionText;
                                }
                            }
                        }
                    }

                    return new HingedEquipmentOnlineDataResponse(true, new ReadOnlyDictionary<int, string>(result), null);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                    // Connection exceptions go to the policy unchanged. Any other exception is
                    // wrapped in a ScoutException first. The message is also returned in the
                    // response.
                    if (ex is ScoutConnectionException)
                    {
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                    else
                    {
                        ExceptionPolicy.Instance.HandleException(new ScoutException(ex.Message, ex, false));
                    }

                    return new HingedEquipmentOnlineDataResponse(false, null, ex.Message);
                }
            });
        }

        /// <summary>
        /// Loads online data for units in chunks and concatenates the DTOs in chunk order. The
        /// request checks and the repository lookup sit outside the try block, so an exception
        /// there faults the returned task instead of producing an unsuccessful response.
        /// </summary>
        public Task<UnitOnlineDataResponse> RequestUnitOnlineData(UnitOnlineDataRequest request)
        {
            return Task.Factory.StartNew(() =>
            {
                if (request == null || request.UnitIds == null)
                {
                    return new UnitOnlineDataResponse(false, null, null);
                }

                var repository = RepositoryController.Instance.GetRepository<IOnlineDataRepository2>();
                if (repository == null)
                {
                    return new UnitOnlineDataResponse(false, null, null);
                }

                var ids = request.UnitIds;
                // An empty id list succeeds at once with an empty list and makes no repository
                // call.
                if (ids.Count == 0)
                {
                    return new UnitOnlineDataResponse(true, new ReadOnlyList<UnitOnlineDataDto>(), null);
                }

                try
                {
                    var loaded = new List<UnitOnlineDataDto>();
                    // The limit may be missing, or the limitations object may be null. Either
                    // case, and any value of zero or less, falls back to 1000.
                    var chunkCount = CapabilityModel.Instance.GetCurrentClientLimitations()?.OnlineDataRequestChunkCount;
                    if (!chunkCount.HasValue || chunkCount <= 0)
                    {
                        chunkCount = DefaultNumberOfIdsInRequest;
                    }

                    var chunk = new List<int>();
                    foreach (var id in ids)
                    {
                        chunk.Add(id);
                        // Ids are sent in contiguous chunks in input order. For example, 2500 ids
                        // with a chunk size of 1000 send 1000 here, then 1000 here, and the last
                        // 500 go out after the loop.
                        if (chunk.Count >= chunkCount)
                        {
                            // Each chunk request copies every flag and the sensor list from the
                            // caller's request, so only the id set changes.
                            UnitOnlineDataRequest preparedRequest = new UnitOnlineDataRequest(new ReadOnlyList<int>(chunk.ToArray()), request.NeedDeviceId, request.NeedNavigation, request.NeedAddresss, request.NeedDriver, request.NeedConnectionInfo, request.Sensors);
                            var response = repository.GetUnitOnlineData(preparedRequest);
                            // If one chunk comes back null, unsuccessful or without data, it is
                            // skipped silently, and the overall response is still marked
                            // successful.
                            if (response != null && response.IsSuccess && response.Data != null)
                            {
                                loaded.AddRange(response.Data);
                            }

                            chunk.Clear();
                        }
                    }

                    // Sends the remainder that did not fill a whole chunk.
                    if (chunk.Count > 0)
                    {
                        UnitOnlineDataRequest preparedRequest = new UnitOnlineDataRequest(new ReadOnlyList<int>(chunk.ToArray()), request.NeedDeviceId, request.NeedNavigation, request.NeedAddresss, request.NeedDriver, request.NeedConnectionInfo, request.Sensors);
                        var response = repository.GetUnitOnlineData(preparedRequest);
                        if (response != null && response.IsSuccess && response.Data != null)
                        {
                            loaded.AddRange(response.Data);
                        }

                        chunk.Clear();
                    }

                    return new UnitOnlineDataResponse(true, new ReadOnlyList<UnitOnlineDataDto>(loaded), null);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                    ScoutConnectionException scoutConnectionException = ex as ScoutConnectionException;
                    if (scoutConnectionException != null)
                    {
                        // The error message is turned off before the exception policy sees the
                        // connection exception.
                        scoutConnectionException.NeedShowMessage = false;
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                    else
                    {
                        ExceptionPolicy.Instance.HandleException(new ScoutException(ex.Message, ex, false));
                    }

                    return new UnitOnlineDataResponse(false, null, ex.Message);
                }
            });
        }

        /// <summary>
        /// Does the same chunking as RequestUnitOnlineData but for sensor custom data. Each chunk
        /// request carries only the ids and the caller's sensor list.
        /// </summary>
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

                var ids = request.UnitIds;
                if (ids.Count == 0)
                {
                    return new UnitOnlineDataSensorCustomsResponse(true, new ReadOnlyList<UnitOnlineDataSensorCustomsDto>(), null);
                }

                try
                {
                    var loaded = new List<UnitOnlineDataSensorCustomsDto>();
                    // Uses the same chunk-size rule as unit data: a missing or non-positive limit
                    // falls back to 1000.
                    var chunkCount = CapabilityModel.Instance.GetCurrentClientLimitations()?.OnlineDataRequestChunkCount;
                    if (!chunkCount.HasValue || chunkCount <= 0)
                    {
                        chunkCount = DefaultNumberOfIdsInRequest;
                    }

                    var chunk = new List<int>();
                    foreach (var id in ids)
                    {
                        chunk.Add(id);
                        if (chunk.Count >= chunkCount)
                        {
                            UnitOnlineDataSensorCustomsRequest prepareRequest = new UnitOnlineDataSensorCustomsRequest(new ReadOnlyList<int>(chunk.ToArray()), request.Sensors);
                            var response = repository.GetUnitOnlineDataSensorCustoms(prepareRequest);
                            if (response != null && response.IsSuccess && response.Data != null)
                            {
                                loaded.AddRange(response.Data);
                            }

                            chunk.Clear();
                        }
                    }

                    if (chunk.Count > 0)
                    {
                        UnitOnlineDataSensorCustomsRequest prepareRequest = new UnitOnlineDataSensorCustomsRequest(new ReadOnlyList<int>(chunk.ToArray()), request.Sensors);
                        var response = repository.GetUnitOnlineDataSensorCustoms(prepareRequest);
                        if (response != null && response.IsSuccess && response.Data != null)
                        {
                            loaded.AddRange(response.Data);
                        }

                        chunk.Clear();
                    }

                    return new UnitOnlineDataSensorCustomsResponse(true, new ReadOnlyList<UnitOnlineDataSensorCustomsDto>(loaded), null);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                    ScoutConnectionException scoutConnectionException = ex as ScoutConnectionException;
                    if (scoutConnectionException != null)
                    {
                        scoutConnectionException.NeedShowMessage = false;
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                    else
                    {
                        ExceptionPolicy.Instance.HandleException(new ScoutException(ex.Message, ex, false));
                    }

                    return new UnitOnlineDataSensorCustomsResponse(false, null, ex.Message);
                }
            });
        }

        /// <summary>
        /// Passes the whole request to the repository in one call, with no chunking.
        /// </summary>
        public Task<TerminalOnlineDataResponse> RequestOnlineDataForTerminals(TerminalOnlineDataRequest request)
        {
            return Task.Factory.StartNew(() =>
            {
                var repository = RepositoryController.Instance.GetRepository<IOnlineDataRepository2>();
                // A null request, a null or empty id list, or a missing repository all give an
                // unsuccessful response with an empty list, not a null one.
                if (request == null || request.TerminalIds == null || request.TerminalIds.Count == 0 || repository == null)
                {
                    return new TerminalOnlineDataResponse(false, new ReadOnlyList<TerminalOnlineDataDto>(), null); 
                }

                try
                {
                    return repository.GetTerminalOnlineData(request);
                }
                catch (Exception ex)
                {
                    // This path does not write to the exception log. The failure response has an
                    // empty list and no message.
                    ExceptionPolicy.Instance.HandleException(new ScoutException(ex.Message, ex, false));
                    return new TerminalOnlineDataResponse(false, new ReadOnlyList<TerminalOnlineDataDto>(), null);
                }
            });
        }
    }
}
