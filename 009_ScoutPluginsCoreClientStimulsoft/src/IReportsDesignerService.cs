/*
 * Contract for opening a designer on report template data, returning a flag.
 */
namespace Scout.Plugins.Core.Client.Stimulsoft
{
    public interface IReportsDesignerService
    {
        bool ShowDesigner(ReportTemplateDesignerData reportTemplateDesignerData);
    }
}
