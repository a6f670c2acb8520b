// Keeps the namespace Stimulsoft.Report.Viewer in this stand-in: 030 (ReportView) imports it but names none of its
// types, and a namespace exists in an assembly only through a type in it.
namespace Stimulsoft.Report.Viewer
{
    internal static class ViewerNamespace
    {
    }
}
