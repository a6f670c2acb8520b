/*
 * Carries a report and an untyped interaction object for an event; both properties stay publicly
 * settable after construction.
 */
using System;
using Scout.Explorer.Modules.Reports.Report;

namespace Scout.Explorer.Modules.Reports.Interaction
{
    public class InteractionEventArgs : EventArgs
    {
        public InteractionEventArgs(ReportViewModel report, object interactionObject)
        {
            Report = report;
            InteractionObject = interactionObject;
        }

        public ReportViewModel Report { get; set; }
        public object InteractionObject { get; set; }
    }

}
