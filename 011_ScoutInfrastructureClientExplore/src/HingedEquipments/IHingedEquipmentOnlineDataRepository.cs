using System.Threading.Tasks;

namespace Scout.Infrastructure.Client.Explorer.HingedEquipments
{
    /// <summary>
    /// Интерфейс для получения информации о подвешенном оборудовании
    /// </summary>
    public interface IHingedEquipmentOnlineDataRepository
    {
        /// <summary>
        /// Метод для получения информации о текущих подвешенных сессиях
        /// </summary>
        /// <param name="terminalId">Идентификаторы терминалов</param>
        /// <returns>Текущие подвешенные сессии</returns>
        Task<HingedEquipmentOnlineDataSession[]> GetCurrentSessionsAsync(int[] terminalId);
    }
}
