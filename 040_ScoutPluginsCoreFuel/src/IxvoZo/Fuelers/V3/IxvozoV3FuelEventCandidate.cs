using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.Fuelers.V3
{
    /// <summary>
    /// Кандидат в топливное событие импульсного метода: индексы начала и конца в списке точек.
    /// </summary>
    internal class IxvozoV3FuelEventCandidate
    {
        public FuelEventType EventType { get; set; }

        public int OriginalBeginIndex { get; set; }

        public int OriginalEndIndex { get; set; }
    }
}
