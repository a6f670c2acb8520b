/*
 * Same split as for detectors: a public id with per-version descriptors, and an internal provider
 * that also builds the resampler and its settings for a version.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Resamplers.Common
{
    public interface IResamplerInfo
    {
        string Id { get; }
        ResamplerDescriptor GetDescriptor(int version);
    }
    internal interface IResamplerInfoProvider : IResamplerInfo
    {
        IResampler GetResampler(int version);
        SettingsBuildResult GetSettings(int version, ISettingsContainer settingsContainer);
    }
}
