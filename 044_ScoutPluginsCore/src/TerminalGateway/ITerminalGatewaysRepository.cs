using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Tasks;
using Scout.Plugins.Core.TerminalGateway.Translations;

namespace Scout.Plugins.Core.TerminalGateway
{
    /// <summary>
    /// Defines the interface of repository that provides gateway to terminal operations.
    /// </summary>
    public interface ITerminalGatewaysRepository : IRepository
    {
        /// <summary>
        /// Gets the information about gateway server state.
        /// </summary>
        /// <returns>The gateway server state.</returns>
        GatewayInfoDtoCollection GetGatewaysState();

        /// <summary>
        /// Gets the information about gateways quantity.
        /// </summary>
        /// <returns>Easy counting.</returns>
        GatewaysCountingInfoDto GetGatewaysCountingInfo();

        /// <summary>
        /// Gets the information about gateway server state.
        /// </summary>
        /// <param name="gatewayId">Request with identifier of the gateway.</param>
        /// <returns>The gateway server state.</returns>
        GatewayInfoDto GetGatewayState(ObjectIdRequest gatewayId);

        /// <summary>
        /// Creates new gateway instance.
        /// </summary>
        /// <param name="creationRequest">Request for creating of new gateway.</param>
        /// <returns>Response with identifier of the new gateway.</returns>
        ObjectIdResponse CreateGateway(GatewayCreationRequest creationRequest);

        /// <summary>
        /// Creates new gateway instance.
        /// </summary>
        /// <param name="creationRequest">Request for creating of new gateway V2.</param>
        /// <returns>Response with identifier of the new gateway.</returns>
        ObjectIdResponse CreateGatewayV2(GatewayCreationRequestV2 creationRequest);

        /// <summary>
        /// Deletes gateway instance.
        /// </summary>
        /// <param name="gatewayId">Request with identifier of the deleting gateway.</param>
        /// <returns>Response with operation result.</returns>
        ObjectOperationResponse DeleteGateway(ObjectIdRequest gatewayId);

        /// <summary>
        /// Gets the information about gateway task state.
        /// </summary>
        /// <param name="taskId">Request with identifier of the task.</param>
        /// <returns>The gateway server task state.</returns>
        GatewayTaskState GetTaskState(ObjectGuidRequest taskId);

        #region [Gateway terminal]

        /// <summary>
        /// Returns the device identifiers of the terminals assigned to the gateway named in the
        /// request.
        /// </summary>
        DeviceIdsResponse GetGatewayAssignedTerminalsIds(ObjectIdRequest gatewayId);

        #endregion

        #region [Gateway port]

        /// <summary>
        /// Creates gateway port instance.
        /// </summary>
        /// <param name="request">Request with settings for gatewau port creation.</param>
        /// <returns>Response with gateway task state. If success - task state contains gateway port id.</returns>
        GatewayTaskState CreateGatewayPort(GatewayPortCreationRequest request);

        /// <summary>
        /// Updates the gateway port.
        /// </summary>
        /// <param name="request">The gateway port make up request.</param>
        /// <returns>Response with gateway task state. If success - task state contains gateway port id.</returns>
        GatewayTaskState UpdateGatewayPort(GatewayPortCreationRequest request);

        /// <summary>
        /// Deletes the gateway port.
        /// </summary>
        /// <param name="gatewayId">Request with identifier of the deleting gateway port.</param>
        /// <returns>Response with operation result.</returns>
        GatewayTaskState DeleteGatewayPort(GatewayPortIdRequest gatewayId);

        /// <summary>
        /// Start the gateway port.
        /// </summary>
        /// <param name="gatewayPort">Request with identifier of the starting gateway port.</param>
        /// <returns>Response with operation result.</returns>
        GatewayTaskState StartGatewayPort(GatewayPortIdRequest gatewayPort);

        /// <summary>
        /// Stops the gateway port.
        /// </summary>
        /// <param name="gatewayPort">Request with identifier of the stopping gateway port.</param>
        /// <returns>Response with operation result.</returns>
        GatewayTaskState StopGatewayPort(GatewayPortIdRequest gatewayPort);

        #endregion

        #region [Gateway translation]

        /// <summary>
        /// Creates gateway translation instance.
        /// </summary>
        /// <param name="creationRequest">Request with settings for gateway translation creation.</param>
        /// <returns>Response with gateway task state. If success - task state contains gateway translation id.</returns>
        GatewayTaskState CreateGatewayTranslation(GatewayTranslationCreationRequest creationRequest);

        /// <summary>
        /// Updates the gateway translation.
        /// </summary>
        /// <param name="creationRequest">The gateway translation make up request.</param>
        /// <returns>Response with gateway task state. If success - task state contains gateway translation id.</returns>
        GatewayTaskState UpdateGatewayTranslation(GatewayTranslationCreationRequest creationRequest);

        /// <summary>
        /// Deletes the gateway translation.
        /// </summary>
        /// <param name="translationId">Request with identifier of the deleting gateway translation.</param>
        /// <returns>Response with operation result.</returns>
        GatewayTaskState DeleteGatewayTranslation(GatewayTranslationIdRequest translationId);

        /// <summary>
        /// Start the gateway translation.
        /// </summary>
        /// <param name="translationId">Request with identifier of the starting gateway translation.</param>
        /// <returns>Response with operation result.</returns>
        GatewayTaskState StartGatewayTranslation(GatewayTranslationIdRequest translationId);

        /// <summary>
        /// Stops the gateway translation.
        /// </summary>
        /// <param name="translationId">Request with identifier of the stopping gateway translation.</param>
        /// <returns>Response with operation result.</returns>
        GatewayTaskState StopGatewayTranslation(GatewayTranslationIdRequest translationId);

        #endregion


        #region [Login for gateway service]

        /// <summary>
        /// Check login for gateway service.
        /// </summary>
        /// <param name="login">Login for check.</param>
        /// <returns>Response with new login. If login already exist return new unique login</returns>
        ObjectOperationResponse CheckLogin(string login);

        #endregion


    }
}
