using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts.Storage;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    /// <summary>
    /// Контейнер для хранения результата выполнения алгоритма расчета по принадлежности точек:
    /// <br/><see cref="DetectionData"/> - к дозаправкам;
    /// <br/><see cref="StageData"/> - к событиям автомобиля.
    /// </summary>
    internal class DebugDataLog
    {
        /// <summary>
        /// The stage list is kept by reference, not copied, so later additions to the same list
        /// show up here too.
        /// </summary>
        public DebugDataLog(FuelCandidateDetectionData detectionData, IReadOnlyList<FuelStorageData> stageData)
        {
            // Null is not rejected here; chart code reading DetectionData or StageData must cope
            // with a missing value.
            DetectionData = detectionData;
            StageData = stageData;
        }

        /// <summary>
        /// Результат просев данных на кандидаты для дозаправок
        /// </summary>
        public FuelCandidateDetectionData DetectionData { get; private set; }
        
        /// <summary>
        /// Этапы выполнения алгоритма расчета событий.
        /// <br/><see cref="FuelStorageData"/>
        /// </summary>
        public IReadOnlyList<FuelStorageData> StageData { get; private set; }
    }
}
