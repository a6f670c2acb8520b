using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Finished, Error and Cancelled end a report's life; the other named states can still change.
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
        [EnumMember]Cancelled
    }
}
