namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    /// <summary>
    /// Acceleration reading slot of <see cref="FuelAlgorithmInput"/>; no reading reaches the
    /// algorithm yet (the input always holds an empty list), so it carries no members.
    /// </summary>
    public struct RawAccelerationPoint
    {
    }
}
