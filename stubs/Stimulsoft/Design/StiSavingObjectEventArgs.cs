// Stands in for what the Stimulsoft designer passes when it saves a report (StiOptions.Engine.GlobalEvents
// .SavingReportInDesigner, handled by 009): where the save came from, and whether the handler took care of it.
using System;

namespace Stimulsoft.Report.Design
{
    public delegate void StiSavingObjectEventHandler(object sender, StiSavingObjectEventArgs e);

    public class StiSavingObjectEventArgs : EventArgs
    {
        public StiSavingObjectEventArgs(StiSaveEventSource eventSource)
        {
            EventSource = eventSource;
        }

        public StiSaveEventSource EventSource { get; }

        public bool Processed { get; set; }
    }

    public enum StiSaveEventSource
    {
        SaveDesignerSave,
        SaveDesignerSaveAs,
    }
}
