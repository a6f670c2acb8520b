/*
 * Merges pairs of adjacent opposite-direction fuel events of near-equal size into one event.
 * Candidates are walked in order against the last kept one. A close follower of the opposite type
 * and similar size is folded into that event by extending its end and retyping it by net change;
 * otherwise the follower is kept. Kept candidates are changed in place and returned in new fuel
 * data with the same points.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters;

/// <summary>
///     Useless quasi duplicate events are merged to one.
/// </summary>
internal sealed class OppositeMergeFilter : IIxvozoFuelFilter
{
    public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData,
        IxvozoV5FuelAlgorithmParameters parameter, IxvozoSettings settings)
    {
        IReadOnlyList<IxvozoV5FuelEventCandidate> candidates = fuelData.Candidates;
        // Fewer than two candidates cannot form a pair, so the input is returned as is.
        if (candidates.Count < 2)
        {
            return fuelData;
        }

        IReadOnlyList<FuelPoint> points = fuelData.SampledPoints;
        var minInterval = parameter.MinDurationBetweenEvents;
        var filtered = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
        // The first candidate is always kept and becomes the reference for the next one.
        IxvozoV5FuelEventCandidate lastEvent = candidates[0];
        filtered.Add(lastEvent);
        for (var i = 1; i < candidates.Count; i++)
        {
            IxvozoV5FuelEventCandidate fuelEvent = candidates[i];
            // Every candidate after the first has this flag cleared, whether it ends up kept or
            // merged.
            fuelEvent.MotorOffDefueling = false;
            FuelPoint b1 = points[lastEvent.OriginalEndIndex];
            FuelPoint e1 = points[fuelEvent.OriginalBeginIndex];
            FuelPoint e2 = points[fuelEvent.OriginalEndIndex];
            // The span runs from the end of the last kept event to the end of this one; a longer
            // span than MinDurationBetweenEvents means the two are separate events.
            if (e2.Timestamp - b1.Timestamp > minInterval)
            {
                lastEvent = fuelEvent;
                filtered.Add(fuelEvent);
                continue;
            }

            if (lastEvent.EventType == fuelEvent.EventType)
            {
                lastEvent = fuelEvent;
                filtered.Add(fuelEvent);
                continue;
            }

            FuelPoint b2 = points[lastEvent.OriginalBeginIndex];
            // f1 and f2 are the absolute volume changes of the last kept event and of this one.
            // They count as mirror images when they differ by under 10% of the larger: 20 L and 19
            // L (difference 1 < 2) merge, while 20 L and 17 L (3 >= 2) do not.
            var f1 = Math.Abs(b2.VolumeL - b1.VolumeL);
            var f2 = Math.Abs(e1.VolumeL - e2.VolumeL);
            if (Math.Abs(f1 - f2) < Math.Max(f1, f2) * 0.1)
            {
                // The merged type follows the net change from the last event's begin to this
                // event's end, and equal volumes give Fueling.
                FuelEventType eventType = b2.VolumeL > e2.VolumeL
                    ? FuelEventType.Defueling
                    : FuelEventType.Fueling;
                lastEvent.EventType = eventType;
                // The last kept event now spans both and stays the reference, so a further close
                // opposite event can be merged into it too.
                lastEvent.OriginalEndIndex = fuelEvent.OriginalEndIndex;
            }
            else
            {
                lastEvent = fuelEvent;
                filtered.Add(fuelEvent);
                continue;
            }
        }

        return new IxvozoV5FuelData(filtered, fuelData.RawPoints, fuelData.SampledPoints);
    }
}
