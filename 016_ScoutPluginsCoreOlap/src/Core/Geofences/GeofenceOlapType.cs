using System;

namespace Scout.Plugins.Core.Olap.Core.Geofences
{
    /// <summary>
    /// Тип Геозоны в области построения
    /// </summary>
    [Serializable]
    public enum GeofenceOlapType : byte
    {
        /// <summary>
        /// Members are numbered by position starting at Unknown = 0. Reordering them changes the
        /// stored values.
        /// </summary>
        Unknown,
        /// <summary>
        /// Прямоугольная
        /// </summary>
        Rectangle,
        /// <summary>
        /// Эллиптическая
        /// </summary>
        Ellipse,
        /// <summary>
        /// Полигональная
        /// </summary>
        Polygon,
        /// <summary>
        /// Тоннель
        /// </summary>
        Tunnel,
        /// <summary>
        /// Точка интереса
        /// </summary>
        Poi
    }
}
