namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    /// <summary>
    /// A filter over parsed firmware versions.
    /// </summary>
    public interface IFirmwareInfoSpecification : ISpecification<IFirmwareInfo>
    {
    }
}
