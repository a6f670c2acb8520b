using Scout.Plugins.Core.Fuel.Contracts.Storage;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    /// <summary>
    /// Лог расчета алгоритма топлика.
    /// Хранит промежуточные данные и итоговую информацию о превоначальном просеве на кандидатов в дозаправки и данные об этапах расчета (с анализом проваленных условий и т.д.).
    /// </summary>
    internal class DebugDataStorage : IFuelAlgorithmDataStorage
    {
        private DebugDataLogStorage _storage;

        public DebugDataStorage()
        {
            _storage = new DebugDataLogStorage();
        }

        public void Reset()
        {
            // Reset swaps in a fresh storage instead of clearing the old list, so any log already
            // handed out keeps its own stages.
            _storage = new DebugDataLogStorage();
        }

        public void Store(FuelCandidateDetectionData data)
        {
            _storage.DetectionData = data;
        }

        public void Store(FuelStorageData data)
        {
            // Stages are appended in the order they are stored, and nothing removes duplicates.
            _storage.StageData.Add(data);
        }

        /// <summary>
        /// Заполнить результат выполнения алгоритма, в соотвествии с которым строится визуальный лог.
        /// </summary>
        public DebugDataLog GetLog()
        {
            // The current storage is read once into a local, so both values in the log come from
            // the same storage.
            var storage = _storage;
            var log = new DebugDataLog(storage.DetectionData, storage.StageData);
            return log;
        }
    }
}
