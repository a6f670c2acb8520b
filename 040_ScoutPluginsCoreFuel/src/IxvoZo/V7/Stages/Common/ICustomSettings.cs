namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common
{
    /// <summary>
    /// Settings built for one resampler, detector or stage; each one casts it to its own settings
    /// type and fails with an error code when it gets another.
    /// </summary>
    internal interface ICustomSettings
    {
    }
}
