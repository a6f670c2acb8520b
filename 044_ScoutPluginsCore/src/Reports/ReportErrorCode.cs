using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Serialized by member name, so renaming a member breaks peers that still expect the old name.
    /// </summary>
    [DataContract]
    public enum ReportErrorCode : byte
    {
        [EnumMember]Unknown = 0,
        [EnumMember]CustomError,
        [EnumMember]BadRequest,
        [EnumMember]NotSupported,
        [EnumMember]QueueingError,
        [EnumMember]ProcessingError,
        [EnumMember]NoData,
        [EnumMember]RenderError,
        [EnumMember]Timeout,
        [EnumMember]Canceled,
        [EnumMember]NoDataAccess,
        [EnumMember]TransportError,
        /// <summary>
        /// Appended last; adding new codes at the end keeps existing numeric values stable.
        /// </summary>
        [EnumMember]DataOverflow,
        /// <summary>
        /// The request names more objects than the report is built for.
        /// </summary>
        [EnumMember]TooManyObjectsRequested,
        /// <summary>
        /// No answer came to the start request; the reports model tries the start again, and the
        /// report list shows the processing error text.
        /// </summary>
        [EnumMember]InternalError
    }
}
