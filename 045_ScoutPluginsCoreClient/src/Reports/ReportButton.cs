/*
 * Holds an image URI, tooltip text and two delegates that callers invoke with a
 * ReportInteractionContext. Nothing in this class calls the delegates, and canExecuteMethod
 * defaults to null when it is left out.
 */
using System;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportButton
    {
        public Action<ReportInteractionContext> ExecuteMethod { get; private set; }
        /// <summary>
        /// Null unless a predicate was supplied, so callers must check for null before invoking it.
        /// </summary>
        public Func<ReportInteractionContext, bool> CanExecuteMethod { get; private set; }
        public Uri ImageUri { get; private set; }
        public String ToolTip { get; private set; }

        public ReportButton(Uri imageUri, string toolTip, Action<ReportInteractionContext> executeMethod, Func<ReportInteractionContext, bool> canExecuteMethod = null)
        {
            ImageUri = imageUri;
            ToolTip = toolTip;
            ExecuteMethod = executeMethod;
            CanExecuteMethod = canExecuteMethod;
        }
    }
}
