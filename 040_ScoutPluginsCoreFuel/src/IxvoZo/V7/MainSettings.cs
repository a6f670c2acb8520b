/*
 * Holds the fuel processing settings in one object that the constructor fills once, copying its
 * seven arguments into properties whose private setters nothing in the class calls again.
 */
using System;
using Scout.Infrastructure.Calculation;


namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
    internal sealed class MainSettings
    {
        /// <summary>
        /// No argument is checked, so a null fuelCalculator or negative durations are stored as
        /// given.
        /// </summary>
        public MainSettings(
            double tankVolumeL,
            TimeSpan minParkingDuration,
            bool useAllowing,
            TimeSpan allowingSensorCorrectionInterval,
            bool useBreakCorrection,
            IFuelCalculator fuelCalculator,
            bool considerEventByBegin)
        {
            TankVolumeL = tankVolumeL;
            MinParkingDuration = minParkingDuration;
            UseAllowing = useAllowing;
            AllowingSensorCorrectionInterval = allowingSensorCorrectionInterval;
            UseBreakCorrection = useBreakCorrection;
            FuelCalculator = fuelCalculator;
            ConsiderEventByBegin = considerEventByBegin;
        }
        /// <summary>
        /// Any double is accepted here, including zero, negative values or NaN; the suffix is the
        /// only sign of the unit.
        /// </summary>
        public double TankVolumeL { get; private set; }
        public TimeSpan MinParkingDuration { get; private set; }
        public bool UseAllowing { get; private set; }
        public TimeSpan AllowingSensorCorrectionInterval { get; private set; }
        public bool UseBreakCorrection { get; private set; }
        public IFuelCalculator FuelCalculator { get; private set; }
        public bool ConsiderEventByBegin { get; private set; }
    }
}
