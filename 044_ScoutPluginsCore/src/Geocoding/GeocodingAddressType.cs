namespace Scout.Plugins.Core.Geocoding
{
    /// <summary>
    /// Unknown is 0 and is the default. Only Building marks an exact address; the other kinds are
    /// coarser.
    /// </summary>
    public enum GeocodingAddressType : byte
    {
        /// <summary>
        /// Неизвестный тип адреса
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Здание (адрес точный)
        /// </summary>
        Building = 0x01,

        /// <summary>
        /// Населенный пункт
        /// </summary>
        Settlement = 0x02,

        /// <summary>
        /// Район в населенном пункте
        /// </summary>
        SettlementSubarea = 0x03,

        /// <summary>
        /// Улица
        /// </summary>
        Street = 0x04
    }
}
