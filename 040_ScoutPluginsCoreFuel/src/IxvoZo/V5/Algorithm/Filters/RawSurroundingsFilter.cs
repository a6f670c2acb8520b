/*
 * Re-checks each fuel event candidate against the raw points around it. A candidate is dropped
 * when nearby raw points show a volume rate below the minimum for its type, or when its volume
 * moved against its type. Each candidate's window comes from its volume change and minimum rate,
 * capped by half of MagicCorrectionInterval and clipped so it does not reach the previous kept
 * event or the next candidate. One forward pass over the raw points drives the candidates in
 * order. When the pass reaches a window, the candidate is judged, kept as a clone or dropped, and
 * the pass resumes from the raw point nearest the event end; candidates left over when raw points
 * run out are appended unchanged.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters;

/// <summary>
///     Sometimes only a couple of raw standing points around the event must be discarded.
/// </summary>
internal sealed class RawSurroundingsFilter : IIxvozoFuelFilter
{
    public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData,
        IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
    {
        IReadOnlyList<IxvozoV5FuelEventCandidate> candidates = fuelData.Candidates;
        IReadOnlyList<RawFuelPoint> rawPoints = fuelData.RawPoints;
        IReadOnlyList<FuelPoint> points = fuelData.SampledPoints;
        double minDefuelingVolume = parameters.MinDefuelingVolumeLPerMinute;
        double minFuelingVolume = parameters.MinFuelingVolumeLPerMinute;
        double tankVolume = parameters.TankVolumeL;
        var filtered = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
        var rawIndex = 0;
        var eventIndex = 0;
        IxvozoV5FuelEventCandidate? @eventCandidate = null;
        // Half of MagicCorrectionInterval, in seconds, is the widest window allowed on each side
        // of an event; if the limit helper rejects it, the window becomes zero.
        var halfInterval = parameters.MagicCorrectionInterval.TotalSeconds / 2;
        if (!IxvozoLimitHelper.IsValidTimeSpanValue(halfInterval, 0, TimeSpan.MaxValue.TotalSeconds))
        {
            halfInterval = 0;
        }

        TimeSpan beginInterval = TimeSpan.FromSeconds(halfInterval); // Interval to repeat rows check.
        DateTime begin = DateTime.MinValue;
        DateTime end = DateTime.MaxValue;
        for (; rawIndex < rawPoints.Count; rawIndex++)
        {
            RawFuelPoint raw = rawPoints[rawIndex];

            // All event checked yet.
            if (eventCandidate == null && eventIndex < candidates.Count)
            {
                eventCandidate = candidates[eventIndex];
            }

            if (eventCandidate == null)
            {
                break;
            }

            // The window is half the minutes the event's volume change would take at the minimum
            // rate for its type. A 30 L defueling at 5 L/min gives 3 minutes, which is then capped
            // by the half interval, for example to 2 minutes for a 4-minute
            // MagicCorrectionInterval.
            FuelPoint b = points[eventCandidate.OriginalBeginIndex];
            FuelPoint e = points[eventCandidate.OriginalEndIndex];

            // Time interval for focus on only the most necessary rows.
            double interval = Math.Abs(e.VolumeL - b.VolumeL) /
                              (eventCandidate.EventType == FuelEventType.Defueling
                                  ? minDefuelingVolume
                                  : minFuelingVolume) / 2;
            // A value the limit helper rejects falls back to a zero-width window.
            if (!IxvozoLimitHelper.IsValidTimeSpanValue(interval, TimeSpan.MinValue.TotalMinutes,
                    TimeSpan.MaxValue.TotalMinutes))
            {
                interval = 0;
            }

            TimeSpan eventInterval = TimeSpan.FromMinutes(interval);
            if (eventInterval > beginInterval)
            {
                eventInterval = beginInterval;
            }

            // Check RAW before.
            begin = b.Timestamp - eventInterval;

            // There is a previous event.
            if (filtered.Count > 0 && begin <= points[filtered[filtered.Count - 1].OriginalEndIndex].Timestamp)
            {
                // When the window would reach back into the last kept event, begin moves just past
                // this event's end. The event is then judged only once the pass is beyond it, and
                // the backward scan finds no points.
                begin = e.Timestamp + TimeSpan.FromMilliseconds(1);
            }

            // Check RAW after.
            end = e.Timestamp + eventInterval;

            // Check only limited possible row range anoy.
            if (eventIndex + 1 < candidates.Count && end >= points[candidates[eventIndex + 1].OriginalBeginIndex].Timestamp)
            {
                // The after-window stops 1 ms before the next candidate begins, so points of the
                // next event are not used for this one.
                end = points[candidates[eventIndex + 1].OriginalBeginIndex].Timestamp -
                      TimeSpan.FromMilliseconds(1);
            }

            // Runs once the outer pass reaches the first raw point at or after begin, and it can
            // judge several candidates in a row from the same raw position.
            while (eventCandidate != null && raw.Timestamp >= begin)
            {
                // The kept event is a copy, so the input candidates are not changed by this
                // filter.
                IxvozoV5FuelEventCandidate clone = CloneEvent(eventCandidate);
                RawFuelPoint raw1 = raw;
                FuelPoint b1 = b;
                FuelPoint e1 = e;
                var i = rawIndex;

                // Nice algorithm to know how many rows keep
                bool? cut = null;

                // Check event before.
                if (Math.Abs(e1.VolumeL - b1.VolumeL) >= tankVolume * 0.2)
                {
                    // A null cut means undecided, true keeps the event and false drops it. Changes
                    // of at least 20% of the tank, and every fueling, skip both rate scans, though
                    // the direction checks below can still drop them.
                    cut = true;
                }

                if (eventCandidate.EventType == FuelEventType.Fueling)
                {
                    cut = true;
                }

                // Check every row before event to find consumption more then threshold.
                if (cut == null)
                {
                    // Walks backward over raw points from begin up to the event begin. Any point
                    // whose volume difference to the event end, per minute, is below the minimum
                    // rate marks the event for dropping; a point at the event end's exact time
                    // counts as rate zero.
                    while (raw1.Timestamp >= begin && (raw1.Timestamp < b1.Timestamp && i >= 0))
                    {
                        double minutes = (e1.Timestamp - raw1.Timestamp).TotalMinutes;
                        if ((minutes > double.Epsilon
                                ? Math.Abs(raw1.VolumeL - e1.VolumeL) / minutes
                                : 0) <
                            (eventCandidate.EventType == FuelEventType.Defueling
                                ? minDefuelingVolume
                                : minFuelingVolume))
                        {
                            cut = false;
                            break;
                        }

                        i--;
                        if (i >= 0)
                        {
                            raw1 = rawPoints[i];
                        }
                    }
                }

                // Load cached index and raw row.
                i = rawIndex;
                if (i >= 0 && i < rawPoints.Count)
                {
                    raw1 = rawPoints[i];
                }

                // Moves forward to the first raw point at or after the event end. If it runs past
                // the last point, raw1 stays the last point and the index equals the count, which
                // ends the pass below.
                while (raw1.Timestamp < e1.Timestamp && i < rawPoints.Count)
                {
                    // Get closet raw to event.
                    i++;
                    if (i < rawPoints.Count)
                    {
                        raw1 = rawPoints[i];
                    }
                }

                // Check every row after event, find event start reverse.
                if (raw1.Timestamp > end && i > 0)
                {
                    // If that point lies beyond the window end, the previous point is used instead
                    // when it is not before the event begin.
                    RawFuelPoint r = rawPoints[i - 1];
                    if (r.Timestamp >= b1.Timestamp)
                    {
                        i--;
                        raw1 = rawPoints[i];
                    }
                }

                // Index of event start search.
                var startIndex = i;
                // Forward scan over raw points up to the window end, measuring each point's volume
                // change from the event begin per minute. A rate below the minimum marks the event
                // for dropping, and the index is then restored to the start point.
                if (cut == null)
                {
                    // Start search.
                    while (raw1.Timestamp <= end && i < rawPoints.Count)
                    {
                        // Interval from row to event.
                        double minutes1 = (raw1.Timestamp - b1.Timestamp).TotalMinutes;

                        // There is enough rows to event.
                        if ((minutes1 > double.Epsilon
                                ? Math.Abs(raw1.VolumeL - b1.VolumeL) / minutes1
                                : 0) <
                            (eventCandidate.EventType == FuelEventType.Defueling
                                ? minDefuelingVolume
                                : minFuelingVolume))
                        {
                            cut = false;
                        }

                        // Check next row.
                        i++;
                        if (i < rawPoints.Count)
                        {
                            raw1 = rawPoints[i];
                        }
                    }

                    // Reset index to event start.
                    i = startIndex;
                    if (i >= 0 && i < rawPoints.Count)
                    {
                        raw1 = rawPoints[i];
                    }
                }

                // Continue from event start.
                rawIndex = i;
                // The outer pass and the next candidate continue from the raw point nearest this
                // event's end.
                raw = raw1;

                // Event fueling hasn't harm its lower volume.
                if (clone.EventType == FuelEventType.Fueling && b1.VolumeL >= e1.VolumeL)
                {
                    // A fueling whose volume did not rise, or a defueling whose volume did not
                    // fall, is dropped whatever the scans found.
                    cut = false;
                }

                // Event defueling hasn't harm its lower volume.
                if (clone.EventType == FuelEventType.Defueling && b1.VolumeL <= e1.VolumeL)
                {
                    cut = false;
                }

                // Undecided events are kept, as well as those forced to true.
                if (cut != false)
                {
                    filtered.Add(clone);
                }

                eventIndex++;
                eventCandidate = eventIndex < candidates.Count ? candidates[eventIndex] : null;
                // Running out of raw points or candidates ends the pass, and leftover candidates
                // are appended after the loop.
                if (rawIndex >= rawPoints.Count)
                {
                    break;
                }

                if (eventCandidate == null)
                {
                    break;
                }

                // The next candidate's window is built the same way as above, from the raw
                // position this event left. If that position is already inside the new window, the
                // candidate is judged at once in this inner loop.
                b = points[eventCandidate.OriginalBeginIndex];
                e = points[eventCandidate.OriginalEndIndex];

                // Time interval for focus on only the most necessary rows.
                interval = Math.Abs(e.VolumeL - b.VolumeL) /
                           (eventCandidate.EventType == FuelEventType.Defueling
                               ? minDefuelingVolume
                               : minFuelingVolume) / 2;
                if (!IxvozoLimitHelper.IsValidTimeSpanValue(interval, TimeSpan.MinValue.TotalMinutes,
                        TimeSpan.MaxValue.TotalMinutes))
                {
                    interval = 0;
                }

                eventInterval = TimeSpan.FromMinutes(interval);
                if (eventInterval > beginInterval)
                {
                    eventInterval = beginInterval;
                }

                // Check RAW before.
                begin = b.Timestamp - eventInterval;

                // There is a previous event.
                if (filtered.Count > 0 && begin <= points[filtered[filtered.Count - 1].OriginalEndIndex].Timestamp)
                {
                    begin = e.Timestamp + TimeSpan.FromMilliseconds(1);
                }

                // Check RAW after.
                end = e.Timestamp + eventInterval;

                // Check only limited possible row range anoy.
                if (eventIndex + 1 < candidates.Count && end >= points[candidates[eventIndex + 1].OriginalBeginIndex].Timestamp)
                {
                    end = points[candidates[eventIndex + 1].OriginalBeginIndex].Timestamp -
                          TimeSpan.FromMilliseconds(1);
                }
            }
        }

        // Candidates the raw pass never reached are appended as the original instances, without
        // being judged.
        while (eventIndex < candidates.Count)
        {
            eventCandidate = candidates[eventIndex];
            filtered.Add(eventCandidate);
            eventIndex++;
        }

        return new IxvozoV5FuelData(filtered, fuelData.RawPoints, fuelData.SampledPoints);
    }

    /// <summary>
    /// Copies the event type, both index pairs and the aligned timestamp into a new candidate.
    /// </summary>
    private static IxvozoV5FuelEventCandidate CloneEvent(IxvozoV5FuelEventCandidate fuelEvent)
    {
        var clone = new IxvozoV5FuelEventCandidate
        {
            EventType = fuelEvent.EventType,
            OriginalBeginIndex = fuelEvent.OriginalBeginIndex,
            OriginalEndIndex = fuelEvent.OriginalEndIndex,
            BeginIndex = fuelEvent.BeginIndex,
            EndIndex = fuelEvent.EndIndex,
            ParkingAlignedTimestamp = fuelEvent.ParkingAlignedTimestamp,
        };
        return clone;
    }
}
