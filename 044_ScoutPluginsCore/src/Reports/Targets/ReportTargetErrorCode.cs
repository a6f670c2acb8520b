using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.Targets
{
    /// <summary>
    /// Has no explicit base type, so it is backed by int, unlike the byte-backed report enums.
    /// </summary>
    [DataContract]
    public enum ReportTargetErrorCode
    {
        [EnumMember]Unknown = 0,
        [EnumMember]CustomError,
        [EnumMember]NotFound,
        [EnumMember]NotAccessed,
        [EnumMember]NotLicensed,
        [EnumMember]NotProcessed,
        [EnumMember]ProcessingError,
        [EnumMember]NoData,
        [EnumMember]Timeout,
        [EnumMember]Canceled,
        [EnumMember]NoDataAccess,
        [EnumMember]TransportError,
        [EnumMember]DataOverflow,
        /// <summary>
        /// An internal error while building the target; shown with the processing error text.
        /// </summary>
        [EnumMember]InternalError
    }
}
