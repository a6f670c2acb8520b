namespace Scout.Infrastructure.Client.Explorer.OnlineDataExtension
{
    /// <summary>
    /// Выбранное устройство
    /// </summary>
    public sealed class OnlineDataContextUnit
    {
        /// <summary>
        /// Идентификатор устройства в БД
        /// </summary>
        public readonly int UnitId;

        /// <summary>
        /// Отображаемое имя устройства
        /// </summary>
        public readonly string UnitName;

        /// <summary>
        /// Роль пользователя в данном устройстве
        /// </summary>
        public readonly OnlineDataContextPositionRole PositionRole;

        /// <summary>
        /// Идентификатор терминала 
        /// </summary>
        public readonly int TerminalId;

        /// <summary>
        /// Immutable snapshot of the selected unit; TerminalId identifies the terminal separately
        /// from UnitId.
        /// </summary>
        public OnlineDataContextUnit(int unitId, string unitName, OnlineDataContextPositionRole positionRole, int terminalId)
        {
            UnitId = unitId;
            UnitName = unitName;
            PositionRole = positionRole;
            TerminalId = terminalId;
        }
    }
}
