/*
 * Wraps an array of descriptor DTOs so that "GetAllReports" can send it as one serialized object.
 */
namespace Scout.Plugins.Core.Reports
{
    internal class ReportDescriptorDtoCollection
    {
        public ReportDescriptorDto[] Descriptors { get; set; }
    }
}
