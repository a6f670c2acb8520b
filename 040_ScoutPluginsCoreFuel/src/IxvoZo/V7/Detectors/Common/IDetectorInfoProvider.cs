/*
 * Public detector identity with per-version descriptors; the internal provider adds
 * version-specific detector and settings construction.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Detectors.Common
{
    public interface IDetectorInfo
    {
        string TypeId { get; }
        DetectorDescriptor GetDescriptor(int version);
    }
    internal interface IDetectorInfoProvider : IDetectorInfo
    {
        IDetector GetDetector(int version);
        /// <summary>
        /// Settings for the requested version are read from the container and returned as a build
        /// result.
        /// </summary>
        SettingsBuildResult GetSettings(int version, ISettingsContainer settingsContainer);
    }
}
