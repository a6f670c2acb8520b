using System;

namespace Scout.Plugins.Core.Olap.Core.SafeDriving
{
    /// <summary>
    /// Тип события Defiance в области построения
    /// </summary>
    [Serializable]
    public enum DefianceOlapType : byte
    {
        /// <summary>
        /// Numbering follows declaration order from Unknown = 0. New members should be added at the
        /// end so that existing values keep their meaning.
        /// </summary>
        Unknown,
        /// <summary>
        /// Резкий старт
        /// </summary>
        Acceleration,
        /// <summary>
        /// Резкое торможение
        /// </summary>
        Braking,
        /// <summary>
        /// Превышение разрешенной скорости
        /// </summary>
        AllowedSpeedOverdraft,
        /// <summary>
        /// Превышение критической скорости
        /// </summary>
        CriticalSpeedOverdraft,
        /// <summary>
        /// Превышение оборотов двигателя
        /// </summary>
        EngineRevolutionOverdraft,
        /// <summary>
        /// Несоблюдение ремня безопасности
        /// </summary>
        WithoutSeatBelt,
        /// <summary>
        /// Движение без света
        /// </summary>
        WithoutBeams,
        /// <summary>
        /// Крутой поворот налево
        /// </summary>
        RotationLeft,
        /// <summary>
        /// Крутой поворот направо
        /// </summary>
        RotationRight
    }
}
