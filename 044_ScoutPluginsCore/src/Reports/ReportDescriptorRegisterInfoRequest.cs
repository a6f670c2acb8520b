/*
 * Pairs a report type id with a ReportDescriptorInfo as the payload of the
 * "RegisterDescriptorInfo" request. Both fields are readonly and are set only by the constructor.
 */
using System;

namespace Scout.Plugins.Core.Reports
{
    internal class ReportDescriptorRegisterInfoRequest
    {
        public readonly Guid ReportTypeId;
        public readonly ReportDescriptorInfo Descriptor;

        public ReportDescriptorRegisterInfoRequest(Guid reportTypeId, ReportDescriptorInfo descriptor)
        {
            ReportTypeId = reportTypeId;
            Descriptor = descriptor;
        }
    }
}
