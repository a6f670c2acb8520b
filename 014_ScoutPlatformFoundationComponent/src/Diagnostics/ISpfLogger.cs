using System;

namespace Scout.Platform.Foundation.Components.Diagnostics
{
    /// <summary>
    /// Messages go to the logger's node in the name hierarchy, so each node's configured level
    /// applies.
    /// </summary>
    public interface ISpfLogger
    {
        /// <summary>
        /// Logger name.
        /// The logger name can be exactly the same as the current namespace.
        /// Thus we are able to configure logging in a tree-way hierarchy.
        /// </summary>
        String Name { get; }

        /// <summary>
        /// Logs info event.
        /// </summary>
        /// <param name="text">Message to log.</param>
        /// <param name="exception">Optional exception.</param>
        void LogInfo(String text, Exception exception = null);

        /// <summary>
        /// Logs warning event.
        /// </summary>
        /// <param name="text">Message to log.</param>
        /// <param name="exception">Optional exception.</param>
        void LogWarning(String text, Exception exception = null);

        /// <summary>
        /// Logs error event.
        /// </summary>
        /// <param name="text">Message to log.</param>
        /// <param name="exception">Optional exception.</param>
        void LogError(String text, Exception exception = null);

        /// <summary>
        /// Logs debug event.
        /// </summary>
        /// <param name="text">Message to log.</param>
        /// <param name="exception">Optional exception.</param>
        void LogDebug(String text, Exception exception = null);

        /// <summary>
        /// Logs trace event.
        /// </summary>
        /// <param name="text">Message to log.</param>
        /// <param name="exception">Optional exception.</param>
        void LogTrace(String text, Exception exception = null);
    }
}
