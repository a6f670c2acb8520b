/*
 * Reports which terminals took a profile update and which did not, as two arrays of serial id
 * strings marked for data contract serialization.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles
{
    [DataContract]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Стандартная модель отправки данных в веб-клиент.")]
    public class UpdateTerminalsProfileResponse
    {
        /// <summary>
        /// The parameterless constructor starts both lists empty rather than null.
        /// </summary>
        public UpdateTerminalsProfileResponse()
        {
            SuccessTerminalsSerialIds = new string[0];
            FailureTerminalsSerialIds = new string[0];
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public UpdateTerminalsProfileResponse(IEnumerable<string> successTerminalsIds, IEnumerable<string> failureTerminalsIds)
        {
            // ToArray copies each sequence, so later changes to the caller's collections do not
            // show here. A null argument throws ArgumentNullException.
            SuccessTerminalsSerialIds = successTerminalsIds.ToArray();
            FailureTerminalsSerialIds = failureTerminalsIds.ToArray();
        }

        [DataMember]
        public string[] SuccessTerminalsSerialIds { get; set; }

        [DataMember]
        public string[] FailureTerminalsSerialIds { get; set; }
    }
}
