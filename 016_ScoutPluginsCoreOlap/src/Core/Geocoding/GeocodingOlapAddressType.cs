using System;

namespace Scout.Plugins.Core.Olap.Core.Geocoding
{
    /// <summary>
    /// Тип адреса геокодинга в области построения
    /// </summary>
    [Serializable]
    public enum GeocodingOlapAddressType : byte
    {
        /// <summary>
        /// Values are numbered by position in a byte enum. Inserting a member shifts every later
        /// value.
        /// </summary>
        Unknown,
        /// <summary>
        /// Дом
        /// </summary>
        Building,
        /// <summary>
        /// Населённый пункт
        /// </summary>
        Settlement,
        /// <summary>
        /// Часть населённого пункта
        /// </summary>
        SettlementSubarea,
        /// <summary>
        /// Улица
        /// </summary>
        Street,

        // The name the track statistics reader uses for the zero byte "no address".
        NotDefined = Unknown
    }
}
