/*
 * Filters fuel event candidates by checking how the fuel level behaves in a time window around
 * each one, and keeps only candidates whose surroundings agree with their type. Process reads the
 * settings and then runs one of two passes. Each pass walks the candidates in order, sizes a
 * margin from the event's volume and the configured rates, collects the sampled points behind and
 * ahead of the event, and scores each list with PassesChecks or, for forward fuelings in the motor
 * pass, PassesChecksUsingMotorPeriods. Those scorers classify each point against a fixed reference
 * point through CheckFuelInterval or its motor variant, and weight each point by a factor that
 * decays with distance and resets when the step direction changes. The passes read candidates,
 * sampled points and motor periods from the AlgorithmData and return a new FuelAlgorithmData
 * holding the surviving candidates in their input order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Surroundings
{
    /// <summary>
    /// Pipeline stage with no fields of its own: all state lives in locals of a single call, and
    /// the motor period index is handed to the scorer explicitly.
    /// </summary>
    internal sealed class SurroundingsFilter : IStage
    {
        /// <summary>
        /// Multiplier on the minimum defueling rate when sizing defueling margins, so the
        /// expected-stop minutes are halved: 30 L at 5 L/min gives 30 / 10 = 3 minutes before the
        /// base-margin floor applies.
        /// </summary>
        private const double DefuelingToSurroundingsTimeMarginFactor = 2.0;

        /// <summary>
        /// Settings of any other type, including null, yield InvalidArguments with no data.
        /// Otherwise UseMotorPeriods chooses between two passes that share the margin and window
        /// logic. They differ only in the max-rate skips, the motor period tracking and the scorer
        /// used for forward fuelings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StageProcessResult Process(AlgorithmData data, ICustomSettings customSettings)
        {
            if (!(customSettings is SurroundingsFilterSettings settings))
            {
                return new StageProcessResult(StageProcessErrorCode.InvalidArguments, null);
            }

            if (!settings.UseMotorPeriods)
            {
                return Process(data, settings);
            }

            return ProcessUsingMotorPeriods(data, settings);
        }

        /// <summary>
        /// Motor-aware pass. motorPeriodIndex only ever moves forward across candidates, so it
        /// finds the matching period only when candidates and motor periods are both in time order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private StageProcessResult ProcessUsingMotorPeriods(AlgorithmData data, SurroundingsFilterSettings settings)
        {
            // OriginalBeginIndex and OriginalEndIndex index into SampledPoints, not RawPoints; the
            // event is read as its two endpoints, and the points between them are ignored.
            IReadOnlyList<EventCandidate> candidates = data.FuelData.Candidates;
            IReadOnlyList<FuelPoint> points = data.FuelData.SampledPoints;

            TimeSpan fuelingBaseMarginDuration = settings.FuelingBaseMarginDuration;
            TimeSpan defuelingBaseMarginDuration = settings.DefuelingBaseMarginDuration;
            double minFuelingVolumeLPerMinute = settings.MinFuelingVolumeLPerMinute;
            bool useMaxFuelingVolumeLPerMinute = settings.UseMaxFuelingVolumeLPerMinute;
            double maxFuelingVolumeLPerMinute = settings.MaxFuelingVolumeLPerMinute;
            double minDefuelingVolumeLPerMinute = settings.MinDefuelingVolumeLPerMinute;
            bool useMaxDefuelingVolumeLPerMinute = settings.UseMaxDefuelingVolumeLPerMinute;
            double maxDefuelingVolumeLPerMinute = settings.MaxDefuelingVolumeLPerMinute;
            double fuelingSuccessRatio = settings.FuelingSuccessRatio;
            double defuelingSuccessRatio = settings.DefuelingSuccessRatio;
            bool limitMaxMarginForSmallFuelings = settings.LimitMaxMarginForSmallFuelings;
            TimeSpan maxMarginForSmallFuelings = settings.MaxMarginForSmallFuelings;
            // Fuelings whose begin-to-end change is at most this many litres count as small; for
            // example, a 400 L tank with a fraction of 0.1 gives a 40 L limit.
            double smallFuelingVolumeLimitL = data.SensorData.TankVolumeL * settings.SmallFuelingTankFraction;
            bool useSpecialRulesWhenMotorOff = settings.UseSpecialRulesWhenMotorOff;

            // Accepted candidates, in input order; the last one also bounds the backward window of
            // the next candidate examined.
            var newCandidates = new List<EventCandidate>(candidates.Count);
            int motorPeriodIndex = 0;
            IReadOnlyList<MotorPeriod> motorPeriods = data.TrackData.MotorPeriods;

            for (int candidateIndex = 0; candidateIndex < candidates.Count; candidateIndex++)
            {
                EventCandidate eventCandidate = candidates[candidateIndex];

                FuelPoint eventPointBegin = points[eventCandidate.OriginalBeginIndex];
                FuelPoint eventPointEnd = points[eventCandidate.OriginalEndIndex];

                // Advances to the first period ending at or after the event begin; a period that
                // starts later still matches, since only its end is compared. If none matches, the
                // index keeps its previous value.
                for (int i = motorPeriodIndex; i < motorPeriods.Count; i++)
                {
                    if (motorPeriods[i].Period.End >= eventPointBegin.Timestamp)
                    {
                        motorPeriodIndex = i;
                        break;
                    }
                }

                // Absolute change across the event; it drives both the small-fueling test and the
                // expected-stop margin sizes.
                double eventPointBeginEndMaxFuelDifferenceL = Math.Abs(eventPointEnd.VolumeL - eventPointBegin.VolumeL);
                // Only fuelings can be small; defuelings never take the small-fueling rules.
                bool isSmallFueling = eventCandidate.EventType == FuelEventType.Fueling && smallFuelingVolumeLimitL >= eventPointBeginEndMaxFuelDifferenceL;
                // Per-candidate fueling rate, halved for small fuelings and passed to every scorer
                // call; defueling classification uses the separate defueling rate.
                double currentMinFuelingVolumeLPerMinute = minFuelingVolumeLPerMinute;

                TimeSpan marginDurationBegin;
                TimeSpan marginDurationEnd;

                if (eventCandidate.EventType == FuelEventType.Fueling)
                {
                    // Drops fuelings whose average rate over the event exceeds the configured
                    // maximum. For a zero-length event, a rise gives an infinite rate and is
                    // dropped, while no change gives NaN, which fails the comparison and so is
                    // kept.
                    if (useMaxFuelingVolumeLPerMinute)
                    {
                        double eventFuelingVolumeL = eventPointEnd.VolumeL - eventPointBegin.VolumeL;
                        TimeSpan computedEventDuration = eventPointEnd.Timestamp - eventPointBegin.Timestamp;
                        double computedEventDurationMinutes = computedEventDuration.TotalMinutes;
                        double effectiveFuelingVolumeLPerMinute = eventFuelingVolumeL / computedEventDurationMinutes;

                        if (effectiveFuelingVolumeLPerMinute > maxFuelingVolumeLPerMinute)
                        {
                            // Skip fuelings which exceed this limit
                            continue;
                        }
                    }

                    // A small fueling's margin is the time its change would take at half the
                    // minimum rate: 20 L at 10 L/min, halved to 5, gives 4 minutes.
                    if (isSmallFueling)
                    {
                        // §§b2.03 If the fueling is small, we reduce the fueling volume
                        currentMinFuelingVolumeLPerMinute = minFuelingVolumeLPerMinute / 2.0;

                        // §§b2.04 Limit the surroundings check to the expected fueling stop point
                        double minutesToExpectedStop = (eventPointBeginEndMaxFuelDifferenceL / currentMinFuelingVolumeLPerMinute);
                        // A value that the helper rejects for the range 0 to TimeSpan.MaxValue
                        // minutes falls back to zero before TimeSpan.FromMinutes is called; the
                        // minimum check duration then takes over.
                        if (!IxvozoLimitHelper.IsValidTimeSpanValue(minutesToExpectedStop, 0.0, TimeSpan.MaxValue.TotalMinutes))
                        {
                            minutesToExpectedStop = 0.0;
                        }

                        marginDurationBegin = TimeSpan.FromMinutes(minutesToExpectedStop);

                        // §§b2.05 Small fuelings, when the motor on, are at a higher risk of being contaminated. We enforce a check time of at least the configured value
                        if (marginDurationBegin < settings.MinFuelingCheckDuration)
                        {
                            // This floor is applied before the optional cap below, so the cap can
                            // still bring the margin under MinFuelingCheckDuration.
                            marginDurationBegin = settings.MinFuelingCheckDuration;
                        }

                        // With the limit on, a margin above MaxMarginForSmallFuelings is cut to
                        // that value, and one at or below it but above the fueling base margin is
                        // cut to the base. With base 10 and max 30, 40 minutes becomes 30 but 20
                        // becomes 10.
                        if (limitMaxMarginForSmallFuelings)
                        {
                            if (marginDurationBegin > maxMarginForSmallFuelings)
                            {
                                marginDurationBegin = maxMarginForSmallFuelings;
                            }
                            else if (marginDurationBegin > fuelingBaseMarginDuration)
                            {
                                marginDurationBegin = fuelingBaseMarginDuration;
                            }
                        }
                    }
                    else
                    {
                        // Normal fuelings use the base margin unchanged.
                        marginDurationBegin = fuelingBaseMarginDuration;
                    }

                    // Fuelings use one margin for both the backward and the forward window.
                    marginDurationEnd = marginDurationBegin;
                }
                else
                {
                    // Same max-rate skip for defuelings, with the drop measured as begin minus end
                    // so that a falling level gives a positive rate.
                    if (useMaxDefuelingVolumeLPerMinute)
                    {
                        double eventFuelingVolumeL = eventPointBegin.VolumeL - eventPointEnd.VolumeL;
                        TimeSpan computedEventDuration = eventPointEnd.Timestamp - eventPointBegin.Timestamp;
                        double computedEventDurationMinutes = computedEventDuration.TotalMinutes;
                        double effectiveFuelingVolumeLPerMinute = eventFuelingVolumeL / computedEventDurationMinutes;

                        if (effectiveFuelingVolumeLPerMinute > maxDefuelingVolumeLPerMinute)
                        {
                            // Skip defuelings which exceed this limit
                            continue;
                        }
                    }

                    // §§b2.06 Limit the surroundings check to the expected defueling stop point
                    double minutesToExpectedStop = eventPointBeginEndMaxFuelDifferenceL / (minDefuelingVolumeLPerMinute * DefuelingToSurroundingsTimeMarginFactor);

                    // Rejected values become zero minutes, which leaves the defueling base margin
                    // in charge.
                    if (!IxvozoLimitHelper.IsValidTimeSpanValue(minutesToExpectedStop, 0.0, TimeSpan.MaxValue.TotalMinutes))
                    {
                        minutesToExpectedStop = 0.0;
                    }

                    // The margin is the larger of the expected-stop time and the defueling base
                    // margin, used on both sides; for example, 3 minutes against a 10-minute base
                    // gives 10.
                    var marginDurationFromExpectedStopPoint = TimeSpan.FromMinutes(minutesToExpectedStop);

                    // §§b2.07 At least the defueling base margin
                    TimeSpan marginDurationValue = marginDurationFromExpectedStopPoint > defuelingBaseMarginDuration
                                                 ? marginDurationFromExpectedStopPoint
                                                 : defuelingBaseMarginDuration;
                    marginDurationBegin = marginDurationValue;
                    marginDurationEnd = marginDurationValue;
                }

                // Taken from the last accepted candidate, not the previous input candidate, so a
                // rejected neighbour does not shorten the backward window.
                DateTime? previousEventEndTimestamp = newCandidates.Count > 0
                                                    ? (DateTime?)points[newCandidates[newCandidates.Count - 1].OriginalEndIndex].Timestamp
                                                    : null;

                // The next input candidate, whether or not it will be accepted; its begin
                // timestamp caps the forward window.
                EventCandidate nextEventCandidate = candidateIndex + 1 < candidates.Count
                                                  ? candidates[candidateIndex + 1]
                                                  : null;

                // Set together with nextEventCandidate, so the forward loop can read Value
                // whenever the candidate is non-null.
                DateTime? nextEventBeginTimestamp = nextEventCandidate != null
                                                  ? (DateTime?)points[nextEventCandidate.OriginalBeginIndex].Timestamp
                                                  : null;


                // Does this candidate merge with the next one so form a 'discontinuity' of each of the different types?
                if (nextEventCandidate != null && nextEventCandidate.OriginalBeginIndex <= eventCandidate.OriginalEndIndex + 1 &&
                    nextEventCandidate.EventType != eventCandidate.EventType)
                {
                    // Do we have another candidate beyond the two overlapping ones?
                    nextEventCandidate = candidateIndex + 2 < candidates.Count
                                       ? candidates[candidateIndex + 2]
                                       : null;
                    // A touching pair is one where the next candidate begins no more than one
                    // sampled index past this one's end. In that case the forward window is capped
                    // by the candidate after it, and the timestamp is kept in step.
                    nextEventBeginTimestamp = nextEventCandidate != null
                                            ? (DateTime?)points[nextEventCandidate.OriginalBeginIndex].Timestamp
                                            : null;
                }

                // Check the content of the surroundings
                List<FuelPoint> surroundingsPoints = new List<FuelPoint>(60);

                // §§f2.01 Go backwards until (not including) the first 'previous' point that does not satisfy the timestamp limit
                for (int i = eventCandidate.OriginalBeginIndex - 1; i >= 0; i--)
                {
                    var previousPoint = points[i];

                    // The backward window is measured from the event end, so the event's own
                    // duration uses up part of the margin. An end at 10:20 with a 15-minute margin
                    // keeps points back to 10:05. Points at or before the last accepted event's
                    // end also stop the scan, and points are collected nearest first.
                    if (eventPointEnd.Timestamp - previousPoint.Timestamp > marginDurationEnd ||
                        (previousEventEndTimestamp.HasValue && previousPoint.Timestamp <= previousEventEndTimestamp.Value))
                    {
                        break;
                    }

                    surroundingsPoints.Add(previousPoint);
                }

                // §§f4.xx Calculate the success ratio and evaluate it
                if (eventCandidate.EventType == FuelEventType.Fueling)
                {
                    // Backward points are compared against the event end. CheckFuelInterval flips
                    // the sign for these earlier points, so a lower level before the event still
                    // reads as a fueling.
                    bool passesCheck = PassesChecks(eventPointEnd, surroundingsPoints, FuelEventType.Fueling, currentMinFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, fuelingSuccessRatio);
                    if (!passesCheck)
                    {
                        // A failing backward side drops the candidate before the forward side is
                        // collected.
                        continue;
                    }
                }
                else
                {
                    bool passesCheck = PassesChecks(eventPointEnd, surroundingsPoints, FuelEventType.Defueling, currentMinFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, defuelingSuccessRatio);
                    if (!passesCheck)
                    {
                        continue;
                    }
                }

                // §§f2.06 Filter out the points inside of the surroundings
                surroundingsPoints = new List<FuelPoint>(60);

                // §§f2.07 Go forwards until (not including) the first 'next' point that does not satisfy the timestamp limit
                for (int i = eventCandidate.OriginalEndIndex + 1; i < points.Count; i++)
                {
                    var nextPoint = points[i];

                    // The forward window is measured from the event begin, mirroring the backward
                    // one. It also ends at the next candidate's begin timestamp, or at the begin
                    // of the one after a touching opposite pair.
                    if (nextPoint.Timestamp - eventPointBegin.Timestamp > marginDurationBegin ||
                        (nextEventCandidate != null && nextEventBeginTimestamp.Value <= nextPoint.Timestamp))
                    {
                        break;
                    }

                    surroundingsPoints.Add(nextPoint);
                }

                // §§f4.xx Calculate the success ratio and evaluate it
                if (eventCandidate.EventType == FuelEventType.Fueling)
                {
                    // Only forward fuelings use the motor-aware scorer, starting its period search
                    // at this candidate's motor period index; the backward side and all defuelings
                    // use the plain scorer.
                    bool passesCheck = PassesChecksUsingMotorPeriods(eventPointBegin, surroundingsPoints, FuelEventType.Fueling, currentMinFuelingVolumeLPerMinute, 
                                                                     minDefuelingVolumeLPerMinute, fuelingSuccessRatio, isSmallFueling, useSpecialRulesWhenMotorOff, motorPeriodIndex, motorPeriods);
                    if (!passesCheck)
                    {
                        continue;
                    }
                }
                else
                {
                    bool passesCheck = PassesChecks(eventPointBegin, surroundingsPoints, FuelEventType.Defueling, currentMinFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, defuelingSuccessRatio);
                    if (!passesCheck)
                    {
                        continue;
                    }
                }

                // Survivors keep their input order.
                newCandidates.Add(eventCandidate);
            }

            // Raw and sampled points pass through unchanged; only the candidate list is replaced.
            return new StageProcessResult(new FuelAlgorithmData(data.FuelData.RawPoints, data.FuelData.SampledPoints, newCandidates));
        }

        /// <summary>
        /// Plain pass: the margins, window bounds and backward check match the motor pass, but
        /// there are no max-rate skips and both sides of both event types use PassesChecks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static StageProcessResult Process(AlgorithmData data, SurroundingsFilterSettings settings)
        {
            IReadOnlyList<EventCandidate> candidates = data.FuelData.Candidates;
            IReadOnlyList<FuelPoint> points = data.FuelData.SampledPoints;

            TimeSpan fuelingBaseMarginDuration = settings.FuelingBaseMarginDuration;
            TimeSpan defuelingBaseMarginDuration = settings.DefuelingBaseMarginDuration;
            double minFuelingVolumeLPerMinute = settings.MinFuelingVolumeLPerMinute;
            double minDefuelingVolumeLPerMinute = settings.MinDefuelingVolumeLPerMinute;
            double fuelingSuccessRatio = settings.FuelingSuccessRatio;
            double defuelingSuccessRatio = settings.DefuelingSuccessRatio;
            bool limitMaxMarginForSmallFuelings = settings.LimitMaxMarginForSmallFuelings;
            TimeSpan maxMarginForSmallFuelings = settings.MaxMarginForSmallFuelings;
            // Small-fueling limit in litres, computed as in the motor pass.
            double smallFuelingVolumeLimitL = data.SensorData.TankVolumeL * settings.SmallFuelingTankFraction;

            var newCandidates = new List<EventCandidate>(candidates.Count);

            // Candidates are judged one by one in input order; the only link between them is that
            // accepted ones bound later backward windows, and the next input candidates bound the
            // forward window.
            for (int candidateIndex = 0; candidateIndex < candidates.Count; candidateIndex++)
            {
                EventCandidate eventCandidate = candidates[candidateIndex];

                FuelPoint eventPointBegin = points[eventCandidate.OriginalBeginIndex];
                FuelPoint eventPointEnd = points[eventCandidate.OriginalEndIndex];

                double eventPointBeginEndMaxFuelDifferenceL = Math.Abs(eventPointEnd.VolumeL - eventPointBegin.VolumeL);
                bool isSmallFueling = eventCandidate.EventType == FuelEventType.Fueling &&
                                      smallFuelingVolumeLimitL >= eventPointBeginEndMaxFuelDifferenceL;
                double currentMinFuelingVolumeLPerMinute = minFuelingVolumeLPerMinute;

                TimeSpan marginDurationBegin;
                TimeSpan marginDurationEnd;

                if (eventCandidate.EventType == FuelEventType.Fueling)
                {
                    // Small fuelings use the halved minimum rate for both the margin and the
                    // scoring; for example, 12 L at 6 L/min halved to 3 gives a 4-minute margin
                    // before the floor and cap are applied.
                    if (isSmallFueling)
                    {
                        // §§b2.03 If the fueling is small, we reduce the fueling volume
                        currentMinFuelingVolumeLPerMinute = minFuelingVolumeLPerMinute / 2.0;

                        // §§b2.04 Limit the surroundings check to the expected fueling stop point
                        double minutesToExpectedStop = (eventPointBeginEndMaxFuelDifferenceL / currentMinFuelingVolumeLPerMinute);
                        // Rejected values become zero minutes.
                        if (!IxvozoLimitHelper.IsValidTimeSpanValue(minutesToExpectedStop, 0.0, TimeSpan.MaxValue.TotalMinutes))
                        {
                            minutesToExpectedStop = 0.0;
                        }

                        marginDurationBegin = TimeSpan.FromMinutes(minutesToExpectedStop);

                        // §§b2.05 Small fuelings, when the motor on, are at a higher risk of being contaminated. We enforce a check time of at least the configured value
                        if (marginDurationBegin < settings.MinFuelingCheckDuration)
                        {
                            marginDurationBegin = settings.MinFuelingCheckDuration;
                        }

                        // The max-margin cap is tested first, so only margins above it take that
                        // value, while margins between the base and the max fall to the base
                        // margin.
                        if (limitMaxMarginForSmallFuelings)
                        {
                            if (marginDurationBegin > maxMarginForSmallFuelings)
                            {
                                marginDurationBegin = maxMarginForSmallFuelings;
                            }
                            else if (marginDurationBegin > fuelingBaseMarginDuration)
                            {
                                marginDurationBegin = fuelingBaseMarginDuration;
                            }
                        }
                    }
                    else
                    {
                        marginDurationBegin = fuelingBaseMarginDuration;
                    }

                    marginDurationEnd = marginDurationBegin;
                }
                else
                {
                    // §§b2.06 Limit the surroundings check to the expected defueling stop point
                    double minutesToExpectedStop = eventPointBeginEndMaxFuelDifferenceL / (minDefuelingVolumeLPerMinute * DefuelingToSurroundingsTimeMarginFactor);

                    if (!IxvozoLimitHelper.IsValidTimeSpanValue(minutesToExpectedStop, 0.0, TimeSpan.MaxValue.TotalMinutes))
                    {
                        minutesToExpectedStop = 0.0;
                    }

                    // Larger of the expected-stop time and the defueling base margin; 60 L at 5
                    // L/min with the factor of two gives 6 minutes.
                    var marginDurationFromExpectedStopPoint = TimeSpan.FromMinutes(minutesToExpectedStop);

                    // §§b2.07 At least the defueling base margin
                    TimeSpan marginDurationValue = marginDurationFromExpectedStopPoint > defuelingBaseMarginDuration 
                                                 ? marginDurationFromExpectedStopPoint
                                                 : defuelingBaseMarginDuration;
                    marginDurationBegin = marginDurationValue;
                    marginDurationEnd = marginDurationValue;
                }

                // Only accepted candidates bound the backward window.
                DateTime? previousEventEndTimestamp = newCandidates.Count > 0
                                                    ? (DateTime?)points[newCandidates[newCandidates.Count - 1].OriginalEndIndex].Timestamp
                                                    : null;

                EventCandidate nextEventCandidate = candidateIndex + 1 < candidates.Count
                                                  ? candidates[candidateIndex + 1]
                                                  : null;

                DateTime? nextEventBeginTimestamp = nextEventCandidate != null
                                                  ? (DateTime?)points[nextEventCandidate.OriginalBeginIndex].Timestamp
                                                  : null;


                // Does this candidate merge with the next one so form a 'discontinuity' of each of the different types?
                if (nextEventCandidate != null && nextEventCandidate.OriginalBeginIndex <= eventCandidate.OriginalEndIndex + 1 &&
                    nextEventCandidate.EventType != eventCandidate.EventType)
                {
                    // Do we have another candidate beyond the two overlapping ones?
                    nextEventCandidate = candidateIndex + 2 < candidates.Count
                                       ? candidates[candidateIndex + 2]
                                       : null;
                    // Kept in step with nextEventCandidate, so the forward loop's Value read has a
                    // value whenever the candidate is non-null.
                    nextEventBeginTimestamp = nextEventCandidate != null
                                            ? (DateTime?)points[nextEventCandidate.OriginalBeginIndex].Timestamp
                                            : null;
                }

                // Check the content of the surroundings
                List<FuelPoint> surroundingsPoints = new List<FuelPoint>(60);

                // §§f2.01 Go backwards until (not including) the first 'previous' point that does not satisfy the timestamp limit
                for (int i = eventCandidate.OriginalBeginIndex - 1; i >= 0; i--)
                {
                    var previousPoint = points[i];

                    // Stops past the margin measured from the event end, or at the last accepted
                    // event's end.
                    if (eventPointEnd.Timestamp - previousPoint.Timestamp > marginDurationEnd ||
                        (previousEventEndTimestamp.HasValue && previousPoint.Timestamp <= previousEventEndTimestamp.Value))
                    {
                        break;
                    }

                    surroundingsPoints.Add(previousPoint);
                }

                // §§f4.xx Calculate the success ratio and evaluate it
                if (eventCandidate.EventType == FuelEventType.Fueling)
                {
                    // The event end is the reference point for the backward list.
                    bool passesCheck = PassesChecks(eventPointEnd, surroundingsPoints, FuelEventType.Fueling, currentMinFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, fuelingSuccessRatio);
                    if (!passesCheck)
                    {
                        continue;
                    }
                }
                else
                {
                    bool passesCheck = PassesChecks(eventPointEnd, surroundingsPoints, FuelEventType.Defueling, currentMinFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, defuelingSuccessRatio);
                    if (!passesCheck)
                    {
                        continue;
                    }
                }

                // §§f2.06 Filter out the points inside of the surroundings
                surroundingsPoints = new List<FuelPoint>(60);

                // §§f2.07 Go forwards until (not including) the first 'next' point that does not satisfy the timestamp limit
                for (int i = eventCandidate.OriginalEndIndex + 1; i < points.Count; i++)
                {
                    var nextPoint = points[i];

                    // Stops past the margin measured from the event begin, or at the next
                    // candidate's begin.
                    if (nextPoint.Timestamp - eventPointBegin.Timestamp > marginDurationBegin ||
                        (nextEventCandidate != null && nextEventBeginTimestamp.Value <= nextPoint.Timestamp))
                    {
                        break;
                    }

                    surroundingsPoints.Add(nextPoint);
                }

                // §§f4.xx Calculate the success ratio and evaluate it
                if (eventCandidate.EventType == FuelEventType.Fueling)
                {
                    // The event begin is the reference point for the forward list; unlike the
                    // motor pass, no accumulated allowance lowers the fueling threshold here.
                    bool passesCheck = PassesChecks(eventPointBegin, surroundingsPoints, FuelEventType.Fueling, 
                        currentMinFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, fuelingSuccessRatio);
                    if (!passesCheck)
                    {
                        continue;
                    }
                }
                else
                {
                    bool passesCheck = PassesChecks(eventPointBegin, surroundingsPoints, FuelEventType.Defueling, 
                        currentMinFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, defuelingSuccessRatio);
                    if (!passesCheck)
                    {
                        continue;
                    }
                }

                newCandidates.Add(eventCandidate);
            }

            return new StageProcessResult(new FuelAlgorithmData(data.FuelData.RawPoints, data.FuelData.SampledPoints, newCandidates));
        }

        /// <summary>
        /// Classifies the change from beginPoint to endPoint as a fueling or defueling when its
        /// size exceeds what the matching minimum rate would give over the elapsed minutes, and
        /// returns null otherwise. For example, +40 L over 3 minutes at 10 L/min exceeds 30 L and
        /// is a fueling, while +25 L returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FuelEventType? CheckFuelInterval(FuelPoint beginPoint, FuelPoint endPoint,
                                                        double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute)
        {
            double fuelDifference = endPoint.VolumeL - beginPoint.VolumeL;

            // An unchanged volume returns null before the duration is read.
            if (Math.Abs(fuelDifference - 0) < double.Epsilon)
            {
                return null;
            }

            double computedEventDurationMinutes = (endPoint.Timestamp - beginPoint.Timestamp).TotalMinutes;

            // When endPoint is the earlier point, the sign is flipped so the direction reads in
            // time order: an end of 100 L and an earlier 60 L give -40, flipped to +40, a fueling.
            if (computedEventDurationMinutes < 0)
            {
                fuelDifference = -fuelDifference;
            }

            if (fuelDifference > 0)
            {
                // Fueling interval, without sensor error margin
                double maxIntervalExpectedFuelDifferenceL = computedEventDurationMinutes * minFuelingVolumeLPerMinute;

                if (Math.Abs(fuelDifference) > maxIntervalExpectedFuelDifferenceL)
                {
                    return FuelEventType.Fueling;
                }
            }
            else if (fuelDifference < 0)
            {
                // Defueling interval, without sensor error margin
                double maxIntervalExpectedFuelDifferenceL = computedEventDurationMinutes * minDefuelingVolumeLPerMinute;

                if (Math.Abs(fuelDifference) > maxIntervalExpectedFuelDifferenceL)
                {
                    return FuelEventType.Defueling;
                }
            }

            return null;
        }

        /// <summary>
        /// Scores a window of points against the event type, classifying each point against the
        /// fixed reference beginPoint. A match adds the current position weight to the match total,
        /// an unclassified point adds that weight to the other total, and the opposite type adds a
        /// flat 2.0. The candidate passes when match / (match + other) reaches successRatio.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool PassesChecks(FuelPoint beginPoint, IReadOnlyList<FuelPoint> points, FuelEventType eventType,
                                         double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute, 
                                         double successRatio)
        {
            // The weight starts at 1.0 and shrinks by 10% per point, so points farther from the
            // event count less.
            double positionFactor = 1.0;
                
            double totalMatchValue = 0.0;
            double totalValue = 0.0;

            FuelPoint previousComputePoint = beginPoint;
            FuelEventType? previousComputeEventType = null;

            foreach (var point in points)
            {
                FuelEventType? computeEventType = CheckFuelInterval(beginPoint, point, 
                                                                    minFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute);

                // Step direction between consecutive points, ignoring changes of 0.01 L or less. A
                // change of direction, including to or from no movement, resets the weight to 1.0.
                double intervalVariation = point.VolumeL - previousComputePoint.VolumeL;
                FuelEventType? intervalEventType = Math.Abs(intervalVariation) > 0.01 
                                                 ? intervalVariation > 0 ? FuelEventType.Fueling : FuelEventType.Defueling
                                                 : (FuelEventType?)null;

                if (intervalEventType != previousComputeEventType)
                {
                    positionFactor = 1.0;
                }

                previousComputeEventType = intervalEventType;

                if (!computeEventType.HasValue)
                {
                    // Unclassified points only grow the denominator, so a window with no matching
                    // point scores 0.
                    totalValue += positionFactor; // It does not conflict with anything
                }
                else if (computeEventType.Value != eventType)
                {
                    // This weight does not decay, so a distant conflicting point still outweighs a
                    // fresh match two to one.
                    totalValue += 2.0; // Conflicts
                }
                else
                {
                    totalMatchValue += positionFactor; // It conforms to the event type, however, maintain the positionFactor as the real one
                }

                previousComputePoint = point;

                // Make old ones valuate less
                positionFactor *= 0.90;
            }

            // With no direction change, matches at weights 1.0 and 0.9 plus an unclassified point
            // at 0.81 give 1.9 / 2.71 ≈ 0.70.
            double computedSuccessRatio = totalMatchValue / (totalMatchValue + totalValue);

            // An empty list leaves both totals at zero and passes; the NaN ratio computed above is
            // not used in that case.
            if (Math.Abs(totalMatchValue + totalValue - 0.0) < double.Epsilon)
            {
                // There are no candidates, assume it passes checks
                return true;
            }

            return computedSuccessRatio >= successRatio;
        }

        /// <summary>
        /// Same as CheckFuelInterval, except the fueling threshold is lowered by
        /// accumulatedSpentVolumeL. For example, 5 minutes at 10 L/min is 50 L, and 10 L
        /// accumulated makes any rise above 40 L a fueling. Defueling thresholds are unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FuelEventType? CheckFuelIntervalUsingMotorPeriods(FuelPoint beginPoint, FuelPoint endPoint,
                                                                                        double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute, 
                                                                                        double accumulatedSpentVolumeL)
        {
            double fuelDifference = endPoint.VolumeL - beginPoint.VolumeL;

            if (Math.Abs(fuelDifference - 0) < double.Epsilon)
            {
                return null;
            }

            double computedEventDurationMinutes = (endPoint.Timestamp - beginPoint.Timestamp).TotalMinutes;

            if (computedEventDurationMinutes < 0)
            {
                fuelDifference = -fuelDifference;
            }

            if (fuelDifference > 0)
            {
                // Fueling interval, without sensor error margin
                double maxIntervalExpectedFuelDifferenceL = computedEventDurationMinutes * minFuelingVolumeLPerMinute - accumulatedSpentVolumeL;

                if (Math.Abs(fuelDifference) > maxIntervalExpectedFuelDifferenceL)
                {
                    return FuelEventType.Fueling;
                }
            }
            else if (fuelDifference < 0)
            {
                // Defueling interval, without sensor error margin
                double maxIntervalExpectedFuelDifferenceL = computedEventDurationMinutes * minDefuelingVolumeLPerMinute;

                if (Math.Abs(fuelDifference) > maxIntervalExpectedFuelDifferenceL)
                {
                    return FuelEventType.Defueling;
                }
            }

            return null;
        }

        /// <summary>
        /// Same scoring as PassesChecks, but for fuelings that are not small it builds an allowance
        /// from elapsed minutes times the minimum defueling rate. It passes that allowance to the
        /// classifier, which lowers the fueling threshold as the window grows. Small fuelings
        /// accumulate nothing and score as in the plain check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PassesChecksUsingMotorPeriods(FuelPoint beginPoint, IReadOnlyList<FuelPoint> points,
                                                                FuelEventType eventType,
                                                                double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute,
                                                                double successRatio, bool isSmallFueling, bool useSpecialRulesWhenMotorOff,
                                                                int motorPeriodIndex, IReadOnlyList<MotorPeriod> motorPeriods)
        {
            double positionFactor = 1.0;

            double totalMatchValue = 0.0;
            double totalValue = 0.0;

            FuelPoint previousComputePoint = beginPoint;
            FuelEventType? previousComputeEventType = null;
            // Never decreases over the window. Each point adds the gap since the previous point,
            // and the first gap runs from the event begin, so it includes the event's own
            // duration.
            double minFuelingVolumeLPerMinuteDecrease = 0.0;

            foreach (var point in points)
            {
                if (!isSmallFueling)
                {
                    if (!useSpecialRulesWhenMotorOff)
                    {
                        // Without the motor-off rules, every gap adds to the allowance: a 2-minute
                        // gap at 1.5 L/min adds 3 L.
                        minFuelingVolumeLPerMinuteDecrease += Math.Abs((previousComputePoint.Timestamp - point.Timestamp).TotalMinutes) * minDefuelingVolumeLPerMinute;
                    }
                    else
                    {
                        // With them, a gap adds only when its ending point lies inside a motor
                        // period flagged engine-on or active-work. A point with no covering
                        // period, or with both flags false or null, adds nothing.
                        MotorPeriod? selectedMotorPeriod = null;

                        // Restarts at the candidate's motor period index for every point and stops
                        // at the first period ending at or after the point; that period is used
                        // only if it has also begun by then.
                        for (int i = motorPeriodIndex; i < motorPeriods.Count; i++)
                        {
                            MotorPeriod motorPeriod = motorPeriods[i];

                            if (motorPeriod.Period.End >= point.Timestamp)
                            {
                                if (motorPeriod.Period.Begin <= point.Timestamp)
                                {
                                    selectedMotorPeriod = motorPeriod;
                                }

                                break;
                            }
                        }

                        // §§f4.xx Normal fuelings (big volume changes) require the motor off
                        if (selectedMotorPeriod.HasValue && (selectedMotorPeriod.Value.IsEngineOn.GetValueOrDefault() || selectedMotorPeriod.Value.IsActiveWork.GetValueOrDefault()))
                        {
                            minFuelingVolumeLPerMinuteDecrease += Math.Abs((previousComputePoint.Timestamp - point.Timestamp).TotalMinutes) * minDefuelingVolumeLPerMinute;
                        }
                    }
                }

                // The accumulated allowance affects only fueling classifications.
                FuelEventType? computeEventType = CheckFuelIntervalUsingMotorPeriods(beginPoint, point,
                                                                                     minFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, 
                                                                                     minFuelingVolumeLPerMinuteDecrease);

                double intervalVariation = point.VolumeL - previousComputePoint.VolumeL;
                FuelEventType? intervalEventType = Math.Abs(intervalVariation) > 0.01
                                                 ? intervalVariation > 0 ? FuelEventType.Fueling : FuelEventType.Defueling
                                                 : (FuelEventType?)null;

                if (intervalEventType != previousComputeEventType)
                {
                    positionFactor = 1.0;
                }

                previousComputeEventType = intervalEventType;

                if (!computeEventType.HasValue)
                {
                    totalValue += positionFactor; // It does not conflict with anything
                }
                else if (computeEventType.Value != eventType)
                {
                    totalValue += 2.0; // Conflicts
                }
                else
                {
                    totalMatchValue += positionFactor; // It conforms to the event type, however, maintain the positionFactor as the real one
                }

                previousComputePoint = point;

                // Make old ones valuate less
                positionFactor *= 0.90;
            }

            // Same ratio and empty-window rule as PassesChecks.
            double computedSuccessRatio = totalMatchValue / (totalMatchValue + totalValue);

            if (Math.Abs(totalMatchValue + totalValue - 0.0) < double.Epsilon)
            {
                // There are no candidates, assume it passes checks
                return true;
            }

            return computedSuccessRatio >= successRatio;
        }
    }
}
