/*
 * Receives typed data change info; TryConsume and CanConsume each answer with a bool.
 */
namespace Scout.Platform.Foundation.Components.DataChanges
{
    public interface ISpfDataChangeObserver<TData> where TData : class
    {
        bool TryConsume(SpfDataChangeInfo<TData> changeInfo);

        bool CanConsume();
    }
}
