using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    /// <summary>
    /// Контейнер для хранения результата расчета FuelAlgorithmOutputData(workerFuelData) выполнения алгоритма для очистки топливных событий от выбросов.
    /// Хранит информацию о датчике, входных данных для очистки, данные для построение разбора процесса очистки, результат в виде списка FuelFilledEvent.
    /// </summary>
    internal class ProcessingData
    {
        /// <summary>
        /// Holds one sensor's whole run: tank, input, output, debug log and plan, so the expert
        /// view can redraw without recalculating.
        /// </summary>
        public ProcessingData(
            FuelTankParameters tankParameters, 
            FuelAlgorithmInput input, 
            FuelAlgorithmOutputData output, 
            DebugDataLog debugLog,
            ProcessingPlan plan)
        {
            // All values are stored as given, with no null checks; the debug log or plan may be
            // null if the caller passes null.
            TankParameters = tankParameters;
            Input = input;
            Output = output;
            DebugLog = debugLog;
            Plan = plan;
        }

        public FuelTankParameters TankParameters { get; private set; }

        /// <summary>
        /// Входные данные для очистки конкретного датчика
        /// </summary>
        public FuelAlgorithmInput Input { get; private set; }

        /// <summary>
        /// Выходные данные расчета алгоритма
        /// </summary>
        public FuelAlgorithmOutputData Output { get; private set; }

        /// <summary>
        /// Лог для демонстрации процесса очистки алгоритма.
        /// Включает в себя детальную информацию о точках, у которых не прошли основные условия, и на основе чего принималось решение об их не учете.
        /// </summary>
        public DebugDataLog DebugLog { get; private set; }

        /// <summary>
        /// Plan is the ProcessingPlan the output was computed with and is kept next to the output.
        /// </summary>
        public ProcessingPlan Plan { get; private set; }
    }
}
