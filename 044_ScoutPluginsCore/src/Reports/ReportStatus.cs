using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Finished, Error, Cancelled and CommandFailed end a report's life; the other named states can
    /// still change. Created is a report the server has taken but not yet started.
    /// </summary>
    [DataContract]
    public enum ReportStatus : byte
    {
        [EnumMember]Unknown = 0,
        [EnumMember]Enqueued,
        [EnumMember]Processing,
        [EnumMember]PartialFinished,
        [EnumMember]Finished,
        [EnumMember]Error,
        [EnumMember]Cancelled,
        [EnumMember]CommandFailed,
        [EnumMember]Created,
        /// <summary>
        /// Not started yet: the reports model keeps polling it like a queued report.
        /// </summary>
        [EnumMember]NotStarted,
        /// <summary>
        /// Dropped by the server: a quick report ends with only its id, type and status.
        /// </summary>
        [EnumMember]Dropped
    }
}
