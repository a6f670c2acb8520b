using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// Запрос на изменение группы у водителей
    /// </summary>
    public class DriversChangeGroupRequest
    {
        /// <summary>
        /// Идентификаторы водителей, у которых нужно изменить группу
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int[] DriverIds { get; set; }

        /// <summary>
        /// Идентификатор группы, к которой нужно прикрепить водителей
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int GroupId { get; set; }
    }
}
