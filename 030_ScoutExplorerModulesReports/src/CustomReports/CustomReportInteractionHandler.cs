/*
 * Handles custom report interactions by doing nothing: interaction, report closing and clearing
 * are all empty, so the editor's shared instance keeps no state.
 */
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports.CustomReports;

namespace Scout.Explorer.Modules.Reports.CustomReports
{
    public class CustomReportInteractionHandler : IReportInteractionHandler
    {
        public void HandleInteraction(ReportInteractionContext context, object interactionObject)
        {
        }

        public void HandleReportClosing(ReportInteractionContext context)
        {
        }

        public void Clear()
        {
        }
    }
}
