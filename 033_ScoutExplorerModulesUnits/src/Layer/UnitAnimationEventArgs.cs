using System;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Units.Layer
{
    /// <summary>
    /// Содержит данные о перемещении юнита
    /// </summary>
    public class UnitAnimationEventArgs : EventArgs
    {
        #region Конструкторы

        /// <summary>
        /// Инициализирует экземпляр класса 
        /// </summary>
        /// <param name="unit">Юнит</param>
        /// <param name="animationPosition">Позиция анимации</param>
        public UnitAnimationEventArgs(UnitViewModel unit, DateTime animationPosition)
        {
            // Carries the unit together with its playback time at the moment the time changed;
            // AnimatedUnitLayer raises it only while the unit's own animation is started.
            Unit = unit;
            // A playback position on the recorded route, not the time at which the event was
            // raised.
            AnimationPosition = animationPosition;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Возвращает или устанавливает текущее положение анимации
        /// </summary>
        public DateTime AnimationPosition { get; set; }

        /// <summary>
        /// Возвращает и устанавливает значение юнита
        /// </summary>
        public UnitViewModel Unit { get; set; }

        #endregion
    }
}
