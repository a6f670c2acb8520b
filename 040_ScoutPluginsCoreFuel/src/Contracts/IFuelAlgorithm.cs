/*
 * Declares the single-call entry contract for a fuel algorithm, alongside a byte-coded error kind
 * enum numbered Unknown = 0 through InternalError = 4.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;

namespace Scout.Plugins.Core.Fuel.Contracts
{
    public enum FuelAlgorithmErrorCode : byte
    {
        Unknown,
        CustomError,
        ProcessingError,
        BadRequest,
        InternalError
    }
    public interface IFuelAlgorithm
    {
        /// <summary>
        /// The storage argument is where candidate detection data and storage data records can be
        /// written during processing.
        /// </summary>
        FuelAlgorithmOutput Process(FuelAlgorithmInput input, FuelTankParameters tankParameters, IxvozoSettings ixvozoSettings, FuelCustomSettings customSettings, Storage.IFuelAlgorithmDataStorage dataStorage);
    }
}
