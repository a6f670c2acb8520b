using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.OnlineData
{
    /// <summary>
    /// Online data is requested separately for units and for terminals, each with its own request
    /// and response types.
    /// </summary>
    public interface IOnlineDataRepository2 : IRepository
    {
        /// <summary>
        /// Получить онлайн-данные по юниту
        /// </summary>
        /// <param name="request">Запрос на получение</param>
        UnitOnlineDataResponse GetUnitOnlineData(UnitOnlineDataRequest request);

        /// <summary>
        /// Получить онлайн-данные по терминалу
        /// </summary>
        /// <param name="request">Запрос на получение</param>
        TerminalOnlineDataResponse GetTerminalOnlineData(TerminalOnlineDataRequest request);

        /// <summary>
        /// Получить пользовательские данные датчиков по юнитам
        /// </summary>
        /// <param name="request">Запрос на получение</param>
        UnitOnlineDataSensorCustomsResponse GetUnitOnlineDataSensorCustoms(UnitOnlineDataSensorCustomsRequest request);
    }
}
