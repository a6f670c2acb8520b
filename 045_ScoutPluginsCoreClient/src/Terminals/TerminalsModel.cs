/*
 * Client-side access to terminal data: it reads terminal lists, counts, previews and spam-day
 * data, and sends create, update, delete, scope-assignment and settings requests through the units
 * repository. Most public methods move the repository call off the caller's thread, either with a
 * Task or with an AsyncWorker that hands the result to a callback. Failures are routed to
 * ExceptionPolicy or the exception log and replaced by an empty array, null, or a response whose
 * Result is false. Scope and position loading first asks for a count, fills that many placeholder
 * view models, then overwrites them in chunks of up to 10000. Bulk creation splits the serials
 * into requests of up to 200 and merges the per-chunk results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.TerminalSpams;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Terminals
{
    /// <summary>
    /// Single shared model reached through Instance; it holds no mutable fields, so every method
    /// works only from its arguments and a repository fetched at call time.
    /// </summary>
    public class TerminalsModel : ModelBase
    {
        #region Init and Construction

        /// <summary>
        /// Largest number of serials sent in one CreateTerminalsV2 call by _SplitSerialsInChunks.
        /// </summary>
        private const Int32 CreatingTerminalsChunkSize = 200;

        /// <summary>
        /// The true argument makes the Lazy thread-safe, so concurrent first reads of Instance
        /// still construct exactly one TerminalsModel.
        /// </summary>
        private static readonly Lazy<TerminalsModel> InstanceFactory = new Lazy<TerminalsModel>(() => new TerminalsModel(), true);

        public static TerminalsModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        /// <summary>
        /// Private so that Instance is the only way to obtain the model.
        /// </summary>
        private TerminalsModel()
        {
        }

        #endregion Init and Construction

        /// <summary>
        /// Returns a task whose result has one view model per terminal the server counts for the
        /// scope; on any exception the task result is an empty array rather than a faulted task.
        /// </summary>
        public Task<UnitViewModel[]> RequestScopeTermninals(Int32 scopeId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    ObjectCountResponse countResult = GetRepository().GetScopeTerminalsCount(new ObjectIdRequest(scopeId));
                    Int32 terminalsCount = 0;
                    // A null count response is treated as zero terminals, which yields an empty
                    // array that the loader returns unchanged because its loop never runs.
                    if (countResult != null)
                    {
                        terminalsCount = countResult.Count;
                    }

                    // Slots are preallocated from the count so later chunks can be written
                    // straight into their index; slots the server never fills keep an empty
                    // TerminalDto.
                    UnitViewModel[] terminals = new UnitViewModel[terminalsCount];
                    for (Int32 i = 0; i < terminalsCount; i++)
                    {
                        terminals[i] = new UnitViewModel(new TerminalDto());

                    }
                    // May return null when a chunk response is missing, even though the count step
                    // succeeded.
                    return ScopeTerminalsLoading(terminals, scopeId);
                }
                catch (Exception exp)
                {
                    // Exceptions from the count call or the placeholder setup end here; exceptions
                    // inside the chunk loader are handled by the loader itself.
                    ExceptionPolicy.Instance.HandleException(exp);
                    return new UnitViewModel[0];
                }
            });
        }

        private UnitViewModel[] ScopeTerminalsLoading(UnitViewModel[] terminals, Int32 scopeId)
        {
            // Binds the scope id into the chunk loader; the loader supplies the chunk size first
            // and the offset second, which become the last two request arguments.
            return UnitsViewModelsLoading(terminals, (chunk, offset) => GetRepository().GetScopeTerminals(new ObjectRelatedChunkRequest(scopeId, offset, chunk)));
        }


        /// <summary>
        /// Same count, placeholder and chunked-load sequence as the scope variant, but keyed by a
        /// position id and using the position repository calls.
        /// </summary>
        public Task<UnitViewModel[]> RequestPositionTerminals(Int32 positionId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    ObjectCountResponse countResult = GetRepository().GetPositionTerminalsCount(new ObjectIdRequest(positionId));
                    Int32 terminalsCount = 0;
                    if (countResult != null)
                    {
                        terminalsCount = countResult.Count;
                    }

                    UnitViewModel[] terminals = new UnitViewModel[terminalsCount];
                    for (Int32 i = 0; i < terminalsCount; i++)
                    {
                        terminals[i] = new UnitViewModel(new TerminalDto());
                    }
                    return PositionUnitsViewModelsLoading(terminals, positionId);
                }
                catch (Exception exp)
                {
                    ExceptionPolicy.Instance.HandleException(exp);
                    return new UnitViewModel[0];
                }
            });
        }

        /// <summary>
        /// Single repository call run on a task; the caller always gets a response object, never a
        /// faulted task.
        /// </summary>
        public Task<TerminalSpamDaysResponse> RequestTerminalsSpamDays(TerminalSpamDaysRequest request)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    TerminalSpamDaysResponse response = GetRepository().GetTerminalsSpamDays(request);
                    stopwatch.Stop();

                    double secs = stopwatch.Elapsed.TotalSeconds;
                    return response;
                }
                catch (Exception exp)
                {
                    ExceptionPolicy.Instance.HandleException(exp);
                    // The typed local gives the null argument the static type
                    // TerminalSpamDayInfo[] when picking the constructor.
                    TerminalSpamDayInfo[] noDays = null;
                    // The exception message is appended directly after the fixed prefix, and the
                    // false argument marks the response as unsuccessful.
                    return new TerminalSpamDaysResponse(noDays, false, "request error" + exp.Message);
                }
            });
        }

        /// <summary>
        /// Position counterpart of ScopeTerminalsLoading, passing the position id into each chunk
        /// request.
        /// </summary>
        private UnitViewModel[] PositionUnitsViewModelsLoading(UnitViewModel[] units, Int32 positionId)
        {
            return UnitsViewModelsLoading(units, (chunk, offset) => GetRepository().GetPositionTerminals(new ObjectRelatedChunkRequest(positionId, offset, chunk)));
        }

        /// <summary>
        /// Maximum number of terminals asked for in one chunk request by UnitsViewModelsLoading.
        /// </summary>
        public const Int32 LoadingTerminalsChunkSize = 10000;

        /// <summary>
        /// Fills the preallocated array in place chunk by chunk and returns the same array, or null
        /// if a chunk response is missing or an exception escapes.
        /// </summary>
        private UnitViewModel[] UnitsViewModelsLoading(UnitViewModel[] terminals, Func<int, int, TerminalDtoCollection> loadMethod)
        {
            if (terminals == null)
            {
                return null;
            }

            try
            {
                int terminalsCount = terminals.Length;
                int offset = 0;
                // Offset advances by the number of terminals actually copied, so a short reply
                // makes the next request start right after the last received item.
                while (offset < terminalsCount)
                {
                    // Requests whatever is left when fewer than a full chunk remain: with 25000
                    // slots the requests are 10000 at 0, 10000 at 10000, then 5000 at 20000.
                    int count = terminals.Length < offset + LoadingTerminalsChunkSize ? terminals.Length - offset : LoadingTerminalsChunkSize;

                    int offsetToLocal = offset;
                    // loadMethod takes the count first and the offset second, matching the lambdas
                    // in the two callers.
                    TerminalDtoCollection response = loadMethod(count, offsetToLocal);
                    // A missing response or terminal array aborts the whole load and discards the
                    // placeholders, rather than returning a partly filled array.
                    if (response == null || response.Terminals == null)
                    {
                        return null;
                    }

                    try
                    {
                        // Clamps to what the server sent: asking for 5000 and getting 3000 copies
                        // 3000, and the offset then moves only 3000.
                        count = Math.Min(count, response.Terminals.Length);

                        // j walks the absolute slot range; j minus the chunk offset is the index
                        // into the server's chunk.
                        for (int j = offsetToLocal; j < count + offsetToLocal; j++)
                        {
                            // Only the Terminal of the existing view model is replaced, so any
                            // references already held to the placeholder objects see the loaded
                            // data.
                            terminals[j].Terminal = response.Terminals[j - offsetToLocal];
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // If the server returns an empty chunk, count becomes 0 and loading stops;
                    // the remaining slots keep their empty TerminalDto.
                    if (count == 0)
                    {
                        break;
                    }
                    // With no break, the loop ends once offset reaches the array length.
                    offset += count;

                    // Pauses 10 ms after every chunk, including the last, so 25000 slots wait
                    // three times.
                    Thread.Sleep(10);
                }

                // Returns the caller's own array instance, now filled.
                return terminals;
            }
            catch (Exception exp)
            {
                // Exceptions from loadMethod end here and turn the result into null.
                ExceptionPolicy.Instance.HandleException(exp);
                return null;
            }
        }

        /// <summary>
        /// Asks RepositoryController on every call instead of caching, so each operation uses
        /// whatever repository is registered at that moment.
        /// </summary>
        private IUnitsRepository GetRepository()
        {
            return RepositoryController.Instance.GetRepository<IUnitsRepository>();
        }

        /// <summary>
        /// Получить полный список терминалов.
        /// </summary>
        public UnitViewModel[] GetTerminals()
        {
            try
            {
                // A null count response leaves the count at zero, so the following request asks
                // for zero terminals.
                var countResult = GetRepository().GetAllTerminalsCount();

                Int32 terminalsCount = 0;

                if (countResult != null)
                {
                    terminalsCount = countResult.Count;
                }

                // Fetches every terminal in one request from offset 0, unlike the chunked scope
                // and position loading.
                var result = GetRepository().GetAllTerminals(new ObjectChunkRequest(0, terminalsCount));

                // A null response gives an empty array, while a thrown exception below gives null.
                if (result == null)
                {
                    return new UnitViewModel[0];
                }


                // Null entries from the server are dropped, so the result can be shorter than the
                // reported count.
                return
                    result.Terminals
                        .Where(terminal => terminal != null)
                        .Select(terminal => new UnitViewModel(terminal)).ToArray();
            }
            catch (Exception exp)
            {
                // Callers of GetTerminals must handle null on failure.
                ExceptionPolicy.Instance.HandleException(exp);
                return null;
            }
        }

        /// <summary>
        /// Запрос полной информации о предварительном просмотре терминалов
        /// </summary>
        /// <returns>Объект preview для каждого терминала</returns>
        public TerminalPreviewDto[] GetTerminalPreviews()
        {
            try
            {
                // Runs synchronously on the caller's thread; a null response or a null preview
                // array both become an empty array.
                TerminalPreviewDtoCollection response = GetRepository().GetTerminalPreviews();
                if (response == null || response.TerminalPreviews == null)
                {
                    return new TerminalPreviewDto[0];
                }
                else
                {
                    return response.TerminalPreviews;
                }
            }
            catch (Exception exp)
            {
                // Errors are reported and turned into an empty array, so callers never see null
                // from this method.
                ExceptionPolicy.Instance.HandleException(exp);
                return new TerminalPreviewDto[0];
            }
        }

        /// <summary>
        /// Runs on a thread-pool task through Process; an exception or a missing repository gives a
        /// task result of null, since no fallback is passed.
        /// </summary>
        public Task<TerminalPreviewDtoCollection> GetLicensedTerminalPreviews()
        {
            return Process(repo =>
            {
                if (repo == null)
                {
                    return null;
                }
                return repo.GetLicensedTerminalPreviews();
            });
        }

        /// <summary>
        /// Запрос полной информации о терминалах, для которых доступно протокол
        /// </summary>
        /// <param name="protocolId">идентификатор протокола</param>
        /// <returns>Объект preview для каждого терминала</returns>
        public TerminalPreviewDto[] GetProtocolAvailableTerminals(Guid protocolId)
        {
            try
            {
                // The protocol Guid is wrapped in an ObjectGuidRequest; null results and
                // exceptions both produce an empty array.
                TerminalPreviewDtoCollection response = GetRepository().GetProtocolAvailableTerminals(new ObjectGuidRequest(protocolId));
                if (response == null || response.TerminalPreviews == null)
                {
                    return new TerminalPreviewDto[0];
                }
                else
                {
                    return response.TerminalPreviews;
                }
            }
            catch (Exception exp)
            {
                ExceptionPolicy.Instance.HandleException(exp);
                return new TerminalPreviewDto[0];
            }
        }

        /// <summary>
        /// Synchronous query of terminals that can take a license for the given binding, narrowed
        /// by the filter value.
        /// </summary>
        public TerminalPreviewDto[] GetLicenseAssignableTerminals(Guid bindingId, TerminalLicenseFilter filterType)
        {
            try
            {
                // The binding id and filter travel together in one request object.
                LicenseFiltrationTerminalsRequest request = new LicenseFiltrationTerminalsRequest(bindingId, filterType);
                TerminalPreviewDtoCollection response = GetRepository().GetLicenseAssignableTerminals(request);
                if (response == null || response.TerminalPreviews == null)
                {
                    // As with the other preview queries, null is replaced by an empty array.
                    return new TerminalPreviewDto[0];
                }
                else
                {
                    return response.TerminalPreviews;
                }
            }
            catch (Exception exp)
            {
                ExceptionPolicy.Instance.HandleException(exp);
                return new TerminalPreviewDto[0];
            }
        }



        /// <summary>
        /// Synchronous and unguarded, so repository exceptions reach the caller;
        /// RequestAssignScopes is the guarded background variant.
        /// </summary>
        public void AssignScopes(ObjectScopesAssignment request)
        {
            GetRepository().AssignTerminalScopes(request);
        }

        /// <summary>
        /// Fetches the scope ids assigned to one terminal in the background and hands the response
        /// to callback.
        /// </summary>
        public void RequestAssignedScopes(Int32 terminalId, Action<AssignedScopesResponse> callback)
        {
            Func<AssignedScopesResponse> asynchCallMethod = () =>
                {
                    try
                    {
                        var response = GetRepository().GetTerminalAssignedScopes(new ObjectIdRequest(terminalId));
                        return response;
                    }
                    catch (Exception exp)
                    {
                        ExceptionPolicy.Instance.HandleException(exp);
                        // On failure the callback receives a response with an empty scope array
                        // instead of null.
                        return new AssignedScopesResponse { AssignedScopes = new Int32[0] };
                    }
                };

            new AsyncWorker<AssignedScopesResponse>(asynchCallMethod, true).GetResult(callback);
        }

        /// <summary>
        /// Batch variant that sends all terminal ids in one ObjectIdsRequest and uses the same
        /// empty-array failure response.
        /// </summary>
        public void RequestAssignedScopes(Int32[] terminalIds, Action<AssignedScopesResponse> callback)
        {
            Func<AssignedScopesResponse> asynchCallMethod = () =>
                {
                    try
                    {
                        var response = GetRepository().GetTerminalsAssignedScopes(new ObjectIdsRequest(terminalIds));
                        return response;
                    }
                    catch (Exception exp)
                    {
                        ExceptionPolicy.Instance.HandleException(exp);
                        return new AssignedScopesResponse { AssignedScopes = new Int32[0] };
                    }
                };

            new AsyncWorker<AssignedScopesResponse>(asynchCallMethod, true).GetResult(callback);
        }

        /// <summary>
        /// Sends the edited TerminalDto in the background; the callback receives the server
        /// response, or null if the call threw.
        /// </summary>
        public void RequestUpdateTerminal(TerminalDto terminal, Action<ObjectOperationResponse> callback)
        {
            Func<ObjectOperationResponse> asynchCallMethod = () =>
                {
                    try
                    {
                        var response = GetRepository().UpdateTerminal(terminal);
                        return response;
                    }
                    catch (Exception exp)
                    {
                        ExceptionPolicy.Instance.HandleException(exp);
                        return null;
                    }
                };

            new AsyncWorker<ObjectOperationResponse>(asynchCallMethod, true).GetResult(callback);
        }

        /// <summary>
        /// Background scope assignment with no result value; a failure is only reported through
        /// ExceptionPolicy.
        /// </summary>
        public void RequestAssignScopes(ObjectScopesAssignment assignment, Action onAssignedCallback)
        {
            Action asynchCallMethod = () =>
                {
                    try
                    {
                        GetRepository().AssignTerminalScopes(assignment);
                    }
                    catch (Exception exp)
                    {
                        ExceptionPolicy.Instance.HandleException(exp);
                    }
                };

            // Uses the non-generic AsyncWorker because nothing is returned; onAssignedCallback
            // goes to Start with the work.
            new AsyncWorker(asynchCallMethod).Start(onAssignedCallback);
        }

        /// <summary>
        /// Background delete of one terminal; the callback gets no indication of success or
        /// failure.
        /// </summary>
        public void RequestDeleteTerminal(Int32 terminalId, Action callback)
        {
            Action asynchCallMethod = () =>
                {
                    try
                    {
                        GetRepository().DeleteTerminal(new ObjectIdRequest(terminalId));
                    }
                    catch (Exception exp)
                    {
                        ExceptionPolicy.Instance.HandleException(exp);
                    }
                };

            new AsyncWorker(asynchCallMethod).Start(callback);
        }

        /// <summary>
        /// Deletes several terminals in one request; the callback receives the server response on
        /// failure and a fresh success response otherwise.
        /// </summary>
        public void RequestDeleteTerminals(Int32[] terminalIds, Action<ObjectOperationResponse> callback)
        {
            Func<ObjectOperationResponse> asynchCallMethod = () =>
            {
                try
                {
                    ObjectOperationResponse response = GetRepository().DeleteTerminals(new ObjectIdsRequest(terminalIds));
                    // A null response or one with Result false is passed through unchanged, so the
                    // callback can receive null.
                    if (response == null || response.Result == false)
                    {
                        return response;
                    }
                }
                catch (Exception exp)
                {
                    // A thrown exception is reported to the callback as a failed operation.
                    ExceptionPolicy.Instance.HandleException(exp);
                    return new ObjectOperationResponse(false);
                }

                // A successful server response is replaced by a new one with Result true, so any
                // other fields the server set are not forwarded.
                return new ObjectOperationResponse
                    {
                        Result = true
                    };
            };

            // Unlike the other generic workers here, this one is created with false.
            new AsyncWorker<ObjectOperationResponse>(asynchCallMethod, false).GetResult(callback);
        }


        /// <summary>
        /// Creates one terminal in the background; the callback receives the new id response.
        /// </summary>
        public void RequestCreateTerminal(TerminalDto terminal, Action<ObjectIdResponse> callback)
        {
            Func<ObjectIdResponse> asynchCallMethod = () =>
                {
                    try
                    {
                        var response = GetRepository().CreateTerminal(terminal);
                        return response;
                    }
                    catch (Exception exp)
                    {
                        ExceptionPolicy.Instance.HandleException(exp);
                        // On an exception the callback gets a response with no id and Result
                        // false, not null.
                        return new ObjectIdResponse { Id = null, Result = false };
                    }
                };

            new AsyncWorker<ObjectIdResponse>(asynchCallMethod, true).GetResult(callback);
        }


        /// <summary>
        /// Creates many terminals by splitting the serials into chunks and sending one
        /// CreateTerminalsV2 call per chunk, merging the results into one response for the
        /// callback.
        /// </summary>
        public void RequestCreateTerminals(CreateTerminalsRequestV2 request, Action<CreateTerminalsResponse> callback)
        {
            Func<CreateTerminalsResponse> asynchCallMethod = () =>
            {
                // Accumulators across all chunks, filled in chunk order.
                List<string> failedTerminalsSerialIds = new List<string>();
                List<CreateTerminalsResponseItem> successTerminals = new List<CreateTerminalsResponseItem>();

                // Empty request or serials give zero chunks, and the callback then gets a response
                // with two empty lists.
                CreateTerminalsRequestV2[] serialRequests = _SplitCreatingRequestInChunks(request);
                if (serialRequests == null)
                {
                    return null;
                }

                // Fetched once, so every chunk goes to the same repository.
                IUnitsRepository repository = GetRepository();

                foreach (CreateTerminalsRequestV2 requestChunk in serialRequests)
                {
                    if (requestChunk == null)
                    {
                        continue;
                    }

                    try
                    {
                        CreateTerminalsResponse tempResult = repository.CreateTerminalsV2(requestChunk);
                        // A null chunk result counts every serial of that chunk as failed.
                        if (tempResult == null)
                        {
                            foreach (string tempSerial in requestChunk.Serials)
                            {
                                failedTerminalsSerialIds.Add(tempSerial);
                            }
                            continue;
                        }

                        // Null entries in the server's lists are skipped rather than copied.
                        if (tempResult.FailureTerminalsSerialIds != null)
                        {
                            foreach (string failureTerminalsSerialId in tempResult.FailureTerminalsSerialIds)
                            {
                                if (failureTerminalsSerialId != null)
                                {
                                    failedTerminalsSerialIds.Add(failureTerminalsSerialId);
                                }
                            }
                        }

                        if (tempResult.SuccessTerminals != null)
                        {
                            foreach (CreateTerminalsResponseItem successTerminal in tempResult.SuccessTerminals)
                            {
                                if (successTerminal != null)
                                {
                                    successTerminals.Add(successTerminal);
                                }
                            }
                        }
                    }
                    catch (Exception tempException)
                    {
                        // A chunk that throws is reported and skipped; its serials appear in
                        // neither list, and the remaining chunks are still sent.
                        ExceptionPolicy.Instance.HandleException(tempException);
                    }
                }

                // One failing chunk does not stop the others, so the response can mix successes
                // and failures.
                return new CreateTerminalsResponse(successTerminals, failedTerminalsSerialIds);
            };

            new AsyncWorker<CreateTerminalsResponse>(asynchCallMethod, true).GetResult(callback);

        }

        /// <summary>
        /// Builds one request per serial chunk, each copying the other settings from the original;
        /// 450 serials give three requests of 200, 200 and 50.
        /// </summary>
        private CreateTerminalsRequestV2[] _SplitCreatingRequestInChunks(CreateTerminalsRequestV2 request)
        {
            // A null request or null serials give an empty array, so the caller sends nothing.
            if (request?.Serials == null)
            {
                return new CreateTerminalsRequestV2[0];
            }

            List<List<string>> chunks = _SplitSerialsInChunks(request.Serials);
            List<CreateTerminalsRequestV2> resultChunksList = new List<CreateTerminalsRequestV2>();
            if (chunks == null)
            {
                chunks = new List<List<string>>();
            }
            foreach (List<string> chunkSerials in chunks)
            {
                if (chunkSerials == null)
                {
                    continue;
                }

                CreateTerminalsRequestV2 resultRequest = new CreateTerminalsRequestV2
                {
                    CreateUnits = request.CreateUnits,
                    ScopeIds = request.ScopeIds,
                    TerminalTemplate = request.TerminalTemplate,
                    Serials = chunkSerials.ToArray(),
                    UnitTemplate = request.UnitTemplate
                };

                resultChunksList.Add(resultRequest);
            }

            return resultChunksList.ToArray();
        }

        /// <summary>
        /// Cuts the serials into consecutive lists of at most CreatingTerminalsChunkSize, keeping
        /// their order; null entries are kept.
        /// </summary>
        private List<List<string>> _SplitSerialsInChunks(IList<string> serials)
        {
            List<List<string>> result = new List<List<string>>();
            if (serials == null)
            {
                return result;
            }

            List<string> currentChunk = new List<string>(CreatingTerminalsChunkSize);
            foreach (string serial in serials)
            {
                // The check runs before adding, so a full list is closed only when another serial
                // arrives, and no empty list is left at the end for exactly 200 or 400 serials.
                if (currentChunk.Count >= CreatingTerminalsChunkSize)
                {
                    result.Add(currentChunk);
                    currentChunk = new List<string>();
                }

                currentChunk.Add(serial);
            }

            // Adds the last partial list; an empty input produces an empty result.
            if (currentChunk.Count > 0)
            {
                result.Add(currentChunk);
            }

            return result;
        }

        /// <summary>
        /// Saves terminal config access profiles on a task; exceptions are reported and the task
        /// result is then null.
        /// </summary>
        public Task<ObjectOperationResponse> RequestSaveConfigAccessProfiles(TerminalConfigAccessCollection request)
        {
            return ProcessAsync(() => ProcessSaveTerminalConfigAccessProfiles(request));
        }

        private ObjectOperationResponse ProcessSaveTerminalConfigAccessProfiles(TerminalConfigAccessCollection request)
        {
            // A null request is answered with false, which the return type must accept through an
            // implicit conversion to ObjectOperationResponse.
            if (request == null)
            {
                return false;
            }

            ObjectOperationResponse result = GetRepository().SaveTerminalConfigAccessProfiles(request);
            // A null server answer becomes an explicit failure response.
            if (result == null)
            {
                return new ObjectOperationResponse(false);
            }

            return result;
        }

        /// <summary>
        /// Saves automatic firmware-update settings on a task, using the same null and failure
        /// handling as the config-access save.
        /// </summary>
        public Task<ObjectOperationResponse> RequestSaveAutoUpdateFirmware(TerminalAutoUpdateFirmwareCollection request)
        {
            return ProcessAsync(() => ProcessSaveAutoUpdateFirmware(request));
        }

        /// <summary>
        /// Synchronous body run by RequestSaveAutoUpdateFirmware inside ProcessAsync.
        /// </summary>
        private ObjectOperationResponse ProcessSaveAutoUpdateFirmware(TerminalAutoUpdateFirmwareCollection request)
        {
            if (request == null)
            {
                return false;
            }

            ObjectOperationResponse result = GetRepository().SaveTerminalAutoUpdateFirmware(request);
            if (result == null)
            {
                return new ObjectOperationResponse(false);
            }

            return result;
        }

        /// <summary>
        /// Runs processMethod on a task; if it throws it is reported to ExceptionPolicy and
        /// fallbackMethod runs, whose errors go only to the exception log; with neither producing a
        /// value the result is default(TOut), which is null for the response types used here.
        /// </summary>
        private static Task<TOut> ProcessAsync<TOut>(Func<TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            // StartNew without an explicit scheduler uses TaskScheduler.Current, so when called
            // from inside a task on another scheduler the work runs there.
            return Task.Factory.StartNew(() =>
            {
                if (processMethod != null)
                {
                    try
                    {
                        return processMethod();
                    }
                    catch (Exception exp)
                    {
                        ExceptionPolicy.Instance.HandleException(exp);
                    }
                }

                if (fallbackMethod != null)
                {
                    try
                    {
                        return fallbackMethod();
                    }
                    catch (Exception exp)
                    {
                        LogManager.ExceptionLog.ErrorException(exp);
                    }
                }

                return default(TOut);
            });
        }

        /// <summary>
        /// Passes the repository to processMethod and pins the work to TaskScheduler.Default, so it
        /// runs on the thread pool regardless of the caller's scheduler.
        /// </summary>
        private Task<TOut> Process<TOut>(Func<IUnitsRepository, TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
            {
                IUnitsRepository repo = GetRepository();
                // A null repository skips processMethod and goes straight to the fallback or the
                // default value.
                if (repo != null && processMethod != null)
                {
                    try
                    {
                        return processMethod(repo);
                    }
                    catch (Exception exp)
                    {
                        // Unlike ProcessAsync, errors here are only written to the exception log
                        // and do not go through ExceptionPolicy.
                        LogManager.ExceptionLog.ErrorException(exp);
                    }
                }

                if (fallbackMethod != null)
                {
                    try
                    {
                        return fallbackMethod();
                    }
                    catch (Exception exp)
                    {
                        LogManager.ExceptionLog.ErrorException(exp);
                    }
                }

                return default(TOut);
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }
    }
}
