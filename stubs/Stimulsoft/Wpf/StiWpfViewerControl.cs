// Stands in for Stimulsoft's WPF report viewer as 030 (ReportView) builds it: it keeps the report, the zoom and the
// toolbar switches it is given, and shows only its toolbar (MainToolBar, where 030 adds its own buttons); no page is
// rendered.
using System.Windows.Controls;

namespace Stimulsoft.Report.Wpf
{
    public class StiWpfViewerControl : ContentControl
    {
        private readonly ToolBar _mainToolBar = new ToolBar();

        public StiWpfViewerControl()
        {
            Zoom = 1;
            var panel = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(_mainToolBar, Dock.Top);
            panel.Children.Add(_mainToolBar);
            Content = panel;
        }

        public StiReport Report { get; set; }

        public ToolBar MainToolBar
        {
            get { return _mainToolBar; }
        }

        public double Zoom { get; set; }

        public bool IsZoomPageWidthChecked { get; set; }

        public bool ShowClose { get; set; }

        public bool ShowPageDelete { get; set; }

        public bool ShowPageDesign { get; set; }

        public bool ShowPageNew { get; set; }

        public bool ShowToolEditor { get; set; }

        public bool ShowToolFind { get; set; }

        // Fitting the page width needs a rendered page; there is none, so the zoom stays as it is.
        public void InvokeZoomPageWidth()
        {
        }
    }
}
