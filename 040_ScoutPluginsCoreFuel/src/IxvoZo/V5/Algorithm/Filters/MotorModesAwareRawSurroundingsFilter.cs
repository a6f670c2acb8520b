/*
 * Drops fuel event candidates whose raw tank readings around them change more slowly than the
 * minimum fueling or defueling flow, unless size, type or engine-off rules keep them. Filter walks
 * the raw points once in time order alongside the candidate list, and for each candidate builds a
 * time window around its begin and end sampled points. Raw points inside that window are checked
 * before the begin and after the end. Motor periods are read by a cursor that only moves forward,
 * so candidates, raw points and motor periods are expected in time order. Candidates that raw data
 * never reaches pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Scout.Infrastructure;

using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
    /// <summary>
    /// Fuel filter that keeps or drops each candidate by its size, its type, engine-off time and
    /// the flow seen in nearby raw points.
    /// </summary>
    internal sealed class MotorModesAwareRawSurroundingsFilter : IIxvozoFuelFilter
    {
        /// <summary>
        /// Returns new fuel data whose candidate list holds the kept events, as clones, in their
        /// original order, plus any candidates after the point where raw data ran out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
        {
            var events = fuelData.Candidates;
            var sampledData = fuelData.SampledPoints;
            var rawData = fuelData.RawPoints;
            var targetVolume = parameters.TankVolumeL;
            var motorPeriods = trackData.MotorPeriods;

            // Cursor into motorPeriods that is shared by all candidates and never reset, so each
            // engine-off scan resumes where the previous candidate's scan stopped.
            var motorPeriodsIdx = 0;

            var motorOffLegalRefuelThreshold = parameters.MaxMotorOffLegalVolumeDecayL;
            var minDefuelFlow = parameters.MinDefuelingVolumeLPerMinute;
            var minRefuelFlow = parameters.MinFuelingVolumeLPerMinute;
            var tankVolume = parameters.TankVolumeL;

            // Collects kept candidates; it is also read while building bounds, because the end of
            // the last kept event limits the next window.
            var res = new List<IxvozoV5FuelEventCandidate>(events.Count);
            int rawDataIndex = 0;
            int eventsIndex = 0;
            IxvozoV5FuelEventCandidate currentFuelEvent = null;
            // Half the correction interval is the widest margin any window may extend beyond its
            // event's begin or end.
            var magicThresholdCoeffSeconds = parameters.MagicCorrectionInterval.TotalSeconds / 2d;
            // When the helper rejects the value, the margin becomes zero and windows shrink to the
            // event itself.
            if (!IxvozoLimitHelper.IsValidTimeSpanValue(magicThresholdCoeffSeconds, 0d, TimeSpan.MaxValue.TotalSeconds))
            {
                magicThresholdCoeffSeconds = 0d;
            }
            var magicThresholdCoeffTimespan = TimeSpan.FromSeconds(magicThresholdCoeffSeconds);

            // перебираем сырые данные

            var leftBound = DateTime.MinValue;
            // Window around the current candidate; both bounds are recomputed whenever a new
            // candidate becomes current.
            var rightBound = DateTime.MaxValue;
            for (; rawDataIndex < rawData.Count; rawDataIndex++)
            {
                var currentRawPoint = rawData[rawDataIndex];

                // Takes the next candidate when none is current; once all are used, raw points are
                // still walked but no event is checked.
                if (currentFuelEvent == null)
                {
                    if (eventsIndex < events.Count)
                    {
                        currentFuelEvent = events[eventsIndex];
                    }
                }

                if (currentFuelEvent != null)
                {
                    var beginSampled = sampledData[currentFuelEvent.OriginalBeginIndex];
                    var endSampled = sampledData[currentFuelEvent.OriginalEndIndex];

                    var delta = Math.Abs(endSampled.VolumeL - beginSampled.VolumeL);
                    // Margin is half the time the volume change would take at the minimum flow,
                    // e.g. 30 L at 5 L/min gives 30 / 5 / 2 = 3 minutes.
                    var deltaMinute = delta / (currentFuelEvent.EventType == FuelEventType.Defueling ? minDefuelFlow : minRefuelFlow) / 2d;
                    if (!IxvozoLimitHelper.IsValidTimeSpanValue(deltaMinute, TimeSpan.MinValue.TotalMinutes, TimeSpan.MaxValue.TotalMinutes))
                    {
                        deltaMinute = 0d;
                    }

                    var deltaTimespan = TimeSpan.FromMinutes(deltaMinute);
                    // Caps the margin, e.g. a 4 minute correction interval caps the 3 minutes
                    // above to 2, so an event spanning minutes 10 to 16 gets a window from 8 to
                    // 18.
                    if (deltaTimespan > magicThresholdCoeffTimespan)
                    {
                        deltaTimespan = magicThresholdCoeffTimespan;
                    }

                    leftBound = beginSampled.Timestamp - deltaTimespan;
                    if (res.Count > 0)
                    {
                        var fuelEvent = res[res.Count - 1];
                        var lastAddedPoint = sampledData[fuelEvent.OriginalEndIndex];
                        // If the window would reach back to the last kept event's end, the left
                        // bound moves 1 ms past this event's end, which leaves no raw point for
                        // the backward check.
                        if (leftBound <= lastAddedPoint.Timestamp)
                        {
                            leftBound = endSampled.Timestamp.AddMilliseconds(1);
                        }
                    }

                    rightBound = endSampled.Timestamp + deltaTimespan;
                    // Clips the right bound to 1 ms before the next candidate's begin so the
                    // forward check never reads that candidate's points.
                    if (eventsIndex + 1 < events.Count)
                    {
                        if (rightBound >= sampledData[events[eventsIndex + 1].OriginalBeginIndex].Timestamp)
                        {
                            rightBound = sampledData[events[eventsIndex + 1].OriginalBeginIndex].Timestamp.AddMilliseconds(-1);
                        }
                    }
                }

                // Handles candidates while the current raw point has reached the left bound;
                // several candidates can be handled against the same raw point.
                while (currentFuelEvent != null && currentRawPoint.Timestamp >= leftBound)
                {
                    // The clone, not the input object, is what goes into the result.
                    var eventClone = CloneEvent(currentFuelEvent);
                    var beginSampled = sampledData[currentFuelEvent.OriginalBeginIndex];
                    var endSampled = sampledData[currentFuelEvent.OriginalEndIndex];
                    // Saved so the backward scan below can move the raw cursor freely and then
                    // return.
                    var rawDataIndexBkp = rawDataIndex;

                    // Tri-state decision: null means undecided, true keeps, false drops; later
                    // checks run only while it is still null.
                    var keepEvent = null as bool?;

                    // A change of at least a fifth of the tank is kept outright, e.g. 80 L or more
                    // in a 400 L tank.
                    if (Math.Abs(endSampled.VolumeL - beginSampled.VolumeL) >= tankVolume * 0.2)
                    {
                        keepEvent = true;
                    }

                    // Fueling is marked kept here; only the direction check further down can still
                    // drop it.
                    if (currentFuelEvent.EventType == FuelEventType.Fueling)
                    {
                        keepEvent = true;
                    }

                    // Defueling with motor-off rules enabled is kept if flagged as motor-off
                    // defueling or if the engine was mostly off during it.
                    if (!keepEvent.HasValue && currentFuelEvent.EventType == FuelEventType.Defueling && parameters.UseSpecialRulesWhenMotorOff)
                    {
                        if (!currentFuelEvent.MotorOffDefueling)
                        {
                            var currentEventBeginSample = sampledData[currentFuelEvent.OriginalBeginIndex];
                            var currentEventEndSample = sampledData[currentFuelEvent.OriginalEndIndex];
                            var volumeDiff = currentEventBeginSample.VolumeL - currentEventEndSample.VolumeL;
                            var deltaRangeForRefueling = new DateTimeRange(currentEventBeginSample.Timestamp, currentEventEndSample.Timestamp);

                            var totalTimeEngineOff = TimeSpan.Zero;

                            // Sums the time engine-off periods overlap the event's begin-to-end
                            // range.
                            for (; motorPeriodsIdx < motorPeriods.Count; motorPeriodsIdx++)
                            {
                                var motorPeriod = motorPeriods[motorPeriodsIdx];
                                // Periods ending before the event are skipped and stay consumed
                                // for later candidates.
                                if (motorPeriod.Period.End <= currentEventBeginSample.Timestamp) continue;
                                // A period starting after the event ends is left unconsumed for
                                // the next candidate.
                                if (motorPeriod.Period.Begin >= currentEventEndSample.Timestamp) break;

                                // An unknown engine state counts as off.
                                if ((motorPeriod.IsEngineOn == null || motorPeriod.IsEngineOn == false) && deltaRangeForRefueling.TryGetCrossRange(motorPeriod.Period, out var crossRange) && crossRange != null)
                                {
                                    totalTimeEngineOff = totalTimeEngineOff + crossRange.Value.Duration;
                                }

                                // A period reaching past the event end is not consumed, so the
                                // next candidate can count it again.
                                if (motorPeriod.Period.End >= currentEventEndSample.Timestamp)
                                {
                                    break;
                                }
                            }

                            // A zero-length event skips the ratio, which would divide by zero, and
                            // stays undecided.
                            if (deltaRangeForRefueling.Duration > TimeSpan.Zero)
                            {
                                var percentTimeWhenEngineOff = totalTimeEngineOff.TotalSeconds / deltaRangeForRefueling.Duration.TotalSeconds;
                                // E.g. 7 engine-off minutes in a 9 minute event gives 0.78, above
                                // two thirds, so a drop larger than the legal motor-off decay is
                                // kept.
                                if (percentTimeWhenEngineOff > 0.6666666666666666 && currentEventBeginSample.VolumeL - currentEventEndSample.VolumeL > motorOffLegalRefuelThreshold)
                                {
                                    keepEvent = true;
                                }
                            }
                        }
                        else
                        {
                            keepEvent = true;
                        }
                    }

                    if (!keepEvent.HasValue)
                    {
                        // Walks backward over raw points between the left bound and the event
                        // begin; a stop at index -1 leaves currentRawPoint on the first point.
                        while (currentRawPoint.Timestamp >= leftBound && currentRawPoint.Timestamp < beginSampled.Timestamp && rawDataIndex >= 0)
                        {
                            var diffMinutes = (endSampled.Timestamp - currentRawPoint.Timestamp).TotalMinutes;
                            // Rate from this raw point to the end sample, e.g. 50 L two minutes
                            // before a begin whose end is 6 minutes later at 40 L gives 10 / 8 =
                            // 1.25 L/min.
                            var consumption = diffMinutes > double.Epsilon ? Math.Abs(currentRawPoint.VolumeL - endSampled.VolumeL) / diffMinutes : 0;

                            // One raw point slower than the minimum flow drops the event and ends
                            // the scan.
                            if (consumption < (currentFuelEvent.EventType == FuelEventType.Defueling ? minDefuelFlow : minRefuelFlow))
                            {
                                keepEvent = false;
                                break;
                            }

                            rawDataIndex--;
                            if (rawDataIndex >= 0)
                            {
                                currentRawPoint = rawData[rawDataIndex];
                            }
                        }
                    }

                    // Returns to the raw point that first reached the window, undoing the backward
                    // walk.
                    rawDataIndex = rawDataIndexBkp;
                    if (rawDataIndex >= 0 && rawDataIndex < rawData.Count)
                    {
                        currentRawPoint = rawData[rawDataIndex];
                    }

                    // If no point is at or after the end, the index stops at Count and
                    // currentRawPoint stays on the last point.
                    while (currentRawPoint.Timestamp < endSampled.Timestamp && rawDataIndex < rawData.Count)
                    {
                        // Move forward to the first suitable element.
                        rawDataIndex++;
                        if (rawDataIndex < rawData.Count)
                        {
                            currentRawPoint = rawData[rawDataIndex];
                        }
                    }

                    // When the point reached lies beyond the right bound, step back to the
                    // previous point if it lies within the event, so the forward check starts
                    // inside the window.
                    if (currentRawPoint.Timestamp > rightBound && rawDataIndex > 0)
                    {
                        if (rawData[rawDataIndex - 1].Timestamp >= beginSampled.Timestamp)
                        {
                            rawDataIndex--;
                            currentRawPoint = rawData[rawDataIndex];
                        }
                    }

                    // Position at or near the event end; the cursor comes back here after the
                    // forward scan so the next candidate continues from it.
                    var idxRawDataBkp = rawDataIndex;

                    // Same engine-off test as above, run only if the event is still undecided,
                    // starting from wherever the motor cursor stopped.
                    if (!keepEvent.HasValue && currentFuelEvent.EventType == FuelEventType.Defueling && parameters.UseSpecialRulesWhenMotorOff)
                    {
                        if (!currentFuelEvent.MotorOffDefueling)
                        {
                            var currentEventBeginSample = sampledData[currentFuelEvent.OriginalBeginIndex];
                            var currentEventEndSample = sampledData[currentFuelEvent.OriginalEndIndex];
                            var volumeDiff = currentEventBeginSample.VolumeL - currentEventEndSample.VolumeL;
                            var deltaRangeForRefueling = new DateTimeRange(currentEventBeginSample.Timestamp, currentEventEndSample.Timestamp);

                            var totalTimeEngineOff = TimeSpan.Zero;

                            for (; motorPeriodsIdx < motorPeriods.Count; motorPeriodsIdx++)
                            {
                                var motorPeriod = motorPeriods[motorPeriodsIdx];
                                if (motorPeriod.Period.End <= currentEventBeginSample.Timestamp) continue;
                                if (motorPeriod.Period.Begin >= currentEventEndSample.Timestamp) break;

                                if ((motorPeriod.IsEngineOn == null || motorPeriod.IsEngineOn == false) && deltaRangeForRefueling.TryGetCrossRange(motorPeriod.Period, out var crossRange) && crossRange != null)
                                {
                                    totalTimeEngineOff = totalTimeEngineOff + crossRange.Value.Duration;
                                }

                                if (motorPeriod.Period.End >= currentEventEndSample.Timestamp)
                                {
                                    break;
                                }
                            }

                            if (deltaRangeForRefueling.Duration > TimeSpan.Zero)
                            {
                                var percentTimeWhenEngineOff = totalTimeEngineOff.TotalSeconds / deltaRangeForRefueling.Duration.TotalSeconds;
                                if (percentTimeWhenEngineOff > 0.6666666666666666 && currentEventBeginSample.VolumeL - currentEventEndSample.VolumeL > motorOffLegalRefuelThreshold)
                                {
                                    keepEvent = true;
                                }
                            }
                        }
                        else
                        {
                            keepEvent = true;
                        }
                    }

                    if (!keepEvent.HasValue)
                    {
                        // Unlike the backward scan, this one does not stop at the first slow
                        // point; it reads every point up to the right bound.
                        while (currentRawPoint.Timestamp <= rightBound && rawDataIndex < rawData.Count)
                        {
                            // Rate from the begin sample to this raw point.
                            var diffMinutes = (currentRawPoint.Timestamp - beginSampled.Timestamp).TotalMinutes;
                            var consumption = diffMinutes > double.Epsilon ? Math.Abs(currentRawPoint.VolumeL - beginSampled.VolumeL) / diffMinutes : 0;

                            if (consumption < (currentFuelEvent.EventType == FuelEventType.Defueling ? minDefuelFlow : minRefuelFlow))
                            {
                                keepEvent = false;
                            }

                            rawDataIndex++;
                            if (rawDataIndex < rawData.Count)
                            {
                                currentRawPoint = rawData[rawDataIndex];
                            }
                        }
                    }

                    // Returns to the saved position so points after the end stay available to the
                    // next candidate.
                    rawDataIndex = idxRawDataBkp;
                    if (rawDataIndex >= 0 && rawDataIndex < rawData.Count)
                    {
                        currentRawPoint = rawData[rawDataIndex];
                    }

                    // Direction checks override every earlier decision, including the keeps for
                    // large changes and fueling.
                    if (eventClone.EventType == FuelEventType.Fueling && beginSampled.VolumeL >= endSampled.VolumeL)
                    {
                        keepEvent = false;
                    }

                    if (eventClone.EventType == FuelEventType.Defueling && beginSampled.VolumeL <= endSampled.VolumeL)
                    {
                        keepEvent = false;
                    }

                    // An event that no check rejected is kept.
                    if (keepEvent == null || keepEvent == true)
                    {
                        res.Add(eventClone);
                    }

                    // Moves on to the next candidate whether or not this one was kept.
                    eventsIndex++;
                    currentFuelEvent = eventsIndex < events.Count ? events[eventsIndex] : null;
                    // When raw data is used up, the remaining candidates are appended below
                    // without checks.
                    if (rawDataIndex >= rawData.Count) break;

                    // Rebuilds both bounds for the new candidate in the same way as above, so the
                    // loop condition can test it against the same raw point.
                    if (currentFuelEvent != null)
                    {
                        beginSampled = sampledData[currentFuelEvent.OriginalBeginIndex];
                        endSampled = sampledData[currentFuelEvent.OriginalEndIndex];

                        var delta = Math.Abs(endSampled.VolumeL - beginSampled.VolumeL);
                        var deltaMinute = delta / (currentFuelEvent.EventType == FuelEventType.Defueling ? minDefuelFlow : minRefuelFlow) / 2d;
                        if (!IxvozoLimitHelper.IsValidTimeSpanValue(deltaMinute, TimeSpan.MinValue.TotalMinutes, TimeSpan.MaxValue.TotalMinutes))
                        {
                            deltaMinute = 0d;
                        }

                        var deltaTimespan = TimeSpan.FromMinutes(deltaMinute);
                        if (deltaTimespan > magicThresholdCoeffTimespan)
                        {
                            deltaTimespan = magicThresholdCoeffTimespan;
                        }

                        leftBound = beginSampled.Timestamp - deltaTimespan;
                        if (res.Count > 0)
                        {
                            var fuelEvent = res[res.Count - 1];
                            var lastAddedPoint = sampledData[fuelEvent.OriginalEndIndex];
                            if (leftBound <= lastAddedPoint.Timestamp)
                            {
                                leftBound = endSampled.Timestamp.AddMilliseconds(1);
                            }
                        }

                        rightBound = endSampled.Timestamp + deltaTimespan;
                        if (eventsIndex + 1 < events.Count)
                        {
                            if (rightBound >= sampledData[events[eventsIndex + 1].OriginalBeginIndex].Timestamp)
                            {
                                rightBound = sampledData[events[eventsIndex + 1].OriginalBeginIndex].Timestamp.AddMilliseconds(-1);
                            }
                        }
                    }
                }

                // Ends the walk as soon as a scan has moved the cursor past the last raw point.
                if (rawDataIndex >= rawData.Count) break;
            }

            // Candidates not reached by the raw walk are appended as the original objects, not
            // clones.
            while (eventsIndex < events.Count)
            {
                currentFuelEvent = events[eventsIndex];
                res.Add(currentFuelEvent);
                eventsIndex++;
            }

            // Only the candidate list changes; raw and sampled points are passed on as received.
            return new IxvozoV5FuelData(res, fuelData.RawPoints, fuelData.SampledPoints);
        }

        /// <summary>
        /// Builds a new candidate carrying the listed properties of the given one, so kept results
        /// are separate objects from the input list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IxvozoV5FuelEventCandidate CloneEvent(IxvozoV5FuelEventCandidate fuelEvent)
        {
            return new IxvozoV5FuelEventCandidate
            {
                EventType = fuelEvent.EventType,
                OriginalBeginIndex = fuelEvent.OriginalBeginIndex,
                OriginalEndIndex = fuelEvent.OriginalEndIndex,
                BeginIndex = fuelEvent.BeginIndex,
                EndIndex = fuelEvent.EndIndex,
                ParkingAlignedTimestamp = fuelEvent.ParkingAlignedTimestamp,
                MotorOffDefueling = fuelEvent.MotorOffDefueling
            };
        }
    }
}
