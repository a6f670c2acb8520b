/*
 * Detector contract: reads the shared algorithm data with its custom settings, may write to the
 * given storage, and reports through a result.
 */
using Scout.Plugins.Core.Fuel.Contracts.Storage;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Detectors.Common
{
    internal interface IDetector
    {
        DetectorProcessResult Detect(AlgorithmData algorithmData, ICustomSettings settings, IFuelAlgorithmDataStorage storage);
    }
}
