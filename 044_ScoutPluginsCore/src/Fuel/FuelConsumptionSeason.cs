using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Fuel
{
    /// <summary>
    /// Сезон расхода топлива
    /// </summary>
    [DataContract]
    public enum FuelConsumptionSeason : byte
    {
        /// <summary>
        /// Сезон расхода не определен
        /// </summary>
        [EnumMember]
        Unknown,

        /// <summary>
        /// Зимний сезон расхода 
        /// </summary>
        [EnumMember]
        Winter,

        /// <summary>
        /// Летний сезон расхода
        /// </summary>
        [EnumMember]
        Summer
    }
}
