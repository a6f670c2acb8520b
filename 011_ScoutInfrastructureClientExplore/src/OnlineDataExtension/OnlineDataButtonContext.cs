using System;

namespace Scout.Infrastructure.Client.Explorer.OnlineDataExtension
{
    /// <summary>
    /// Контекст, который передается в команды расширений панели ОД
    /// </summary>
    public sealed class OnlineDataButtonContext
    {
        /// <summary>
        /// Выбранное устройство
        /// </summary>
        public readonly OnlineDataContextUnit SelectedUnit;

        /// <summary>
        /// Текущий выбранный конфигурационный набор
        /// </summary>
        public readonly OnlineDataContextUnitGroup CurrentGroup;
        
        /// <summary>
        /// Время начала периода нагрузочных данных.
        /// Может быть null, если в данный момент период не задан.
        /// Будет установлен, если кроме приёма онлайн данных включён режим
        /// просмотра исторических нагрузочных данных запросом к ТМ.
        /// </summary>
        public readonly DateTime? BeginTime;

        /// <summary>
        /// Время конца периода нагрузочных данных.
        /// Может быть null.
        /// </summary>
        public readonly DateTime? EndTime;

        /// <summary>
        /// Begin and end times are stored as given; both may be null and no ordering between them
        /// is checked.
        /// </summary>
        public OnlineDataButtonContext(OnlineDataContextUnit selectedUnit, OnlineDataContextUnitGroup currentGroup, 
            DateTime? beginTime, DateTime? endTime)
        {
            CurrentGroup = currentGroup;
            SelectedUnit = selectedUnit;
            BeginTime = beginTime;
            EndTime = endTime;
        }
    }
}
