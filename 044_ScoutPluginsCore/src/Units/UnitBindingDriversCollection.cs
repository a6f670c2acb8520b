using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Units
{
    /// <summary>
    /// Коллекция представляющая привязанных к юниту водителей.
    /// </summary>
    public class UnitBindingDriversCollection
    {
        /// <summary>
        /// Идентификатор юнита  
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int UnitId { get; set; }

        /// <summary>
        /// Привязанные идентификаторы водителей.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int[] Drivers { get; set; }
    }
}
