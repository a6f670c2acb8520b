/*
 * Resampler contract that turns input data plus custom settings into a process result.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Resamplers.Common
{
    internal interface IResampler
    {
        ResamplerProcessResult Process(ResamplerInputData inputData, ICustomSettings settings);
    }
}
