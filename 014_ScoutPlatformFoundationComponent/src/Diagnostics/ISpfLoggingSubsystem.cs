using System;

namespace Scout.Platform.Foundation.Components.Diagnostics
{
    /// <summary>
    /// Logging subsystem provides logging capabilities.
    ///  1. Publishes system event to configured logging backends.
    ///  2. Provides control over tree-way hierarchical logging: any module can set its own log level.
    /// </summary>
    public interface ISpfLoggingSubsystem
    {
        /// <summary>
        /// Use a dot-separated name, such as the namespace, so the logger sits in the tree and
        /// inherits settings from its parents.
        /// </summary>
        ISpfLogger CreateLogger(String logName);
        /// <summary>
        /// The root is the top of the tree; its settings apply wherever a child sets none.
        /// </summary>
        ISpfLogger GetRootLogger();
    }
}
