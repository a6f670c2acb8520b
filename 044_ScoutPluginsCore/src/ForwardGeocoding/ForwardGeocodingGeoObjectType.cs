namespace Scout.Plugins.Core.ForwardGeocoding
{
    /// <summary>
    /// Unknown is 0 and is the default. The Multi kinds are distinct codes, not flags combined with
    /// the single kinds.
    /// </summary>
    public enum ForwardGeocodingGeoObjectType : byte
    {
        /// <summary>
        /// Неизвестен
        /// </summary>
        Unknown,
        /// <summary>
        /// Точка
        /// </summary>
        Point,
        /// <summary>
        /// Линия
        /// </summary>
        Line,
        /// <summary>
        /// Полигон
        /// </summary>
        Polygon,
        /// <summary>
        /// Набор точек
        /// </summary>
        MultiPoint,
        /// <summary>
        /// Набор линий
        /// </summary>
        MultiLine,
        /// <summary>
        /// Набор полигонов
        /// </summary>
        MultiPolygon,
        /// <summary>
        /// Место (точка без контура)
        /// </summary>
        Location
    }
}
