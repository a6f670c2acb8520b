namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    /// <summary>
    /// A filter over units paired with their parsed firmware.
    /// </summary>
    public interface IUnitAndFirmwareSpecification : ISpecification<UnitAndFirmware>
    {
    }
}
