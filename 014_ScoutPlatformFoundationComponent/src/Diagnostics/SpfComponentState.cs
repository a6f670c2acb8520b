namespace Scout.Platform.Foundation.Components.Diagnostics
{
    /// <summary>
    /// Stored as a byte; values depend on member order, so append new states at the end.
    /// </summary>
    public enum SpfComponentState: byte
    {
        Idle,
        Stopped,
        Starting,
        Started,
        Paused,

        // The controller's name for Idle: a subsystem that was never started.
        Unknown = Idle
    }
}
