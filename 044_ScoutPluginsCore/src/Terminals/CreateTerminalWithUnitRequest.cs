using System.Runtime.Serialization;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Terminals
{
    /// <summary>
    /// Запрос на создание терминла вместе с юнитом.
    /// </summary>
    [DataContract]
    public class CreateTerminalWithUnitRequest
    {

        /// <summary>
        /// Экземпляр класса <see cref="TerminalDto"/>.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public TerminalDto TerminalDto;

        /// <summary>
        /// Идентификаторы областей ответственности.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int[] ScopeIds;

        /// <summary>
        /// Признак, необходимости создания юнита для терминала.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool CreateUnits;

        /// <summary>
        /// Экземпляр класса <see cref="UnitDto"/>.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public UnitDto UnitDto;
    }
}
