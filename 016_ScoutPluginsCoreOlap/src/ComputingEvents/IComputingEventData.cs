namespace Scout.Plugins.Core.Olap.ComputingEvents
{
    /// <summary>
    /// Marks the payload of a computing event; its serializer is chosen by the event type.
    /// </summary>
    public interface IComputingEventData
    {
    }
}
