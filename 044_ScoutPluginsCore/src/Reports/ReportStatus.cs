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
        [EnumMember]Created
    }
}
