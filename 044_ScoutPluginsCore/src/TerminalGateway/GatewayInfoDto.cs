/*
 * Serializable per-gateway state that joins a gateway's id, name and description with runtime
 * figures such as terminal counts, memory, timing, ports and translations. The collection class
 * carries an array of these records.
 */
using System;
using System.Runtime.Serialization;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.Translations;

namespace Scout.Plugins.Core.TerminalGateway
{
    [DataContract]
    public class GatewayInfoDto
    {
        public GatewayInfoDto()
        {
        }

        /// <summary>
        /// Copies only the id, name and description; the runtime figures stay at their defaults
        /// until set. A null gateway throws on the first access.
        /// </summary>
        public GatewayInfoDto(GatewayDto gateway)
        {
            GatewayId = gateway.Id;
            GatewayName = gateway.Name;
            GatewayDescription = gateway.Description;
        }

        /// <summary>
        /// Under data contract serialization, EmitDefaultValue = false leaves out members holding
        /// their type's default, such as a zero id or count, null text or an unset DateTime.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int GatewayId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string GatewayName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string GatewayDescription { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public uint TotalTerminals { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public uint ActiveTerminals { get; set; }

        /// <summary>
        /// Because IsStarted is nullable, it is left out only when null; false is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool? IsStarted { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ulong MemoryUsed { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime StartTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime LastUpdateTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan UpTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public GatewayPortInfo[] Ports { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public GatewayTranslationInfo[] Translations { get; set; }
    }

    public class GatewayInfoDtoCollection
    {
        public GatewayInfoDtoCollection()
        {
            // Starts as an empty array, so a freshly constructed collection never has a null
            // Gateways.
            Gateways = new GatewayInfoDto[0];
        }

        public GatewayInfoDto[] Gateways { get; set; }
    }
}
