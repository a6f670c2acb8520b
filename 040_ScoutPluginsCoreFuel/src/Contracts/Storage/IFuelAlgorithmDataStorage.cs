/*
 * Write-only sink that accepts candidate detection data and storage data through two Store
 * overloads.
 */
namespace Scout.Plugins.Core.Fuel.Contracts.Storage
{
    public interface IFuelAlgorithmDataStorage
    {
        void Store(FuelCandidateDetectionData data);
        void Store(FuelStorageData data);
    }
}
