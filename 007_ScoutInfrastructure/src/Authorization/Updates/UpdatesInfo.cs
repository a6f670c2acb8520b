/*
 * Describes a client update check result: a status, a version and a UTC timestamp; default values
 * are left out of data contract output.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Authorization.Updates
{
    [DataContract]
    public class UpdatesInfo
    {
        [DataMember(EmitDefaultValue = false)]
        public UpdateStatus Status { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public ScoutVersion Version { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public DateTime TimeStampUtc { get; set; }
    }
}
