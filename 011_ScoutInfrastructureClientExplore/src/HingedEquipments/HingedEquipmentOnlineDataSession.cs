/*
 * Holds a terminal id and its session text. Both are readonly fields set once by the constructor,
 * and the class is sealed.
 */
namespace Scout.Infrastructure.Client.Explorer.HingedEquipments
{
    /// <summary>
    /// Класс для представления подвешенного оборудования
    /// </summary>
    public sealed class HingedEquipmentOnlineDataSession
    {
        public readonly int TerminalId;
        public readonly string SessionText;

        public HingedEquipmentOnlineDataSession(int terminalId, string sessionText)
        {
            TerminalId = terminalId;
            SessionText = sessionText;
        }
    }
}
