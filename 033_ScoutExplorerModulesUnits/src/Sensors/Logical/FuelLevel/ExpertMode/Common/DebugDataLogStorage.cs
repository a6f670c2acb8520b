using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.Contracts.Storage;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    /// <summary>
    /// Holds one run's data while it is being filled; DetectionData can be replaced, and StageData
    /// only grows.
    /// </summary>
    internal class DebugDataLogStorage
    {
        /// <summary>
        /// Both members start empty rather than null, so a log taken before any Store call still
        /// charts with no points and no stages.
        /// </summary>
        public DebugDataLogStorage()
        {
            DetectionData = new FuelCandidateDetectionData(new List<FuelPoint>(), new List<FuelEvent>());
            StageData = new List<FuelStorageData>();
        }

        /// <summary>
        /// Результат просева данных на кандидаты для дозаправок (для построения графиков)
        /// </summary>
        public FuelCandidateDetectionData DetectionData { get; set; }
        
        /// <summary>
        /// Этапы выполнения алгоритма расчета событий.
        /// <br/><see cref="FuelStorageData"/>
        /// </summary>
        public List<FuelStorageData> StageData { get; private set; }
    }
}
