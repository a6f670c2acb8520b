/*
 * Handles report interactions given a context and an interaction object, and also handles report
 * closing and clearing.
 */
namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Обработчик взаимодействий с отчётом.
    /// </summary>
    public interface IReportInteractionHandler
    {
        void HandleInteraction(ReportInteractionContext context, object interactionObject);
        void HandleReportClosing(ReportInteractionContext context);
        void Clear();
    }
}
