/*
 * Wraps the gateway repository for the client manager. Each public call runs on a thread-pool task
 * through ProcessOperation, which looks up the IP2GatewaysRepository from RepositoryController on
 * every call. If the repository work throws, ProcessOperation logs the exception and returns the
 * result type's default (null for these types) instead of faulting. Most methods pass one
 * repository call straight through. The port and translation readers also turn stored DTOs into
 * view models by deserializing their byte-array protocol, provider or channel configurations with
 * type-specific readers and asking matching editors for display text. ApplyTerminalPortAssignments
 * reads each affected port, merges assign and unassign requests into its terminal list, and writes
 * the whole port back in one update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Platform2;
using Scout.Plugins.Core.Platform2.Gateways;
using Scout.Plugins.Core.Platform2.GatewayPorts;
using Scout.Plugins.Core.Platform2.GatewayPorts.Serialization;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Ports;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
using Scout.Plugins.Core.Client.TerminalGateway.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Client.Manager.Gateways2.Translations;
using Scout.Plugins.Core.Platform2.GatewayTranslations;
using Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Infrastructure.Logging;
using System.Collections.ObjectModel;
using System.Threading.Tasks;


namespace Scout.Plugins.Core.Client.Manager.Gateways2
{
    public class P2GatewaysModel
    {
        /// <summary>
        /// Created on first access to Instance. The true flag makes the Lazy thread-safe, so
        /// concurrent first callers all receive the same single instance.
        /// </summary>
        private static readonly Lazy<P2GatewaysModel> S_Instance;

        static P2GatewaysModel()
        {
            S_Instance = new Lazy<P2GatewaysModel>(() => new P2GatewaysModel(), true);
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the model.
        /// </summary>
        private P2GatewaysModel()
        {
        }

        public static P2GatewaysModel Instance
        {
            get { return S_Instance.Value; }
        }

        /// <summary>
        /// Looked up on every operation rather than cached, so each task uses whatever repository
        /// RepositoryController holds at that moment. A null result sends ProcessOperation to its
        /// fallback.
        /// </summary>
        private static IP2GatewaysRepository GetGatewaysRepository()
        {
            return RepositoryController.Instance.GetRepository<IP2GatewaysRepository>();
        }

        #region GatewayPorts

        /// <summary>
        /// Runs processMethod against the repository on a thread-pool task and turns failures into
        /// a quiet default. It first tries processMethod. If the repository is missing,
        /// processMethod is null, or it throws, it tries fallbackMethod. If that is absent or
        /// throws too, it returns default(TOut). For example, GetGateway(7) with a repository that
        /// throws yields a completed task whose result is null, with the exception only in the log.
        /// </summary>
        private Task<TOut> ProcessOperation<TOut>(Func<IP2GatewaysRepository, TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            // TaskScheduler.Default keeps the work on the thread pool even when the caller runs
            // under another current scheduler, such as a UI one. CancellationToken.None means the
            // queued work cannot be cancelled.
            return Task.Factory.StartNew(() =>
            {
                var repo = GetGatewaysRepository();
                if (repo != null && processMethod != null)
                {
                    try
                    {
                        return processMethod(repo);
                    }
                    catch (Exception ex)
                    {
                        // Logged and swallowed, so the caller sees a completed task. Execution
                        // continues to the fallback, if one was given.
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }

                if (fallbackMethod != null)
                {
                    try
                    {
                        return fallbackMethod();
                    }
                    catch (Exception ex)
                    {
                        // A failing fallback is treated the same way: logged, then the default
                        // value is returned.
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }

                // Reached when both paths are unavailable or failed. For the reference types
                // returned by this class this is null, so callers must null-check results.
                return default(TOut);
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// The public wrappers supply no fallback, so any failure reaches the caller as a null
        /// result.
        /// </summary>
        public Task<P2GatewayInfoCollection> GetAllGateways()
        {
            return ProcessOperation(repository => repository.GetAllGateways());
        }

        public Task<P2GatewayInfo> GetGateway(int gatewayId)
        {
            return ProcessOperation(repo => repo.GetGateway(gatewayId));
        }

        public Task<P2GatewayInfoCollectionV2> GetAllGatewaysV2()
        {
            return ProcessOperation(repository => repository.GetAllGatewaysV2());
        }

        public Task<P2GatewayInfoV2> GetGatewayV2(int gatewayId)
        {
            return ProcessOperation(repo => repo.GetGatewayV2(gatewayId));
        }

        public Task<ObjectOperationResponse> CheckeLogin(string login)
        {
            return ProcessOperation(repo => repo.CheckeGatewayLogin(login));
        }
        
        public Task<TerminalDtoCollection> GetGatewayTerminals(int gatewayId)
        {
            return ProcessOperation(repository => repository.GetGatewayTerminals(gatewayId));
        }

        public Task<TerminalPreviewDtoCollection> GetGatewayTerminalPreviews(int gatewayId)
        {
            return ProcessOperation(repo => repo.GetGatewayTerminalPreviews(gatewayId));
        }

        public Task<ObjectIdResponse> CreateGateway(GatewayCreationRequest request)
        {
            return ProcessOperation(repo => repo.CreateGateway(request));
        }

        public Task<ObjectIdResponse> CreateGatewayV2(GatewayCreationRequestV2 request)
        {
            return ProcessOperation(repo => repo.CreateGatewayV2(request));
        }

        public Task<ObjectOperationResponse> DeleteGateway(int gatewayId)
        {
            return ProcessOperation(repo => repo.DeleteGateway(gatewayId));
        }

        /// <summary>
        /// The conversion to view models runs inside the task. Exceptions that escape the converter
        /// are therefore logged and yield null, just like repository errors.
        /// </summary>
        public Task<IReadOnlyCollection<P2GatewayPortInfoViewModel>> GetGatewayPortsInfo(int gatewayId)
        {
            return ProcessOperation(repository => ToGatewayPortInfoCollection(repository.GetGatewayPorts(gatewayId)));
        }

        /// <summary>
        /// ToGatewayPortViewModel catches no deserialization errors. A stored configuration that
        /// cannot be read therefore makes this task return null rather than a partial view model.
        /// </summary>
        public Task<P2GatewayPortViewModel> GetPort(int portId)
        {
            return ProcessOperation(repo => ToGatewayPortViewModel(repo.GetGatewayPort(portId)));
        }

        public Task<ObjectIdResponse> CreateGatewayPort(P2GatewayPortCreateRequest request)
        {
            return ProcessOperation(repo => repo.CreateGatewayPort(request));
        }

        public Task<ObjectOperationResponse> UpdateGatewayPort(P2GatewayPortUpdateRequest updateRequest)
        {
            return ProcessOperation(repo => repo.UpdateGatewayPort(updateRequest));
        }

        public Task<ObjectOperationResponse> DeleteGatewayPort(ObjectIdRequest request)
        {
            return ProcessOperation(repo => repo.DeleteGatewayPort(request));
        }

        public Task<ObjectOperationResponse> StartGatewyPort(ObjectIdRequest request)
        {
            return ProcessOperation(repo => repo.StartGatewayPort(request));
        }

        public Task<ObjectOperationResponse> StopGatewyPort(ObjectIdRequest request)
        {
            return ProcessOperation(repo => repo.StopGatewayPort(request));
        }
        /// <summary>
        /// Builds a flat list of ports across all gateways (see PreparePortsList). This can issue
        /// many repository calls.
        /// </summary>
        public Task<ReadOnlyCollection<GatewayPort>> GetTerminalGatewayPorts()
        {
            return ProcessOperation(PreparePortsList);
        }

        /// <summary>
        /// Applies a batch of per-terminal assign or unassign requests and returns one response per
        /// distinct port and terminal pair. Requests are grouped by port, so each port is read once
        /// and written once with its final terminal list. Every request for that port then shares
        /// the single outcome of that write.
        /// </summary>
        public Task<ReadOnlyCollection<TerminalPortAssignmentResponse>> ApplyTerminalPortAssignments(IReadOnlyCollection<TerminalPortAssignmentRequest> portAssignmentRequests)
        {
            return ProcessOperation(repo =>
            {
                // A null batch returns null, while an empty batch returns an empty collection.
                if (portAssignmentRequests == null)
                {
                    return null;
                }

                List<TerminalPortAssignmentResponse> responses = new List<TerminalPortAssignmentResponse>();
                // Keyed by port id, then terminal id. The inner indexer overwrites, so a later
                // request for the same port and terminal replaces an earlier one. Duplicates
                // therefore yield a single response that reflects the last action.
                Dictionary<int, Dictionary<int, TerminalPortAssignmentRequest>> requestsByPort = new Dictionary<int, Dictionary<int, TerminalPortAssignmentRequest>>();

                foreach (TerminalPortAssignmentRequest request in portAssignmentRequests)
                {
                    // Null entries are dropped here, so every stored request is non-null when it
                    // reaches ToTerminalPortAssignmentResponse.
                    if (request != null)
                    {
                        Dictionary<int, TerminalPortAssignmentRequest> terminalRequests;
                        if (!requestsByPort.TryGetValue(request.PortId, out terminalRequests))
                        {
                            terminalRequests = new Dictionary<int, TerminalPortAssignmentRequest>();
                            requestsByPort[request.PortId] = terminalRequests;
                        }

                        terminalRequests[request.TerminalId] = request;
                    }
                }

                foreach (KeyValuePair<int, Dictionary<int, TerminalPortAssignmentRequest>> requestGroup in requestsByPort)
                {
                    int portId = requestGroup.Key;
                    Dictionary<int, TerminalPortAssignmentRequest> terminalRequests = requestGroup.Value;

                    // Each port group costs one read. The port is fetched by id wrapped in an
                    // ObjectIdRequest.
                    P2GatewayPortDto portDto = repo.GetGatewayPort(new ObjectIdRequest(portId));
                    // A missing port fails every request in its group with PortNotFound, and no
                    // update is sent for it.
                    if (portDto == null)
                    {
                        foreach (KeyValuePair<int, TerminalPortAssignmentRequest> requestKeyValue in terminalRequests)
                        {
                            TerminalPortAssignmentResponse notFoundResponse = ToTerminalPortAssignmentResponse(requestKeyValue.Value, TerminalPortAssignmentErrorCode.PortNotFound);
                            responses.Add(notFoundResponse);
                        }

                        continue;
                    }

                    // Starts from the port's current terminals and drops those with an Unassign
                    // request. Terminals with no request, or with any other action, stay assigned.
                    HashSet<int> finalAssignedTerminalsIds = new HashSet<int>();
                    if (portDto.AssignedTerminals != null)
                    {
                        foreach (int terminalPortId in portDto.AssignedTerminals)
                        {
                            TerminalPortAssignmentRequest request;
                            if (!terminalRequests.TryGetValue(terminalPortId, out request) || request == null || request.ActionType != PortAssignmentActionType.Unassign)
                            {
                                finalAssignedTerminalsIds.Add(terminalPortId);
                            }
                        }
                    }

                    // Then adds every Assign target; the set makes assigning an already assigned
                    // terminal harmless. Example: assigned {1, 2} with Unassign 2 and Assign 3
                    // gives {1, 3}. An Unassign for a terminal not on the port changes nothing,
                    // yet still gets a success response.
                    foreach (KeyValuePair<int, TerminalPortAssignmentRequest> requestKeyValue in terminalRequests)
                    {
                        if (requestKeyValue.Value != null && requestKeyValue.Value.ActionType == PortAssignmentActionType.Assign)
                        {
                            finalAssignedTerminalsIds.Add(requestKeyValue.Key);
                        }
                    }


                    // The update request carries the whole port, so the stored configurations are
                    // deserialized and resent as they are, and only the terminal list changes. An
                    // empty or missing blob stays null.
                    IDeviceDataProtocolConfiguration protocolConfiguration = null;
                    if (portDto.DataProtocolConfiguration != null && portDto.DataProtocolConfiguration.Length != 0)
                    {
                        DeviceDataProtocolCofigurationReader reader = new DeviceDataProtocolCofigurationReader(portDto.ProtocolTypeId);
                        // No try block here. A deserialization exception leaves the whole lambda,
                        // and ProcessOperation logs it and returns null. Responses collected for
                        // earlier port groups are then not returned, although their updates were
                        // already sent.
                        protocolConfiguration = CustomSerializer.Instance.Deserialize(reader, portDto.DataProtocolConfiguration);
                    }

                    IDeviceDataProviderConfiguration dataProviderConfiguration = null;
                    if (portDto.DataProviderConfiguration != null && portDto.DataProviderConfiguration.Length != 0)
                    {
                        DeviceDataProviderConfigurationReader reader = new DeviceDataProviderConfigurationReader(portDto.DataSourceTypeId);
                        dataProviderConfiguration = CustomSerializer.Instance.Deserialize(reader, portDto.DataProviderConfiguration);
                    }

                    // Name, description and type ids are copied from the DTO, so the update
                    // changes nothing but the assigned terminals.
                    P2GatewayPortUpdateRequest updateRequest = new P2GatewayPortUpdateRequest(portDto.DomainPortId, portDto.GatewayId, portDto.Name, portDto.Description,
                        portDto.ProtocolTypeId, portDto.DataSourceTypeId, protocolConfiguration, dataProviderConfiguration, finalAssignedTerminalsIds.ToList());

                    // One write per port. Its response decides the outcome of every request in the
                    // group.
                    ObjectOperationResponse updateResponse = repo.UpdateGatewayPort(updateRequest);

                    foreach (KeyValuePair<int, TerminalPortAssignmentRequest> requestKeyValue in terminalRequests)
                    {
                        // All requests for a port share the outcome of its single update. A null
                        // response maps to UpdateResponseIsNull, and Result == false maps to Custom with
                        // the server's text.
                        if (updateResponse == null)
                        {
                            TerminalPortAssignmentResponse errorResponse = ToTerminalPortAssignmentResponse(requestKeyValue.Value, TerminalPortAssignmentErrorCode.UpdateResponseIsNull);
                            responses.Add(errorResponse);
                        }
                        else if (!updateResponse.Result)
                        {
                            TerminalPortAssignmentResponse errorResponse = ToTerminalPortAssignmentResponse(requestKeyValue.Value, TerminalPortAssignmentErrorCode.Custom, updateResponse.ErrorText);
                            responses.Add(errorResponse);
                        }
                        else
                        {
                            TerminalPortAssignmentResponse successResponse = ToTerminalPortAssignmentResponse(requestKeyValue.Value);
                            responses.Add(successResponse);
                        }
                    }
                }

                // Responses are grouped by port in the dictionary's enumeration order, not in the
                // order the requests were given.
                return new ReadOnlyCollection<TerminalPortAssignmentResponse>(responses);
            });
        }

        /// <summary>
        /// Copies the identifying port, gateway and terminal fields from the request. A null error
        /// code with null text marks success. A null request gives a null response.
        /// </summary>
        private TerminalPortAssignmentResponse ToTerminalPortAssignmentResponse(TerminalPortAssignmentRequest request, TerminalPortAssignmentErrorCode? errorCode = null, string errorText = null)
        {
            if (request == null)
            {
                return null;
            }

            return new TerminalPortAssignmentResponse(request.PortId, request.PortName, request.GatewayId, request.GatewayName, request.TerminalId, errorCode, errorText);
        }

        /// <summary>
        /// Combines the full port DTO, its summary info and its owning gateway into one GatewayPort
        /// row; any null input gives null. Titles come from the protocol and provider models. Each
        /// configuration text stays empty when its blob is empty, when no editor is found, or when
        /// deserialization raises SerializationException, which is logged with the type and port
        /// ids.
        /// </summary>
        private GatewayPort ToGatewayPort(P2GatewayPortDto portDto, P2GatewayPortInfo portInfo, P2GatewayInfoV2 gateway)
        {
            if (portDto == null || gateway == null || portInfo == null)
            {
                return null;
            }

            string protocolTitle = DeviceDataProtocolModel.Instance.GetProtocolTitle(portInfo.ProtocolTypeId);
            string providerTitle = DeviceDataProviderModel.Instance.GetDataProviderTitle(portInfo.DataSourceTypeId);

            string protocolConfigurationText = string.Empty;
            // Only SerializationException is caught. Any other exception propagates to
            // ProcessOperation and turns the whole port list into null.
            if (portInfo.DataProtocolConfiguration != null && portInfo.DataProtocolConfiguration.Length != 0)
            {
                try
                {
                    DeviceDataProtocolCofigurationReader dataProtocolCofigurationReader = new DeviceDataProtocolCofigurationReader(portInfo.ProtocolTypeId);
                    IDeviceDataProtocolConfiguration dataProtocolCofiguration = CustomSerializer.Instance.Deserialize(dataProtocolCofigurationReader, portInfo.DataProtocolConfiguration);
                    // The editor is chosen by the same protocol type id as the reader, so text is
                    // produced only when both the configuration and an editor for that type exist.
                    IDeviceDataProtocolEditor protocolEditor = DeviceDataProtocolViewController.Instance.GetConfigurationEditor(portInfo.ProtocolTypeId);
                    if (protocolEditor != null && dataProtocolCofiguration != null)
                    {
                        protocolConfigurationText = protocolEditor.GetConfigurationDisplayText(dataProtocolCofiguration);
                    }
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(
                        string.Format("Failed to read protocol configuration with type Id = {0} for port with DomainId = {1}", portInfo.ProtocolTypeId, portInfo.DomainPortId), ex);
                }
            }


            string providerConfigurationText = string.Empty;
            if (portInfo.DataProviderConfiguration != null && portInfo.DataProviderConfiguration.Length != 0)
            {
                try
                {
                    DeviceDataProviderConfigurationReader dataProviderConfigurationReader =
                            new DeviceDataProviderConfigurationReader(portInfo.DataSourceTypeId);
                    IDeviceDataProviderConfiguration dataProviderConfiguration = CustomSerializer.Instance.Deserialize(dataProviderConfigurationReader, portInfo.DataProviderConfiguration);
                    // As with the protocol, the provider editor is chosen by the same
                    // DataSourceTypeId that selected the reader.
                    IDeviceDataProviderEditor providerEditor = DeviceDataProviderViewController.Instance.GetConfigurationEditor(
                            portInfo.DataSourceTypeId);
                    if (providerEditor != null && dataProviderConfiguration != null)
                    {
                        providerConfigurationText = providerEditor.GetConfigurationDisplayText(dataProviderConfiguration);
                    }
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(
                        string.Format("Failed to read data porovider configuration with type Id = {0} for port with DomainId = {1}", portInfo.DataSourceTypeId, portInfo.DomainPortId), ex);
                }
            }

            // Identity, name, terminal list and protocol type id come from the DTO; started flag
            // and state come from the info record; gateway id and name come from the gateway.
            return new GatewayPort(
                portDto.DomainPortId, portDto.Name, gateway.GatewayId, gateway.GatewayName,
                true, portInfo.IsStarted, portInfo.PortState,
                protocolTitle, providerTitle, providerConfigurationText, protocolConfigurationText, portDto.AssignedTerminals,
                portDto.ProtocolTypeId
                );
        }

        /// <summary>
        /// Rebuilds an editable view model from the full DTO, deserializing each configuration blob
        /// with the reader for its type id. Empty blobs give null configurations. No exception is
        /// caught here, so any error reaches ProcessOperation.
        /// </summary>
        private P2GatewayPortViewModel ToGatewayPortViewModel(P2GatewayPortDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            IDeviceDataProtocolConfiguration protoConfiguration = null;
            if (dto.DataProtocolConfiguration != null && dto.DataProtocolConfiguration.Length != 0)
            {
                DeviceDataProtocolCofigurationReader dataProtocolCofigurationReader = new DeviceDataProtocolCofigurationReader(dto.ProtocolTypeId);
                protoConfiguration = CustomSerializer.Instance.Deserialize(dataProtocolCofigurationReader, dto.DataProtocolConfiguration);
            }

            IDeviceDataProviderConfiguration providerConfiguration = null;
            if (dto.DataProviderConfiguration != null && dto.DataProviderConfiguration.Length != 0)
            {
                DeviceDataProviderConfigurationReader dataProviderConfigurationReader =
                        new DeviceDataProviderConfigurationReader(dto.DataSourceTypeId);
                providerConfiguration = CustomSerializer.Instance.Deserialize(dataProviderConfigurationReader, dto.DataProviderConfiguration);
            }

            return new P2GatewayPortViewModel(dto.AssignedTerminals, dto.DomainPortId, dto.GatewayId, dto.Name, dto.Description,
                    dto.DataSourceTypeId, dto.ProtocolTypeId, providerConfiguration, protoConfiguration);
        }

        /// <summary>
        /// A missing collection or port list gives null, which callers can tell apart from an empty
        /// list of ports. Null entries are skipped, so the result may hold fewer items than the
        /// preallocated capacity.
        /// </summary>
        private IReadOnlyCollection<P2GatewayPortInfoViewModel> ToGatewayPortInfoCollection(P2GatewayPortInfoCollection gatewayPorts)
        {
            if (gatewayPorts == null || gatewayPorts.Ports == null)
            {
                return null;
            }
            
            List<P2GatewayPortInfoViewModel> resultList = new List<P2GatewayPortInfoViewModel>(gatewayPorts.Ports.Count);

            foreach (P2GatewayPortInfo portInfo in gatewayPorts.Ports)
            {
                if (portInfo == null)
                {
                    continue;
                }

                resultList.Add(ToGatewayPortInfoViewModel(portInfo));
            }

            return resultList;
        }

        /// <summary>
        /// Builds the summary row shown for one port. Display texts come from the editors for its
        /// protocol and provider types, and titles from the type models. A configuration that
        /// cannot be deserialized is logged and shown as empty text rather than failing the whole
        /// list.
        /// </summary>
        private P2GatewayPortInfoViewModel ToGatewayPortInfoViewModel(P2GatewayPortInfo portInfo)
        {
            if (portInfo == null)
            {
                return null;
            }
            
            string protocolConfigurationText = string.Empty;
            if (portInfo.DataProtocolConfiguration != null && portInfo.DataProtocolConfiguration.Length != 0)
            {
                try
                {
                    DeviceDataProtocolCofigurationReader dataProtocolCofigurationReader = new DeviceDataProtocolCofigurationReader(portInfo.ProtocolTypeId);
                    IDeviceDataProtocolConfiguration dataProtocolCofiguration = CustomSerializer.Instance
                            .Deserialize(dataProtocolCofigurationReader, portInfo.DataProtocolConfiguration);
                    IDeviceDataProtocolEditor protocolEditor = DeviceDataProtocolViewController.Instance.GetConfigurationEditor(portInfo.ProtocolTypeId);
                    if (protocolEditor != null && dataProtocolCofiguration != null)
                    {
                        protocolConfigurationText = protocolEditor.GetConfigurationDisplayText(dataProtocolCofiguration);
                    }
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(
                        string.Format("Failed to read protocol configuration with type Id = {0} for port with DomainId = {1}", portInfo.ProtocolTypeId, portInfo.DomainPortId), ex);
                }
            }


            string providerConfigurationText = string.Empty;
            // Stays null unless the provider configuration is read successfully and implements
            // IDeviceDataProviderConfigurationWithPort.
            uint? portDisplayNumber = null;
            if (portInfo.DataProviderConfiguration != null && portInfo.DataProviderConfiguration.Length != 0)
            {
                try
                {
                    DeviceDataProviderConfigurationReader dataProviderConfigurationReader =
                            new DeviceDataProviderConfigurationReader(portInfo.DataSourceTypeId);
                    IDeviceDataProviderConfiguration dataProviderConfiguration = CustomSerializer.Instance
                            .Deserialize(dataProviderConfigurationReader, portInfo.DataProviderConfiguration);
                    IDeviceDataProviderEditor providerEditor = DeviceDataProviderViewController.Instance.GetConfigurationEditor(
                            portInfo.DataSourceTypeId);
                    if (providerEditor != null && dataProviderConfiguration != null)
                    {
                        providerConfigurationText = providerEditor.GetConfigurationDisplayText(dataProviderConfiguration);
                    }
                    // The as cast yields null for other configuration types, and the ?. operator
                    // then keeps the number null.
                    portDisplayNumber = (dataProviderConfiguration as IDeviceDataProviderConfigurationWithPort)?.GetPortNumer();
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(
                        string.Format("Failed to read data porovider configuration with type Id = {0} for port with DomainId = {1}", portInfo.DataSourceTypeId, portInfo.DomainPortId), ex);
                }
            }

            // Looked up after the configuration blocks, so a caught SerializationException still
            // leaves the titles filled in.
            string protocolTitle = DeviceDataProtocolModel.Instance.GetProtocolTitle(portInfo.ProtocolTypeId);
            string providerTitle = DeviceDataProviderModel.Instance.GetDataProviderTitle(portInfo.DataSourceTypeId);

            return new P2GatewayPortInfoViewModel(portInfo.DomainPortId, portInfo.Name, portInfo.IsStarted, portInfo.PortState,
                    protocolTitle, providerTitle, providerConfigurationText, protocolConfigurationText, portDisplayNumber);
        }

        /// <summary>
        /// Walks the gateways, then each gateway's port summaries, then fetches each port's full
        /// DTO. That costs one call for the gateway list, one per gateway and one per port.
        /// Example: 2 gateways with 3 ports each make 1 + 2 + 6 = 9 repository calls. Null
        /// gateways, port lists, summaries and DTOs are skipped silently. Null is returned only
        /// when the gateway list itself is missing; otherwise the result may be empty.
        /// </summary>
        private ReadOnlyCollection<GatewayPort> PreparePortsList(IP2GatewaysRepository repo)
        {
            P2GatewayInfoCollectionV2 gatewaysCollection = repo.GetAllGatewaysV2();
            if (gatewaysCollection?.Gateways == null)
            {
                return null;
            }

            List<GatewayPort> resultList = new List<GatewayPort>();

            foreach (P2GatewayInfoV2 gateway in gatewaysCollection.Gateways)
            {
                if (gateway == null)
                {
                    continue;
                }

                P2GatewayPortInfoCollection portsCollection = repo.GetGatewayPorts(gateway.GatewayId);
                if (portsCollection?.Ports == null)
                {
                    continue;
                }

                foreach (P2GatewayPortInfo portInfo in portsCollection.Ports)
                {
                    if (portInfo == null)
                    {
                        continue;
                    }

                    // ToGatewayPort takes the name, assigned terminals and protocol type id from
                    // this DTO, so a summary without a readable DTO is left out.
                    P2GatewayPortDto portDto = repo.GetGatewayPort(portInfo.DomainPortId);
                    if (portDto == null)
                    {
                        continue;
                    }

                    // All three arguments are non-null at this point, so ToGatewayPort adds no
                    // null entries.
                    resultList.Add(ToGatewayPort(portDto, portInfo, gateway));
                }
            }

            return new ReadOnlyCollection<GatewayPort>(resultList);
        }
#endregion

        #region GatewayTranslations

        /// <summary>
        /// Fetches the translation summaries and converts them inside the task, so the caller
        /// receives either view models or null.
        /// </summary>
        public Task<IReadOnlyCollection<P2GatewayTranslationInfoViewModel>> GetGatewayTranslationsInfo(int gatewayId)
        {
            return ProcessOperation(repository =>
            {
                var p2GatewayTranslationInfoCollection = repository.GetGatewayTranslations(gatewayId);
                return ToGatewayTranslationInfoCollection(p2GatewayTranslationInfoCollection);
            });
        }

        public Task<P2GatewayTranslationViewModel> GetTranslation(int translationId)
        {
            // Unlike the port view model, this conversion catches SerializationException and
            // leaves the affected configuration null. A blob that cannot be read therefore gives a
            // partial view model rather than a null result.
            return ProcessOperation(repo => ToGatewayTanslationViewModel(repo.GetGatewayTranslation(translationId)));
        }
        
        public Task<ObjectIdResponse> CreateTranslation(P2GatewayTranslationCreateRequest request)
        {
            return ProcessOperation(repo => repo.CreateGatewayTranslation(request));
        }

        public Task<ObjectOperationResponse> UpdateTranslation(P2GatewayTranslationUpdateRequest request)
        {
            return ProcessOperation(repo => repo.UpdateGatewayTranslation(request));
        }

        public Task<ObjectOperationResponse> DeleteTranslation(ObjectIdRequest request)
        {
            return ProcessOperation(repo => repo.DeleteGatewayTranslation(request));
        }

        public Task<ObjectOperationResponse> StartTranslation(ObjectIdRequest request)
        {
            return ProcessOperation(repo => repo.StartGatewayTranslation(request));
        }

        public Task<ObjectOperationResponse> StopTranslation(ObjectIdRequest request)
        {
            return ProcessOperation(repo => repo.StopGatewayTranslation(request));
        }

        /// <summary>
        /// Routed through ProcessOperation like the other calls, so a failed update returns null
        /// instead of an error response.
        /// </summary>
        public Task<ObjectOperationResponse> UpdateGateway(P2GatewayUpdateRequest request)
        {
            return ProcessOperation(repo => repo.UpdateGateway(request));
        }

        /// <summary>
        /// Uses the same rules as ToGatewayPortInfoCollection: null for a missing list, with null
        /// entries dropped.
        /// </summary>
        private IReadOnlyCollection<P2GatewayTranslationInfoViewModel> ToGatewayTranslationInfoCollection(P2GatewayTranslationInfoCollection gatewayTranslations)
        {
            if (gatewayTranslations == null || gatewayTranslations.Translations == null)
            {
                return null;
            }

            List<P2GatewayTranslationInfoViewModel> resultList = new List<P2GatewayTranslationInfoViewModel>(gatewayTranslations.Translations.Count);

            foreach (P2GatewayTranslationInfo translationInfo in gatewayTranslations.Translations)
            {
                if (translationInfo == null)
                {
                    continue;
                }

                resultList.Add(ToGatewayTranslationInfoViewModel(translationInfo));
            }

            return resultList;
        }

        /// <summary>
        /// Turns a translation summary into a display row. Protocol and channel configurations are
        /// read with readers chosen by their type ids and rendered by the editors for the same ids.
        /// An empty blob, a missing editor or a SerializationException leaves the text empty. State
        /// and message counters are copied straight from the summary.
        /// </summary>
        private P2GatewayTranslationInfoViewModel ToGatewayTranslationInfoViewModel(P2GatewayTranslationInfo transModel)
        {
            if (transModel == null)
            {
                return null;
            }

            string protocolConfigurationText = string.Empty;
            if (transModel.ProtocolConfiguration != null && transModel.ProtocolConfiguration.Length != 0)
            {
                try
                {
                    GatewayTranslationProtocolConfigurationReader reader = new GatewayTranslationProtocolConfigurationReader(transModel.ProtocolTypeId);
                    IGatewayTranslationProtocolConfiguration protocolConfiguration = CustomSerializer.Instance.Deserialize(reader, transModel.ProtocolConfiguration);
                    IGatewayTranslationProtocolConfigurationEditor protocolEditor = GatewayTranslationProtocolConfigurationViewController.Instance.GetConfigurationEditor(transModel.ProtocolTypeId);
                    if (protocolEditor != null && protocolConfiguration != null)
                    {
                        protocolConfigurationText = protocolEditor.GetConfigurationDisplayText(protocolConfiguration);
                    }
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(string.Format("Failed to read protocol configuration with type Id = {0} for translation with DomainId = {1}", transModel.ProtocolTypeId, transModel.DomainTranslationId), ex);
                }
            }

            string channelConfigurationText = string.Empty;
            if (transModel.ChannelConfiguration != null && transModel.ChannelConfiguration.Length != 0)
            {
                try
                {
                    GatewayTranslationChannelConfigurationReader reader = new GatewayTranslationChannelConfigurationReader(transModel.ChannelTypeId);
                    IGatewayTranslationChannelConfiguration channelConfiguration = CustomSerializer.Instance.Deserialize(reader, transModel.ChannelConfiguration);
                    IGatewayTranslationChannelConfigurationEditor channelEditor = GatewayTranslationChannelConfigurationViewController.Instance.GetConfigurationEditor(transModel.ChannelTypeId);
                    if (channelEditor != null && channelConfiguration != null)
                    {
                        channelConfigurationText = channelEditor.GetConfigurationDisplayText(channelConfiguration);
                    }
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(string.Format("Failed to read channel configuration with type Id = {0} for translation with DomainId = {1}", transModel.ChannelTypeId, transModel.DomainTranslationId), ex);
                }
            }

            // Titles come from the translation type models, whether or not the configuration texts
            // could be produced.
            string protocolTitle = TranslationProtocolTypeModel.Instance.GetProtocolTitle(transModel.ProtocolTypeId);
            string channelTitle = TranslationChannelTypeModel.Instance.GetChannelTitle(transModel.ChannelTypeId);

            return new P2GatewayTranslationInfoViewModel(transModel.DomainTranslationId, transModel.Name, transModel.IsStarted, protocolTitle, channelTitle, protocolConfigurationText, channelConfigurationText, transModel.TranslationState, transModel.TranslatedMessagesCount, transModel.EnqueuedMessagesCount);
        }

        /// <summary>
        /// Builds the editable translation view model. Each configuration stays null when its blob
        /// is empty or fails to deserialize, and the failure is logged with the type and
        /// translation ids.
        /// </summary>
        private P2GatewayTranslationViewModel ToGatewayTanslationViewModel(P2GatewayTranslationDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            IGatewayTranslationProtocolConfiguration protocolConfiguration = null;
            if (dto.ProtocolConfiguration != null && dto.ProtocolConfiguration.Length != 0)
            {
                try
                {
                    GatewayTranslationProtocolConfigurationReader reader = new GatewayTranslationProtocolConfigurationReader(dto.ProtocolTypeId);
                    protocolConfiguration = CustomSerializer.Instance.Deserialize(reader, dto.ProtocolConfiguration);
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(string.Format("Failed to read protocol configuration with type Id = {0} for translation with DomainId = {1}", dto.ProtocolTypeId, dto.DomainTranslationId), ex);
                }
            }

            IGatewayTranslationChannelConfiguration channelConfiguration = null;
            if (dto.ChannelConfiguration != null && dto.ChannelConfiguration.Length != 0)
            {
                try
                {
                    GatewayTranslationChannelConfigurationReader reader = new GatewayTranslationChannelConfigurationReader(dto.ChannelTypeId);
                    channelConfiguration = CustomSerializer.Instance.Deserialize(reader, dto.ChannelConfiguration);
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(string.Format("Failed to read channel configuration with type Id = {0} for translation with DomainId = {1}", dto.ChannelTypeId, dto.DomainTranslationId), ex);
                }
            }

            return new P2GatewayTranslationViewModel(dto.AssignedTerminals, dto.DomainTranslationId, dto.GatewayId, dto.Name, dto.Description, dto.ChannelTypeId, dto.ProtocolTypeId, channelConfiguration, protocolConfiguration);
        }
        
#endregion
    }
}
