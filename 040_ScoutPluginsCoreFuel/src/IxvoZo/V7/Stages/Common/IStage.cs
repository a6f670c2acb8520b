/*
 * Stage contract plus the public-info and internal-provider split also used by detectors and
 * resamplers: an id with per-version descriptors, and version-specific stage and settings
 * construction.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common
{
    internal interface IStage
    {
        /// <summary>
        /// Unlike a detector, a stage receives no data storage.
        /// </summary>
        StageProcessResult Process(AlgorithmData data, ICustomSettings settings);
    }
    public interface IStageInfo
    {
        string Id { get; }
        StageDescriptor GetDescriptor(int version);
    }
    internal interface IStageInfoProvider : IStageInfo
    {
        IStage GetStage(int version);
        SettingsBuildResult GetSettings(int version, ISettingsContainer settingsContainer);
    }
}
