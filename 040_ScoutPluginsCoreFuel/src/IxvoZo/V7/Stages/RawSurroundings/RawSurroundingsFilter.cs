/*
 * Filters fuel event candidates (fuelings and defuelings located on sampled points) by looking at
 * raw points around each one, and returns a new candidate list with the raw and sampled point
 * lists passed through unchanged. The public Process picks one of two walks by a settings flag.
 * Both walks move through raw points and candidates together and rely on both being ordered by
 * time. For each candidate they build a time window, check volume-change rates against configured
 * minimums on both sides, and keep, drop or leave the candidate undecided. The motor-period walk
 * also drops candidates faster than configured maximum rates before the walk, and can keep
 * defuelings that mostly happen with the engine off.
 */
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.RawSurroundings
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Scout.Infrastructure;
    using Contracts.Data;
    using Common;

    /// <summary>
    /// Has no fields: all state lives in locals of each call, so one instance can serve repeated or
    /// concurrent Process calls.
    /// </summary>
    internal sealed class RawSurroundingsFilter : IStage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StageProcessResult Process(AlgorithmData data, ICustomSettings customSettings)
        {
            // Any settings object of another type, or null, ends the stage at once with an error
            // result and no candidate list.
            var settings = customSettings as RawSurroundingsFilterSettings;
            if (settings == null)
            {
                return new StageProcessResult(StageProcessErrorCode.SettingsShouldBeProvided);
            }

            // The flag only selects the walk; the static overload ignores motor periods and the
            // maximum-rate settings.
            if (!settings.UseMotorPeriods)
            {
                return Process(data, settings);
            }

            return ProcessUsingMotorPeriods(data, settings);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private StageProcessResult ProcessUsingMotorPeriods(AlgorithmData data, RawSurroundingsFilterSettings settings)
        {
            var fuelData = data.FuelData;
            var rawPoints = fuelData.RawPoints;
            var sampledPoints = fuelData.SampledPoints;
            var motorPeriods = data.TrackData.MotorPeriods;
            // Cursor into motorPeriods that only moves forward and is never reset between
            // candidates, so each candidate's motor-off check starts where the previous one
            // stopped; this relies on candidates and motor periods both being in time order.
            var motorPeriodId = 0;

            var maxMotorOffLegalVolumeDecayL = settings.MaxMotorOffLegalVolumeDecayL;
            var useSpecialRulesWhenMotorOff = settings.UseSpecialRulesWhenMotorOff;
            var motorOffDurationToEventDurationRatio = settings.MotorOffDurationToEventDurationRatio;
            var minDefuelingVolumesLPerMinute = settings.MinDefuelingVolumeLPerMinute;
            var useMaxDefuelingVolumeLPerMinute = settings.UseMaxDefuelingVolumeLPerMinute;
            var maxDefuelingVolumeLPerMinute = settings.MaxDefuelingVolumeLPerMinute;
            var minFuelingVolumesLPerMinute = settings.MinFuelingVolumeLPerMinute;
            var useMaxFuelingVolumeLPerMinute = settings.UseMaxFuelingVolumeLPerMinute;
            var maxFuelingVolumeLPerMinute = settings.MaxFuelingVolumeLPerMinute;
            var magicCorrectionInterval = settings.MagicCorrectionInterval;
            // Candidates whose sampled volume change reaches this many litres are marked to keep
            // without the rate scans; for example, a 400 L tank with a fraction of 0.25 gives 100
            // L.
            var largeTankFuelingSkipLimit = data.SensorData.TankVolumeL * settings.LargeFuelingTankFraction;
            var rawPointId = 0;
            var candidateId = 0;
            EventCandidate rangeCandidate = null;

            // Half of MagicCorrectionInterval caps the window margin on each side of an event; a
            // 10-minute interval gives a 5-minute cap. If the helper rejects the value, the cap
            // becomes zero and every window shrinks to the event itself.
            var magicCorrectionIntervalSeconds = magicCorrectionInterval.TotalSeconds / 2;
            if (!IxvozoLimitHelper.IsValidTimeSpanValue(magicCorrectionIntervalSeconds, 0.0, TimeSpan.MaxValue.TotalSeconds))
            {
                magicCorrectionIntervalSeconds = 0;
            }
            var magicCorrection = TimeSpan.FromSeconds(magicCorrectionIntervalSeconds);

            var globalBeginLimit = DateTime.MinValue;
            var globalEndLimit = DateTime.MaxValue;
            IReadOnlyList<EventCandidate> eventCandidates;
            // With both maximum-rate flags off, the original candidate list is used as it is;
            // otherwise a filtered copy drops candidates whose average rate over their sampled
            // span exceeds the maximum for their type.
            if (!useMaxDefuelingVolumeLPerMinute && !useMaxFuelingVolumeLPerMinute)
            {
                eventCandidates = fuelData.Candidates;
            }
            else
            {
                var filteredCandidates = new List<EventCandidate>(fuelData.Candidates.Count);
                foreach (var fuelEvent in fuelData.Candidates)
                {
                    var beginPoint = sampledPoints[fuelEvent.OriginalBeginIndex];
                    var endPoint = sampledPoints[fuelEvent.OriginalEndIndex];
                    if (fuelEvent.EventType == FuelEventType.Fueling && useMaxFuelingVolumeLPerMinute)
                    {
                        // Rate is the rise in litres divided by elapsed minutes; 60 L over 2
                        // minutes is 30 L/min, which is dropped against a maximum of 20. With zero
                        // elapsed minutes, a nonzero change gives infinity and is dropped, while
                        // no change gives NaN, which fails the comparison and is kept.
                        if (((endPoint.VolumeL - beginPoint.VolumeL) / (endPoint.Timestamp - beginPoint.Timestamp).TotalMinutes) > maxFuelingVolumeLPerMinute)
                            continue;
                    }
                    if (fuelEvent.EventType == FuelEventType.Defueling && useMaxDefuelingVolumeLPerMinute)
                    {
                        // Defueling rate uses begin minus end so that a falling level gives a
                        // positive rate.
                        if (((beginPoint.VolumeL - endPoint.VolumeL) / (endPoint.Timestamp - beginPoint.Timestamp).TotalMinutes) > maxDefuelingVolumeLPerMinute)
                            continue;
                    }
                    filteredCandidates.Add(fuelEvent);
                        
                }
                eventCandidates = filteredCandidates;
            }
            
            var newCandidates = new List<EventCandidate>(eventCandidates.Count);
            // Outer walk over raw points; the inner loop below may move rawPointId back and forth,
            // but always leaves it at a resume position before the for-increment.
            for (; rawPointId < rawPoints.Count; rawPointId++)
            {
                var rawPoint = rawPoints[rawPointId];

                // A candidate is taken only when none is pending, so after the last candidate has
                // been handled the remaining raw points are skipped.
                if (rangeCandidate == null && candidateId < eventCandidates.Count)
                {
                    rangeCandidate = eventCandidates[candidateId];
                }

                if (rangeCandidate == null)
                    continue; // событий и их диапазонов чувствительности больше нет

                var eventBegin = sampledPoints[rangeCandidate.OriginalBeginIndex];
                var eventEnd = sampledPoints[rangeCandidate.OriginalEndIndex];

                // Half-width of the window, in minutes: the time the event's volume change would
                // take at the minimum rate, halved. A 30 L defueling with a 5 L/min minimum gives
                // 3 minutes, which is then cut to the magicCorrection cap if larger.
                var localBeginLimitMinutes = Math.Abs(eventEnd.VolumeL - eventBegin.VolumeL)
                    / (rangeCandidate.EventType == FuelEventType.Defueling ? minDefuelingVolumesLPerMinute : minFuelingVolumesLPerMinute) / 2;
                // When the helper rejects the value (for example an infinity from a zero minimum
                // rate), the margin falls back to zero.
                if (!IxvozoLimitHelper.IsValidTimeSpanValue(localBeginLimitMinutes, TimeSpan.MinValue.TotalMinutes, TimeSpan.MaxValue.TotalMinutes))
                {
                    localBeginLimitMinutes = 0;
                }
                var localBeginLimit = TimeSpan.FromMinutes(localBeginLimitMinutes);

                if (localBeginLimit > magicCorrection)
                {
                    localBeginLimit = magicCorrection;
                }

                // If the window would reach back to or before the end of the last kept candidate,
                // its start moves to 1 ms after this event's end; the backward scan then finds no
                // raw points before eventBegin and does not run.
                globalBeginLimit = eventBegin.Timestamp - localBeginLimit;
                if (newCandidates.Count > 0)
                {
                    if (globalBeginLimit <= sampledPoints[newCandidates[newCandidates.Count - 1].OriginalEndIndex].Timestamp)
                    {
                        globalBeginLimit = eventEnd.Timestamp.AddMilliseconds(1);
                    }
                }
                // The end of the window is cut to 1 ms before the next candidate begins, so the
                // forward scan never reads raw points belonging to that candidate.
                globalEndLimit = eventEnd.Timestamp + localBeginLimit;
                if (candidateId + 1 < eventCandidates.Count
                    && globalEndLimit >= sampledPoints[eventCandidates[candidateId + 1].OriginalBeginIndex].Timestamp)
                {
                    globalEndLimit = sampledPoints[eventCandidates[candidateId + 1].OriginalBeginIndex].Timestamp.AddMilliseconds(-1);
                }

                // Handles every candidate whose window has started by the current raw point, so
                // one raw point can settle several consecutive candidates before the outer loop
                // moves on.
                while (rangeCandidate != null && rawPoint.Timestamp >= globalBeginLimit)
                {
                    // The clone, not the input candidate, is what gets added to the result.
                    var clone = CloneEvent(rangeCandidate);

                    #region Расчёт пропущенных интервалов во время off двигателя если это дефюэлинг

                    var sampledBegin = sampledPoints[rangeCandidate.OriginalBeginIndex];
                    var sampledEnd = sampledPoints[rangeCandidate.OriginalEndIndex];
                    // Saved because the backward scan moves rawPointId; the forward search
                    // restarts from here.
                    var stableRawPoint = rawPointId;
                    var volumeChangedFarEnough = Math.Abs(sampledEnd.VolumeL - sampledBegin.VolumeL) >= largeTankFuelingSkipLimit;
                    var isFueling = rangeCandidate.EventType == FuelEventType.Fueling;

                    // Tri-state decision: null is undecided, true keeps, false drops. Only false
                    // removes the candidate, so one still undecided at the end is kept.
                    bool? needsToBeKept = null;

                    // Fuelings and large volume changes skip both rate scans, but the direction
                    // check further down can still drop them.
                    if (volumeChangedFarEnough || isFueling)
                    {
                        needsToBeKept = true;
                    }

                    // The motor-off rule applies only to defuelings and only when
                    // UseSpecialRulesWhenMotorOff is set; a candidate already flagged
                    // MotorOffDefueling is kept outright.
                    if (needsToBeKept == null && rangeCandidate.EventType == FuelEventType.Defueling)
                    {
                        if (useSpecialRulesWhenMotorOff)
                        {
                            if (!rangeCandidate.MotorOffDefueling)
                            {
                                var startPoint = sampledPoints[rangeCandidate.OriginalBeginIndex];
                                var endPoint = sampledPoints[rangeCandidate.OriginalEndIndex];
                                var defuelingRange = new DateTimeRange(startPoint.Timestamp, endPoint.Timestamp);
                                var motorOffDuration = TimeSpan.Zero;
                                // Sums how long the engine is off inside the defueling span by
                                // walking motor periods from the shared cursor.
                                for (; motorPeriodId < motorPeriods.Count; motorPeriodId++)
                                {
                                    var motorPeriod = motorPeriods[motorPeriodId];

                                    // Periods that end at or before the defueling starts are
                                    // passed over for good, since the cursor moves past them.
                                    if (motorPeriod.Period.End <= startPoint.Timestamp)
                                        continue;
                                    if (motorPeriod.Period.Begin >= endPoint.Timestamp)
                                        break;

                                    // A period with unknown engine state counts as engine off;
                                    // only its overlap with the defueling span, as returned by
                                    // TryGetCrossRange, is added.
                                    if ((motorPeriod.IsEngineOn == null || motorPeriod.IsEngineOn == false)
                                        && defuelingRange.TryGetCrossRange(motorPeriod.Period, out var crossRange)
                                        && crossRange != null)
                                    {
                                        motorOffDuration += crossRange.Value.Duration;
                                    }

                                    // Stops without moving the cursor, so a period that also
                                    // reaches into the next candidate is looked at again for that
                                    // candidate.
                                    if (motorPeriod.Period.End >= endPoint.Timestamp)
                                        break;
                                    
                                }
                                // A zero-length defueling span is skipped here to avoid dividing
                                // by zero and stays undecided.
                                if (defuelingRange.Duration > TimeSpan.Zero)
                                {
                                    // Example: a 10-minute defueling with 8 minutes of engine off
                                    // gives 0.8; against a ratio of 0.5 and a 12 L drop over a 5 L
                                    // legal decay, it is kept.
                                    if (motorOffDuration.TotalSeconds / defuelingRange.Duration.TotalSeconds > motorOffDurationToEventDurationRatio
                                        && startPoint.VolumeL - endPoint.VolumeL > maxMotorOffLegalVolumeDecayL)
                                    {
                                        needsToBeKept = true;
                                    }
                                }
                            }
                            else
                            {
                                needsToBeKept = true;
                            }
                        }
                    }

                    // Backward scan over raw points inside the window but before the event begins;
                    // each point's rate towards the event end must reach the minimum, and the
                    // first slower point drops the candidate.
                    if (needsToBeKept == null)
                    {
                        // , но только в том случае если событие не оказалось нужно сохранить в принципе из-за дистанции полного объёма
                        // в данном случае будем просто защищаться от вылетов за границы массива в случае вырожденных входных данных
                        while (rawPoint.Timestamp >= globalBeginLimit
                            && rawPoint.Timestamp < eventBegin.Timestamp
                            && rawPointId >= 0)
                        {
                            // Example: a raw point 2 minutes before a 4-minute event is 6 minutes
                            // from its end; a 30 L difference gives 5 L/min, which drops the
                            // candidate against a 6 L/min minimum.
                            var rawTimeDelta = (eventEnd.Timestamp - rawPoint.Timestamp).TotalMinutes;
                            // A zero or negative time difference yields speed 0, which is below
                            // any positive minimum and so drops the candidate.
                            var rawSpeed = rawTimeDelta > double.Epsilon
                                ? Math.Abs(rawPoint.VolumeL - eventEnd.VolumeL) / rawTimeDelta
                                : 0;

                            if (rawSpeed < (rangeCandidate.EventType == FuelEventType.Defueling ? minDefuelingVolumesLPerMinute : minFuelingVolumesLPerMinute))
                            {
                                needsToBeKept = false;
                                break;
                            }

                            // At index -1 the loop ends by its own index test, and rawPoint keeps
                            // the last value it read.
                            rawPointId--;
                            if (rawPointId >= 0)
                            {
                                rawPoint = rawPoints[rawPointId];
                            }
                        }
                    }

                    // Restores the saved position so the forward search does not depend on how far
                    // the backward scan went.
                    rawPointId = stableRawPoint;
                    if (rawPointId >= 0 && rawPointId < rawPoints.Count)
                    {
                        rawPoint = rawPoints[rawPointId];
                    }
                    // Moves to the first raw point at or after the event end; if none exists,
                    // rawPointId ends equal to rawPoints.Count and rawPoint keeps the last
                    // element.
                    while (rawPoint.Timestamp < eventEnd.Timestamp && rawPointId < rawPoints.Count)
                    {
                        rawPointId++;
                        if (rawPointId < rawPoints.Count)
                        {
                            rawPoint = rawPoints[rawPointId];
                        }
                    }

                    // левая граница определена, в случае двойного дефюэлинга
                    // граница левее, и сдвиг на индекс обратно привел бы к 
                    // дублированию измерений по времени
                    if (rawPoint.Timestamp > globalEndLimit && rawPointId > 0)
                    {
                        // Steps back one point only when that point still lies within the event,
                        // so the forward scan checks at least one point inside the window, without
                        // going back before eventBegin.
                        if (rawPoints[rawPointId - 1].Timestamp >= eventBegin.Timestamp)
                        {
                            rawPointId--;
                            rawPoint = rawPoints[rawPointId];
                        }
                    }
                    
                    // Resume position for the next candidate; the forward scan advances
                    // rawPointId, and the index is put back to this value afterwards.
                    var beforeSkip = rawPointId;

                    // Reached only when the first motor-off check left the decision open and the
                    // backward scan did not drop the candidate; the same test runs again, with
                    // motorPeriodId continuing from where the first pass stopped.
                    if (needsToBeKept == null && rangeCandidate.EventType == FuelEventType.Defueling)
                    {
                        if (useSpecialRulesWhenMotorOff)
                        {
                            if (!rangeCandidate.MotorOffDefueling)
                            {
                                var startPoint = sampledPoints[rangeCandidate.OriginalBeginIndex];
                                var endPoint = sampledPoints[rangeCandidate.OriginalEndIndex];
                                var defuelingRange = new DateTimeRange(startPoint.Timestamp, endPoint.Timestamp);
                                var motorOffDuration = TimeSpan.Zero;
                                for (; motorPeriodId < motorPeriods.Count; motorPeriodId++)
                                {
                                    var motorPeriod = motorPeriods[motorPeriodId];

                                    if (motorPeriod.Period.End <= startPoint.Timestamp)
                                        continue;
                                    if (motorPeriod.Period.Begin >= endPoint.Timestamp)
                                        break;

                                    if ((motorPeriod.IsEngineOn == null || motorPeriod.IsEngineOn == false)
                                        && defuelingRange.TryGetCrossRange(motorPeriod.Period, out var crossRange)
                                        && crossRange != null)
                                    {
                                        motorOffDuration += crossRange.Value.Duration;
                                    }

                                    if (motorPeriod.Period.End >= endPoint.Timestamp)
                                        break;
                                }
                                if (defuelingRange.Duration > TimeSpan.Zero)
                                {
                                    // Same rule as above: engine-off share of the span above the
                                    // ratio and a level drop above the legal decay keeps the
                                    // candidate.
                                    if (motorOffDuration.TotalSeconds / defuelingRange.Duration.TotalSeconds > motorOffDurationToEventDurationRatio
                                        && startPoint.VolumeL - endPoint.VolumeL > maxMotorOffLegalVolumeDecayL)
                                    {
                                        needsToBeKept = true;
                                    }
                                }
                            }
                            else
                            {
                                needsToBeKept = true;
                            }
                        }
                    }

                    // Forward scan over raw points from the resume position up to the window end,
                    // measuring each point's rate from the event begin. Unlike the backward scan
                    // it does not stop at the first slow point, so any slow point drops the
                    // candidate.
                    if (needsToBeKept == null)
                    {
                        // , но только в том случае если событие не оказалось нужно сохранить в принципе из-за дистанции полного объёма
                        while (rawPoint.Timestamp <= globalEndLimit && rawPointId < rawPoints.Count)
                        {
                            // Example: a raw point 5 minutes after eventBegin with a 20 L
                            // difference gives 4 L/min, which drops the candidate against a 5
                            // L/min minimum; a point exactly at eventBegin gives speed 0.
                            var rawTimeDelta = (rawPoint.Timestamp - eventBegin.Timestamp).TotalMinutes;
                            var rawSpeed = rawTimeDelta > double.Epsilon
                                ? Math.Abs(rawPoint.VolumeL - eventBegin.VolumeL) / rawTimeDelta
                                : 0;

                            if (rawSpeed < (rangeCandidate.EventType == FuelEventType.Defueling ? minDefuelingVolumesLPerMinute : minFuelingVolumesLPerMinute))
                            {
                                needsToBeKept = false;
                            }

                            rawPointId++;
                            if (rawPointId < rawPoints.Count)
                            {
                                rawPoint = rawPoints[rawPointId];
                            }
                        }
                    }

                    // Puts the index back at the event-end position so that the next candidate's
                    // window is tested from there, not from past this window.
                    rawPointId = beforeSkip;
                    // возвращаемся в допустимые пределы
                    if (rawPointId >= 0 && rawPointId < rawPoints.Count)
                    {
                        rawPoint = rawPoints[rawPointId];
                    }

                    // Direction check: a fueling whose level does not rise, or a defueling whose
                    // level does not fall, between its sampled points is dropped even if it was
                    // marked to keep.
                    if (clone.EventType == FuelEventType.Fueling && eventBegin.VolumeL >= eventEnd.VolumeL)
                    {
                        needsToBeKept = false;
                    }
                    if (clone.EventType == FuelEventType.Defueling && eventBegin.VolumeL <= eventEnd.VolumeL)
                    {
                        needsToBeKept = false;
                    }

                    // Both kept and undecided candidates are added.
                    if (needsToBeKept != false)
                    {
                        newCandidates.Add(clone);
                    }

                    #endregion

                    // следующее событие
                    candidateId++;
                    // Moves to the next candidate; the enclosing while then tests whether the
                    // current raw point already lies inside its window.
                    rangeCandidate = candidateId < eventCandidates.Count ? eventCandidates[candidateId] : null;
                    // Raw points are used up; the remaining candidates are appended unchanged
                    // after the outer loop.
                    if (rawPointId == rawPoints.Count)
                    {
                        break;
                    }
                    // Rebuilds the window for the new candidate with the same formulas used before
                    // the inner loop; the two computations must stay identical.
                    if (rangeCandidate != null)
                    {
                        eventBegin = sampledPoints[rangeCandidate.OriginalBeginIndex];
                        eventEnd = sampledPoints[rangeCandidate.OriginalEndIndex];

                        localBeginLimitMinutes = Math.Abs(eventEnd.VolumeL - eventBegin.VolumeL)
                            / (rangeCandidate.EventType == FuelEventType.Defueling ? minDefuelingVolumesLPerMinute : minFuelingVolumesLPerMinute) / 2;
                        if (!IxvozoLimitHelper.IsValidTimeSpanValue(localBeginLimitMinutes, TimeSpan.MinValue.TotalMinutes, TimeSpan.MaxValue.TotalMinutes))
                        {
                            localBeginLimitMinutes = 0;
                        }
                        localBeginLimit = TimeSpan.FromMinutes(localBeginLimitMinutes);

                        if (localBeginLimit > magicCorrection)
                        {
                            localBeginLimit = magicCorrection;
                        }

                        // Same overlap rule as before: a window start that reaches the last kept
                        // candidate's end moves to just after this event's end.
                        globalBeginLimit = eventBegin.Timestamp - localBeginLimit;

                        if (newCandidates.Count > 0)
                        {
                            if (globalBeginLimit <= sampledPoints[newCandidates[newCandidates.Count - 1].OriginalEndIndex].Timestamp)
                            {
                                globalBeginLimit = eventEnd.Timestamp.AddMilliseconds(1);
                            }
                        }

                        // Same clipping rule as before: the window must end 1 ms before the
                        // following candidate begins.
                        globalEndLimit = eventEnd.Timestamp + localBeginLimit;
                        if (candidateId + 1 < eventCandidates.Count
                            && globalEndLimit >= sampledPoints[eventCandidates[candidateId + 1].OriginalBeginIndex].Timestamp)
                        {
                            globalEndLimit = sampledPoints[eventCandidates[candidateId + 1].OriginalBeginIndex].Timestamp.AddMilliseconds(-1);
                        }
                    }
                }

                // rawPointId can only reach Count through the inner scans; leaving here prevents
                // indexing past the list on the next pass.
                if (rawPointId >= rawPoints.Count)
                {
                    break;
                }
            }

            // Candidates not reached before the raw points ran out are appended as they are, not
            // cloned and not checked by any rule here. With no raw points at all, every candidate
            // passes this way.
            while (candidateId < eventCandidates.Count)
            {
                rangeCandidate = eventCandidates[candidateId];
                newCandidates.Add(rangeCandidate);

                candidateId++;
            }

            // The result shares the input raw and sampled point lists; only the candidate list is
            // new.
            return new StageProcessResult(new FuelAlgorithmData(fuelData.RawPoints, fuelData.SampledPoints, newCandidates));
        }

        /// <summary>
        /// Same walk as ProcessUsingMotorPeriods, without the maximum-rate pre-filter and without
        /// motor periods: only the large-change or fueling rule, the two rate scans and the
        /// direction check decide each candidate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static StageProcessResult Process(AlgorithmData data, RawSurroundingsFilterSettings settings)
        {
            var fuelData = data.FuelData;
            var rangeCandidates = fuelData.Candidates;
            var rawPoints = fuelData.RawPoints;
            var sampledPoints = fuelData.SampledPoints;

            var minDefuelingVolumesLPerMinute = settings.MinDefuelingVolumeLPerMinute;
            var minFuelingVolumesLPerMinute = settings.MinFuelingVolumeLPerMinute;
            var magicCorrectionInterval = settings.MagicCorrectionInterval;
            var largeTankFuelingSkipLimit = data.SensorData.TankVolumeL * settings.LargeFuelingTankFraction;

            var newCandidates = new List<EventCandidate>(rangeCandidates.Count);
            var rawPointId = 0;
            var candidateId = 0;
            EventCandidate rangeCandidate = null;

            var magicCorrectionIntervalSeconds = magicCorrectionInterval.TotalSeconds / 2;
            if (!IxvozoLimitHelper.IsValidTimeSpanValue(magicCorrectionIntervalSeconds, 0.0, TimeSpan.MaxValue.TotalSeconds))
            {
                magicCorrectionIntervalSeconds = 0;
            }
            var magicCorrection = TimeSpan.FromSeconds(magicCorrectionIntervalSeconds);
            var globalBeginLimit = DateTime.MinValue;
            var globalEndLimit = DateTime.MaxValue;

            for (; rawPointId < rawPoints.Count; rawPointId++)
            {
                var rawPoint = rawPoints[rawPointId];

                if (rangeCandidate == null && candidateId < rangeCandidates.Count)
                {
                    rangeCandidate = rangeCandidates[candidateId];
                }

                if (rangeCandidate == null)
                    continue; // событий и их диапазонов чувствительности больше нет

                var eventBegin = sampledPoints[rangeCandidate.OriginalBeginIndex];
                var eventEnd = sampledPoints[rangeCandidate.OriginalEndIndex];

                // Here the halving happens when the TimeSpan is built, after the helper check; the
                // window-update block below halves first instead, giving the same value for valid
                // inputs.
                var localBeginLimitMinutes = Math.Abs(eventEnd.VolumeL - eventBegin.VolumeL)
                    / (rangeCandidate.EventType == FuelEventType.Defueling ? minDefuelingVolumesLPerMinute : minFuelingVolumesLPerMinute);
                if (!IxvozoLimitHelper.IsValidTimeSpanValue(localBeginLimitMinutes, TimeSpan.MinValue.TotalMinutes, TimeSpan.MaxValue.TotalMinutes))
                {
                    localBeginLimitMinutes = 0;
                }
                var localBeginLimit = TimeSpan.FromMinutes(localBeginLimitMinutes / 2);

                if (localBeginLimit > magicCorrection)
                {
                    localBeginLimit = magicCorrection;
                }

                globalBeginLimit = eventBegin.Timestamp - localBeginLimit;
                // If the window would reach back to the last kept candidate's end, its start moves
                // to 1 ms after this event's end, which turns off the backward scan for it.
                if (newCandidates.Count > 0
                    && globalBeginLimit <= sampledPoints[newCandidates[newCandidates.Count - 1].OriginalEndIndex].Timestamp)
                {
                    globalBeginLimit = eventEnd.Timestamp.AddMilliseconds(1);
                }
                globalEndLimit = eventEnd.Timestamp + localBeginLimit;
                // Cut to 1 ms before the next candidate begins, so the forward scan stays out of
                // the next event.
                if (candidateId + 1 < rangeCandidates.Count
                    && globalEndLimit >= sampledPoints[rangeCandidates[candidateId + 1].OriginalBeginIndex].Timestamp)
                {
                    globalEndLimit = sampledPoints[rangeCandidates[candidateId + 1].OriginalBeginIndex].Timestamp.AddMilliseconds(-1);
                }

                // One raw point can settle several consecutive candidates, as in the motor-period
                // walk.
                while (rangeCandidate != null && rawPoint.Timestamp >= globalBeginLimit)
                {
                    var clone = CloneEvent(rangeCandidate);

                    #region Расчёт пропущенных интервалов во время off двигателя если это дефюэлинг

                    var sampledBegin = sampledPoints[rangeCandidate.OriginalBeginIndex];
                    var sampledEnd = sampledPoints[rangeCandidate.OriginalEndIndex];
                    // Saved because the backward scan moves the index.
                    var stableRawPoint = rawPointId;
                    var volumeChangedFarEnough = Math.Abs(sampledEnd.VolumeL - sampledBegin.VolumeL) >= largeTankFuelingSkipLimit;
                    var isFueling = rangeCandidate.EventType == FuelEventType.Fueling;

                    bool? needsToBeKept = null;

                    // Without motor-period rules, fuelings and large changes are the only cases
                    // marked to keep before the scans.
                    if (volumeChangedFarEnough || isFueling)
                    {
                        needsToBeKept = true;
                    }

                    // Backward scan: the first raw point before eventBegin whose rate towards the
                    // event end is below the minimum drops the candidate.
                    if (needsToBeKept == null)
                    {
                        // , но только в том случае если событие не оказалось нужно сохранить в принципе из-за дистанции полного объёма
                        // в данном случае будем просто защищаться от вылетов за границы массива в случае вырожденных входных данных
                        while (rawPoint.Timestamp >= globalBeginLimit
                            && rawPoint.Timestamp < eventBegin.Timestamp
                            && rawPointId >= 0)
                        {
                            var rawTimeDelta = (eventEnd.Timestamp - rawPoint.Timestamp).TotalMinutes;
                            var rawSpeed = rawTimeDelta > double.Epsilon
                                ? Math.Abs(rawPoint.VolumeL - eventEnd.VolumeL) / rawTimeDelta
                                : 0;

                            if (rawSpeed < (rangeCandidate.EventType == FuelEventType.Defueling ? minDefuelingVolumesLPerMinute : minFuelingVolumesLPerMinute))
                            {
                                // Stops at the first slow point; the index is restored afterwards
                                // anyway.
                                needsToBeKept = false;
                                break;
                            }

                            rawPointId--;
                            if (rawPointId >= 0)
                            {
                                rawPoint = rawPoints[rawPointId];
                            }
                        }
                    }

                    // Restart from the saved position and search forward for the first raw point
                    // at or after the event end.
                    rawPointId = stableRawPoint;
                    if (rawPointId >= 0 && rawPointId < rawPoints.Count)
                    {
                        rawPoint = rawPoints[rawPointId];
                    }
                    while (rawPoint.Timestamp < eventEnd.Timestamp && rawPointId < rawPoints.Count)
                    {
                        rawPointId++;
                        if (rawPointId < rawPoints.Count)
                        {
                            rawPoint = rawPoints[rawPointId];
                        }
                    }

                    // левая граница определена, в случае двойного дефюэлинга
                    // граница левее, и сдвиг на индекс обратно привел бы к 
                    // дублированию измерений по времени
                    if (rawPoint.Timestamp > globalEndLimit && rawPointId > 0
                        && rawPoints[rawPointId - 1].Timestamp >= eventBegin.Timestamp)
                    {
                        // Step back onto the previous raw point when it still lies within the
                        // event, so the forward scan starts inside the window.
                        rawPointId--;
                        rawPoint = rawPoints[rawPointId];
                    }

                    // Resume position for the next candidate, restored after the forward scan.
                    var beforeSkip = rawPointId;

                    // Forward scan: any raw point up to the window end whose rate from eventBegin
                    // is below the minimum drops the candidate, and the loop continues to the
                    // window end regardless.
                    if (needsToBeKept == null)
                    {
                        // , но только в том случае если событие не оказалось нужно сохранить в принципе из-за дистанции полного объёма
                        while (rawPoint.Timestamp <= globalEndLimit && rawPointId < rawPoints.Count)
                        {
                            var rawTimeDelta = (rawPoint.Timestamp - eventBegin.Timestamp).TotalMinutes;
                            var rawSpeed = rawTimeDelta > double.Epsilon
                                ? Math.Abs(rawPoint.VolumeL - eventBegin.VolumeL) / rawTimeDelta
                                : 0;

                            if (rawSpeed < (rangeCandidate.EventType == FuelEventType.Defueling ? minDefuelingVolumesLPerMinute : minFuelingVolumesLPerMinute))
                            {
                                needsToBeKept = false;
                            }

                            rawPointId++;
                            if (rawPointId < rawPoints.Count)
                            {
                                rawPoint = rawPoints[rawPointId];
                            }
                        }
                    }

                    // Returns to the event-end position so the next candidate is tested from
                    // there.
                    rawPointId = beforeSkip;
                    // возвращаемся в допустимые пределы
                    if (rawPointId >= 0 && rawPointId < rawPoints.Count)
                    {
                        rawPoint = rawPoints[rawPointId];
                    }

                    // A fueling without a rise, or a defueling without a fall, between its sampled
                    // points is dropped even if it was marked to keep.
                    if (clone.EventType == FuelEventType.Fueling && eventBegin.VolumeL >= eventEnd.VolumeL)
                    {
                        needsToBeKept = false;
                    }
                    if (clone.EventType == FuelEventType.Defueling && eventBegin.VolumeL <= eventEnd.VolumeL)
                    {
                        needsToBeKept = false;
                    }

                    if (needsToBeKept != false)
                    {
                        newCandidates.Add(clone);
                    }

                    #endregion

                    // следующее событие
                    candidateId++;
                    rangeCandidate = candidateId < rangeCandidates.Count ? rangeCandidates[candidateId] : null;
                    // Raw points are used up; remaining candidates go to the pass-through loop
                    // below.
                    if (rawPointId == rawPoints.Count)
                    {
                        break;
                    }
                    // Window for the next candidate, computed with the same formulas as above.
                    if (rangeCandidate != null)
                    {
                        eventBegin = sampledPoints[rangeCandidate.OriginalBeginIndex];
                        eventEnd = sampledPoints[rangeCandidate.OriginalEndIndex];

                        localBeginLimitMinutes = Math.Abs(eventEnd.VolumeL - eventBegin.VolumeL)
                            / (rangeCandidate.EventType == FuelEventType.Defueling ? minDefuelingVolumesLPerMinute : minFuelingVolumesLPerMinute) / 2;
                        if (!IxvozoLimitHelper.IsValidTimeSpanValue(localBeginLimitMinutes, TimeSpan.MinValue.TotalMinutes, TimeSpan.MaxValue.TotalMinutes))
                        {
                            localBeginLimitMinutes = 0;
                        }
                        localBeginLimit = TimeSpan.FromMinutes(localBeginLimitMinutes);

                        if (localBeginLimit > magicCorrection)
                        {
                            localBeginLimit = magicCorrection;
                        }

                        globalBeginLimit = eventBegin.Timestamp - localBeginLimit;

                        if (newCandidates.Count > 0)
                        {
                            if (globalBeginLimit <= sampledPoints[newCandidates[newCandidates.Count - 1].OriginalEndIndex].Timestamp)
                            {
                                globalBeginLimit = eventEnd.Timestamp.AddMilliseconds(1);
                            }
                        }

                        globalEndLimit = eventEnd.Timestamp + localBeginLimit;
                        if (candidateId + 1 < rangeCandidates.Count
                            && globalEndLimit >= sampledPoints[rangeCandidates[candidateId + 1].OriginalBeginIndex].Timestamp)
                        {
                            globalEndLimit = sampledPoints[rangeCandidates[candidateId + 1].OriginalBeginIndex].Timestamp.AddMilliseconds(-1);
                        }
                    }
                }

                if (rawPointId >= rawPoints.Count)
                {
                    break;
                }
            }

            // Candidates never reached are passed through without cloning or checks.
            while (candidateId < rangeCandidates.Count)
            {
                rangeCandidate = rangeCandidates[candidateId];
                newCandidates.Add(rangeCandidate);

                candidateId++;
            }

            // Only the candidate list is new; the raw and sampled lists are handed on as received.
            return new StageProcessResult(new FuelAlgorithmData(fuelData.RawPoints, fuelData.SampledPoints, newCandidates));
        }

        /// <summary>
        /// Single place where candidates are copied; every candidate that goes through the rule
        /// checks enters the result as the object EventCandidate.Clone returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static EventCandidate CloneEvent(EventCandidate fuelEvent)
        {
            return fuelEvent.Clone();
        }

    }
}
