/*
 * Event payload that carries one ReportWizardRequest, stored exactly as it was given to the
 * constructor.
 */
using System;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportWizardRequestEventArgs : EventArgs
    {
        public ReportWizardRequest WizardRequest { get; private set; }

        public ReportWizardRequestEventArgs(ReportWizardRequest request)
        {
            WizardRequest = request;
        }
    }
}
