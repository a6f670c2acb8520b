/*
 * Wraps a custom data record with an optional error code. Clone copies the error code and clones
 * the record, keeping null when no record is set.
 */
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData
{
    public class CustomDataResponse
    {
        public CustomData CustomData { get; set; }

        public CustomDataErrorCode? ErrorCode { get; set; }

        public CustomDataResponse Clone()
        {
            var customData = CustomData;

            return new CustomDataResponse()
                {
                    CustomData = customData != null ? customData.Clone() : null,
                    ErrorCode = ErrorCode
                };
        }
    }
}
