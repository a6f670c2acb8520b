using System;

namespace Scout.Plugins.Core.Olap.Core.Ixvozo
{
    /// <summary>
    /// Вид события по работе с топливом.
    /// </summary>
    [Serializable]
    public enum IxvozoFuelEventType : byte
    {
        /// <summary>
        /// The serializer writes this enum as a single byte. Renumbering it would misread events
        /// that were stored earlier.
        /// </summary>
        Unknown,
        /// <summary>
        /// Заправка.
        /// </summary>
        Fueling,
        /// <summary>
        /// Слив.
        /// </summary>
        Defueling
    }
}
