/*
 * Launcher entries supply the WPF element to show and an integer order key.
 */
using System.Windows;

namespace Scout.Infrastructure.Client.Explorer.Launcher
{
    public interface ILauncherItem
    {
        FrameworkElement Control { get; }
        int Order { get; }
    }
}
