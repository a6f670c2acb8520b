namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// A built report; its serializer is picked by the report type id, not by this type.
    /// </summary>
    public interface IReport
    {
    }
}
