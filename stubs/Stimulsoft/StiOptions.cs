// Stands in for Stimulsoft's StiOptions: the process-wide options 030 sets for the viewer and the exports, and the
// global designer event 009 handles (SavingReportInDesigner, raised when the designer saves; no designer runs here).
using Stimulsoft.Report.Design;

namespace Stimulsoft.Report
{
    public static class StiOptions
    {
        public static class Engine
        {
            public static class GlobalEvents
            {
                public static event StiSavingObjectEventHandler SavingReportInDesigner;
            }
        }

        public static class Viewer
        {
            public static class Windows
            {
                public static class Exports
                {
                    public static bool ShowSvg { get; set; }

                    public static bool ShowSvgz { get; set; }

                    public static bool ShowHtml5 { get; set; }
                }
            }
        }

        public static class Export
        {
            public static class Excel
            {
                public static bool UseImageResolution { get; set; }
            }

            public static class Html
            {
                public static bool UseImageResolution { get; set; }
            }

            public static class Pdf
            {
                public static bool UseWysiwygRender { get; set; }
            }
        }
    }
}
