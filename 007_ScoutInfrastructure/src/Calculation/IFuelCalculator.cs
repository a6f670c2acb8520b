namespace Scout.Infrastructure.Calculation
{
    /// <summary>
    /// Brings fuel values into the system's normal form; nullable overloads cover missing values.
    /// </summary>
    public interface IFuelCalculator
    {
        /// <summary>
        /// Normalize fuel volume, litre
        /// </summary>
        double? NormalizeFuelVolumeL(double? fuelVolumeL);
        /// <summary>
        /// Normalize fuel volume, litre
        /// </summary>
        double NormalizeFuelVolumeL(double fuelVolumeL);

        /// <summary>
        /// Normalize fuel mass, kg
        /// </summary>
        double? NormalizeFuelMassKg(double? fuelMassKg);
        /// <summary>
        /// Normalize fuel mass, kg
        /// </summary>
        double NormalizeFuelMassKg(double fuelMassKg);
    }
}
