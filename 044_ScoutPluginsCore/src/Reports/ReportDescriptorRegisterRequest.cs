/*
 * Pairs a report type id with a descriptor DTO, which the handler reads for "RegisterDescriptor".
 */
using System;

namespace Scout.Plugins.Core.Reports
{
    internal class ReportDescriptorRegisterRequest
    {
        public Guid ReportTypeId { get; set; }
        public ReportDescriptorDto Descriptor { get; set; }
    }
}
