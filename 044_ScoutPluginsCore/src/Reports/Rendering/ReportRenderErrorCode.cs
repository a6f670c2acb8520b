/*
 * Lists why rendering a report can fail, stored in a byte, with Unknown as the zero default.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.Rendering
{
    [DataContract]
    public enum ReportRenderErrorCode : byte
    {
        [EnumMember]Unknown = 0,
        [EnumMember]BadRequest,
        [EnumMember]ReportSettingsUnavailable,
        [EnumMember]ReportDataUnavailable,
        [EnumMember]SerializationError,
        [EnumMember]RenderError,
        [EnumMember]DeliveryError
    }
}
