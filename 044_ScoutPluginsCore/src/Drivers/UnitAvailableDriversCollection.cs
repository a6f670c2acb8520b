using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// Коллекция доступных водителей
    /// </summary>
    public class UnitAvailableDriversCollection
    {
        /// <summary>
        /// Доступные водители
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int[] Drivers { get; set; }
    }
}
