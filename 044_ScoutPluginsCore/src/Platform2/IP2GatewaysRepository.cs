using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Platform2.GatewayPorts;
using Scout.Plugins.Core.Platform2.Gateways;
using Scout.Plugins.Core.Platform2.GatewayTranslations;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.TerminalGateway;

namespace Scout.Plugins.Core.Platform2
{
    /// <summary>
    /// Репозиторий шлюзов
    /// </summary>
    public interface IP2GatewaysRepository : IRepository
    {
        /// <summary>
        /// Получить все доступные шлюзы
        /// </summary>
        P2GatewayInfoCollection GetAllGateways();

        /// <summary>
        /// Returns a single gateway by id in the first response format.
        /// </summary>
        P2GatewayInfo GetGateway(ObjectIdRequest request);

        /// <summary>
        /// Returns all gateways in the V2 response format.
        /// </summary>
        P2GatewayInfoCollectionV2 GetAllGatewaysV2();

        /// <summary>
        /// Returns a single gateway by id in the V2 response format.
        /// </summary>
        P2GatewayInfoV2 GetGatewayV2(ObjectIdRequest request);

        /// <summary>
        /// Проверить существует ли шлюз с указанным логином в системе
        /// </summary>
        /// <param name="login">Логин</param>
        ObjectOperationResponse CheckeGatewayLogin(string login);

        /// <summary>
        /// Returns full terminal records for the gateway given by id.
        /// </summary>
        TerminalDtoCollection GetGatewayTerminals(ObjectIdRequest gatewayId);

        /// <summary>
        /// Returns terminal previews for the gateway given by id, not full records.
        /// </summary>
        TerminalPreviewDtoCollection GetGatewayTerminalPreviews(ObjectIdRequest gatewayId);

        /// <summary>
        /// Создание нового шлюза для получения сообщений через определенный порт в определенном формате
        /// </summary>
        /// <param name="request">Запрос на создание шлюза</param>
        ObjectIdResponse CreateGateway(GatewayCreationRequest request);

        /// <summary>
        /// Creates a gateway from the V2 creation request.
        /// </summary>
        ObjectIdResponse CreateGatewayV2(GatewayCreationRequestV2 request);

        /// <summary>
        /// Удаление шлюза
        /// </summary>
        /// <param name="gatewayId">Идентификатор существующего шлюза</param>
        ObjectOperationResponse DeleteGateway(ObjectIdRequest gatewayId);

        /// <summary>
        /// Получить список существующих портов шлюза
        /// </summary>
        /// <param name="gatewayId">Идентификатор существующего шлюза</param>
        /// <returns>Ответ на запрос</returns>
        P2GatewayPortInfoCollection GetGatewayPorts(ObjectIdRequest gatewayId);

        /// <summary>
        /// Получить информацию о порту
        /// </summary>
        /// <param name="portId">Идентификатор порта</param>
        /// <returns>Полная информация о порту</returns>
        P2GatewayPortDto GetGatewayPort(ObjectIdRequest portId);

        /// <summary>
        /// Создание нового порта в шлюзе
        /// </summary>
        /// <param name="request">Запрос на создание порта</param>
        /// <returns>Результат операции</returns>
        ObjectIdResponse CreateGatewayPort(P2GatewayPortCreateRequest request);

        /// <summary>
        /// Обновление конфигурации порта
        /// </summary>
        /// <param name="updatedPort">Изменения конфигурации порта</param>
        /// <returns>Результат операции</returns>
        ObjectOperationResponse UpdateGatewayPort(P2GatewayPortUpdateRequest updatedPort);

        /// <summary>
        /// Удаление порта
        /// </summary>
        /// <param name="request">Идентификатор удаляемого порта</param>
        /// <returns>Результат операции</returns>
        ObjectOperationResponse DeleteGatewayPort(ObjectIdRequest request);

        /// <summary>
        /// Старт порта
        /// </summary>
        /// <param name="request">Запрос на запуск порта</param>
        /// <returns>Результат выполнения запроса</returns>
        ObjectOperationResponse StartGatewayPort(ObjectIdRequest request);

        /// <summary>
        /// Останов порта
        /// </summary>
        /// <param name="request">Запрос на останов порта</param>
        /// <returns>Результат выполнения запроса</returns>
        ObjectOperationResponse StopGatewayPort(ObjectIdRequest request);

        /// <summary>
        /// Получить список существующих трансляций шлюза
        /// </summary>
        /// <param name="gatewayId">Идентификатор существующего шлюза</param>
        /// <returns>Ответ на запрос</returns>
        P2GatewayTranslationInfoCollection GetGatewayTranslations(ObjectIdRequest gatewayId);

        /// <summary>
        /// Получить подробную информацию о существующей трансляции
        /// </summary>
        /// <param name="translationId">Идентификатор трансляции</param>
        /// <returns>Полная информация о трансляции</returns>
        P2GatewayTranslationDto GetGatewayTranslation(ObjectIdRequest translationId);

        /// <summary>
        /// Создание новой трансляции для шлюза с указанием устройство и вход - источников и устройство и вход - назначения
        /// </summary>
        /// <param name="request">Запрос на создание трансляции</param>
        /// <returns>Результат операции</returns>
        ObjectIdResponse CreateGatewayTranslation(P2GatewayTranslationCreateRequest request);

        /// <summary>
        /// Обновление информации о трансляции
        /// </summary>
        /// <param name="request">Изменения конфигурации трансляции</param>
        /// <returns>Результат операции</returns>
        ObjectOperationResponse UpdateGatewayTranslation(P2GatewayTranslationUpdateRequest request);

        /// <summary>
        /// Удаление трансляции
        /// </summary>
        /// <param name="request">Идентификатор удаляемой трансляции</param>
        /// <returns>Результат операции</returns>
        ObjectOperationResponse DeleteGatewayTranslation(ObjectIdRequest request);

        /// <summary>
        /// Старт трансляции
        /// </summary>
        /// <param name="request">Запрос на запуск трансляции</param>
        /// <returns>Результат выполнения запроса</returns>
        ObjectOperationResponse StartGatewayTranslation(ObjectIdRequest request);

        /// <summary>
        /// Останов трансляции
        /// </summary>
        /// <param name="request">Запрос на останов трансляции</param>
        /// <returns>Результат выполнения запроса</returns>
        ObjectOperationResponse StopGatewayTranslation(ObjectIdRequest request);

        /// <summary>
        /// Applies the changes in the update request to an existing gateway.
        /// </summary>
        ObjectOperationResponse UpdateGateway(P2GatewayUpdateRequest request);
    }
}
