/*
 * Holds one algorithm configuration as plain settable properties: a list of global settings and,
 * for both the resampler and the detector, a flag choosing custom settings, their setting list and
 * their descriptor. Nothing is validated or announced on change; callers fill it and read it back.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    internal sealed class AlgorithmConfigurationContainer
    {
        public IReadOnlyList<SettingViewModel> GlobalSettings { get; set; }

        public bool UseResamplerCustomSettings { get; set; }

        public IReadOnlyList<SettingViewModel> ResamplerSettings { get; set; }

        public ResamplerDescriptor ResamplerDescriptor { get; set; }

        public bool UseDetectorCustomSettings { get; set; }

        public IReadOnlyList<SettingViewModel> DetectorSettings { get; set; }

        public DetectorDescriptor DetectorDescriptor { get; set; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public AlgorithmConfigurationContainer()
        {
        }
    }
}
