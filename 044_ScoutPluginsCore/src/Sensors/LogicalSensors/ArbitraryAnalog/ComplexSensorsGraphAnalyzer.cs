/*
 * Takes formula sensors that depend on other formula sensors, builds a dependency graph keyed by
 * SensorDefinition, and either reports a cycle or yields an order of evaluation. Analyze runs the
 * steps in a fixed sequence. Convert links each sensor to the children found in the input list.
 * HasLoop searches for a cycle and traces its path. TryMakeCalculateOrder places, pass by pass,
 * the sensors whose children are already placed. SplitOderBySensors then derives, for each sensor,
 * the sensors that must be computed before it. The result object carries either the cycle or both
 * orders.
 */
using System.Linq;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Анализатор сложных логических датчков
    /// </summary>
    public class ComplexSensorsGraphAnalyzer
    {
        /// <summary>
        /// Анализ сенсоров
        /// </summary>
        /// <param name="complexSensors">списоск сенсоров для анализа</param>
        public ComplexSensorsGraphAnalyzeResult Analyze(List<IComplexComposeSensor> complexSensors)
        {
            // Null or empty input reports no loop and null orders.
            if ((complexSensors == null) || (complexSensors.Count == 0))
            {
                return new ComplexSensorsGraphAnalyzeResult(false, null, null, null);
            }
            // Children that are not in the input list are dropped, so only dependencies among the
            // given sensors are analysed.
            var sensors = Convert(complexSensors);
            List<SensorDefinition> loopSensors;
            var hasLoop = HasLoop(sensors, out loopSensors);
            if (hasLoop)
            {
                return new ComplexSensorsGraphAnalyzeResult(true, loopSensors, null, null);
            }
            List<SensorInfo> allSensorsInOrder;
            var calculateOrderIsFound = TryMakeCalculateOrder(sensors, out allSensorsInOrder);
            // If no full order is found, the result still reports a loop, but without a traced
            // path.
            if (!calculateOrderIsFound || allSensorsInOrder == null)
            {
                return new ComplexSensorsGraphAnalyzeResult(true, null, null, null);
            }
            var splitedSensors = SplitOderBySensors(allSensorsInOrder);
            var orderedSensors = allSensorsInOrder.Select(x => x.ComplexSensor).ToList();
            return new ComplexSensorsGraphAnalyzeResult(false, null, orderedSensors, splitedSensors);
        }
        /// <summary>
        /// Starts a walk from each sensor in turn with fresh state. Each popped sensor is marked
        /// Processing. Only its first child not yet seen is pushed, and the parent of that child is
        /// recorded in prevDefinitions. Reaching a child that is already Processing means a cycle.
        /// The path is then rebuilt backwards through prevDefinitions. For A→B→C→A, the list grows
        /// as [A], [C,A], [B,C,A], then [A,B,C,A] and stops there, so the first and last entries
        /// name the same sensor. A self-reference A→A gives [A,A].
        /// </summary>
        private bool HasLoop(List<SensorInfo> sensors, out List<SensorDefinition> loopSensors)
        {
            loopSensors = null;
            if (sensors == null)
            {
                return false;
            }
            foreach (var sensor in sensors)
            {
                var visitStatuses = new Dictionary<SensorDefinition, VisitStatus>();
                var prevDefinitions = new Dictionary<SensorDefinition, SensorDefinition>();
                var stack = new Stack<SensorInfo>();
                stack.Push(sensor);
                while (stack.Count > 0)
                {
                    var current = stack.Pop();
                    visitStatuses[current.Definition] = VisitStatus.Processing;
                    if (current.Children == null)
                    {
                        continue;
                    }
                    if (current.Children.Count > 0)
                    {
                        foreach (var child in current.Children)
                        {
                            VisitStatus childVisitStatus;
                            if (!visitStatuses.TryGetValue(child.Definition, out childVisitStatus))
                            {
                                stack.Push(child);
                                prevDefinitions[child.Definition] = current.Definition;
                                break;
                            }
                            if (childVisitStatus == VisitStatus.Processing)
                            {
                                prevDefinitions[child.Definition] = current.Definition;
                                loopSensors = new List<SensorDefinition> { child.Definition };
                                var calcStepNum = 0;
                                var prevChildDefinition = child.Definition;
                                do
                                {
                                    calcStepNum++;
                                    SensorDefinition prevPrevChildDefinition;
                                    // The step bound stops the rebuild if more steps are taken
                                    // than there are recorded links, or if a predecessor is
                                    // missing.
                                    if ((calcStepNum > prevDefinitions.Count)
                                        || !prevDefinitions.TryGetValue(prevChildDefinition, out prevPrevChildDefinition))
                                    {
                                        break;
                                    }
                                    loopSensors.Insert(0, prevPrevChildDefinition);
                                    prevChildDefinition = prevPrevChildDefinition;
                                }
                                while (prevChildDefinition != child.Definition);
                                return true;
                            }
                        }
                        // A sensor becomes Done only once all of its children have been seen.
                        if (current.Children.All(x => visitStatuses.ContainsKey(x.Definition)))
                        {
                            visitStatuses[current.Definition] = VisitStatus.Done;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Makes repeated passes over the list. In each pass, every unplaced sensor whose children
        /// are all placed is added, so sensors without children come first. A sensor placed earlier
        /// in a pass can unblock a later sensor in the same pass. For the list [A,B,C] with A→B→C,
        /// pass one places C, pass two places B, and pass three places A, giving [C,B,A]. It
        /// succeeds as soon as everything is placed and fails when a pass places nothing, which
        /// happens when a cycle blocks progress.
        /// </summary>
        private bool TryMakeCalculateOrder(List<SensorInfo> sensors, out List<SensorInfo> orderedSensors)
        {
            var calculateOrder = new List<SensorInfo>(sensors.Count);
            var calculatedCollectioncalculateOrder = new HashSet<SensorDefinition>();
            bool nextCyclemustBe;
            do
            {
                // This check is only reached when sensors is empty, because a full order returns
                // inside the pass; an empty list therefore counts as no order.
                if (calculateOrder.Count == sensors.Count)
                {
                    orderedSensors = null;
                    return false;
                }
                nextCyclemustBe = false;
                foreach (var sensor in sensors)
                {
                    if (!calculatedCollectioncalculateOrder.Contains(sensor.Definition))
                    {
                        var allReady = true;
                        foreach (var child in sensor.Children)
                        {
                            if (!calculatedCollectioncalculateOrder.Contains(child.Definition))
                            {
                                allReady = false;
                                break;
                            }
                        }
                        if (allReady)
                        {
                            nextCyclemustBe = true;
                            calculateOrder.Add(sensor);
                            calculatedCollectioncalculateOrder.Add(sensor.Definition);
                            if (sensors.Count == calculateOrder.Count)
                            {
                                orderedSensors = calculateOrder;
                                return true;
                            }
                        }
                    }
                }
            }
            while (nextCyclemustBe);
            orderedSensors = null;
            return false;
        }
        /// <summary>
        /// Relies on allOrderedSensors putting children before parents, so that each child's list
        /// already exists. For each child, the sensor's list gets that child's own list first and
        /// then the child itself, skipping definitions already added. The result is the transitive
        /// dependencies in evaluation order, excluding the sensor itself. For A→B→C this gives C:
        /// [], B: [C], A: [C,B].
        /// </summary>
        private Dictionary<SensorDefinition, List<IComplexComposeSensor>> SplitOderBySensors(
            List<SensorInfo> allOrderedSensors)
        {
            var splitedSensors = new Dictionary<SensorDefinition, List<IComplexComposeSensor>>();
            foreach (var sensor in allOrderedSensors)
            {
                var calculateOrder = new List<IComplexComposeSensor>();
                var calculatedDefinitions = new HashSet<SensorDefinition>();
                splitedSensors[sensor.Definition] = calculateOrder;
                foreach (var child in sensor.Children)
                {
                    List<IComplexComposeSensor> childs;
                    if (splitedSensors.TryGetValue(child.Definition, out childs))
                    {
                        if (childs != null)
                        {
                            foreach (var s in childs)
                            {
                                var definition = s.GetSensorDefinition();
                                if (calculatedDefinitions.Contains(definition))
                                {
                                    continue;
                                }
                                calculateOrder.Add(s);
                                calculatedDefinitions.Add(definition);
                            }
                        }
                    }
                    if (calculatedDefinitions.Contains(child.Definition))
                    {
                        continue;
                    }
                    calculateOrder.Add(child.ComplexSensor);
                    calculatedDefinitions.Add(child.Definition);
                }
            }
            return splitedSensors;
        }
        /// <summary>
        /// Builds one node per definition; if two inputs share a definition, the later one replaces
        /// the earlier. Then each node's children are linked to nodes in the same map, and every
        /// node gets a non-null Children list.
        /// </summary>
        private List<SensorInfo> Convert(List<IComplexComposeSensor> complexSensors)
        {
            if (complexSensors == null)
            {
                return null;
            }
            var result = new Dictionary<SensorDefinition, SensorInfo>();
            foreach (var complexSensor in complexSensors)
            {
                var info = new SensorInfo
                {
                    ComplexSensor = complexSensor,
                    Definition = complexSensor.GetSensorDefinition()
                };
                result[info.Definition] = info;
            }
            foreach (var res in result)
            {
                var childs = new List<SensorInfo>();
                var sensors = res.Value?.ComplexSensor?.GetChildComplexSensors();
                if (sensors != null)
                {
                    foreach (var sensor in sensors)
                    {
                        SensorInfo info;
                        if (result.TryGetValue(sensor.GetSensorDefinition(), out info))
                        {
                            if (info != null)
                            {
                                childs.Add(info);
                            }
                        }
                    }
                }
                res.Value.Children = childs;
            }
            return result.Values.ToList();
        }
        /// <summary>
        /// Graph node: the sensor, its key, and the child nodes it depends on.
        /// </summary>
        private class SensorInfo
        {
            public IComplexComposeSensor ComplexSensor { get; set; }
            public SensorDefinition Definition { get; set; }
            public List<SensorInfo> Children { get; set; }
        }
        /// <summary>
        /// NotVisited is never stored; a definition that is absent from the dictionary means it has
        /// not been visited.
        /// </summary>
        private enum VisitStatus : byte
        {
            NotVisited = default(byte),
            Processing = 1,
            Done = 2
        }
    }

    /// <summary>
    /// Carries what Analyze returns. The order lists are null whenever HasLoop is true or the input
    /// is empty.
    /// </summary>
    public class ComplexSensorsGraphAnalyzeResult
    {
        public readonly bool HasLoop;
        /// <summary>
        /// Set only when a cycle was traced; lists the path from a sensor back to itself.
        /// </summary>
        public readonly List<SensorDefinition> LoopSensors;
        /// <summary>
        /// Every analysed sensor, with children placed before the sensors that use them.
        /// </summary>
        public readonly List<IComplexComposeSensor> AllSensorsCalculateOrder;
        /// <summary>
        /// For each sensor, the sensors it depends on directly or indirectly, in the order to
        /// compute them, excluding the sensor itself.
        /// </summary>
        public readonly Dictionary<SensorDefinition, List<IComplexComposeSensor>> CalculateOrderBySensor;

        public ComplexSensorsGraphAnalyzeResult(bool hasLoop, List<SensorDefinition> loopSensors,
            List<IComplexComposeSensor> allSensorsCalculateOrder,
            Dictionary<SensorDefinition, List<IComplexComposeSensor>> calculateOrderBySensor)
        {
            HasLoop = hasLoop;
            LoopSensors = loopSensors;
            AllSensorsCalculateOrder = allSensorsCalculateOrder;
            CalculateOrderBySensor = calculateOrderBySensor;
        }
    }
}
