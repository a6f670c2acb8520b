/*
 * Lets a docking host read a view's title, whether it can be closed, and a hook that can cancel
 * closing.
 */
namespace Scout.Infrastructure.Client.Explorer.Docking
{
    public interface IDockable
    {
        string Title { get; }
        bool CanUserClose { get; }
        void OnUserClosing(ref bool cancel);
    }
}
