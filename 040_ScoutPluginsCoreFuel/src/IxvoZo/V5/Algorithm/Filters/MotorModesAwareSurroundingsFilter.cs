/*
 * Filters fuel event candidates by how the fuel level behaves just before and just after each one,
 * keeping a candidate only when the nearby sampled points agree with its direction. For each
 * candidate it derives a look-back window and a look-ahead window from its volume and the
 * algorithm parameters. It classifies the interval between each nearby point and the candidate's
 * far end with CheckFuelInterval, and scores agreeing and disagreeing points with weights that
 * fade with distance. One motor-period cursor only moves forward, so candidates and periods are
 * expected in time order. For fuelings, an allowance taken from the motor periods lowers the
 * fueling threshold after the event.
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
    internal sealed class MotorModesAwareSurroundingsFilter : IIxvozoFuelFilter
    {
        /// <summary>
        /// Works through the candidates in order and drops a candidate at the first scoring step,
        /// look-back and then look-ahead, whose bad weight exceeds its good weight. Accepted
        /// candidates limit the look-back of later candidates, so the result depends on the order
        /// and on earlier decisions.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
        {
            var sourceCandidates = fuelData.Candidates;
            var sampledPoints    = fuelData.SampledPoints;

            var correctionInterval       = parameters.CorrectionInterval;
            var minFuelingVolumeLPerMinute   = parameters.MinFuelingVolumeLPerMinute;
            var minDefuelingVolumeLPerMinute = parameters.MinDefuelingVolumeLPerMinute;

            var acceptedCandidates = new List<IxvozoV5FuelEventCandidate>( sourceCandidates.Count );

            var      isSmallTank     = parameters.IsSmallTank;
            // Volume that separates large fuelings from small ones: two hours' worth of the
            // minimum defueling rate, so 0.5 L per minute times 120 gives 60 L.
            double   defuelingVolume = minDefuelingVolumeLPerMinute * 2 * 60;
            double   fuelingVolume   = defuelingVolume;
            // Half the correction interval, for example 10 minutes for a 20 minute interval, is
            // the default length of both windows; the branches below may replace it per candidate.
            TimeSpan intervalLength  = TimeSpanHelper.FromSecondsSafe( correctionInterval.TotalSeconds / 2 );
            var      averageTimeFuelingCheckDuration = intervalLength;
            var      motorPeriods                    = trackData.MotorPeriods;
            // Shared index into the motor periods; it is never moved backward.
            var      motorPeriodIndex = 0;
            for ( var index = 0; index < sourceCandidates.Count; index++ )
            {
                var candidate     = sourceCandidates[index];
                var beginPoint    = sampledPoints[candidate.OriginalBeginIndex];
                var endPoint      = sampledPoints[candidate.OriginalEndIndex];

                // Moves the cursor to the first period that ends at or after the candidate's
                // begin; if every remaining period ends earlier, the cursor stays where it was.
                for ( var periodIndex = motorPeriodIndex; periodIndex < motorPeriods.Count; periodIndex++ )
                {
                    if ( motorPeriods[periodIndex].Period.End < beginPoint.Timestamp )
                    {
                        continue;
                    }

                    motorPeriodIndex = periodIndex;
                    break;
                }

                // Absolute change between the candidate's end points, so it is positive for both
                // fueling and defueling.
                var spentVolumeL  = Math.Abs( endPoint.VolumeL - beginPoint.VolumeL );
                var checkDuration = averageTimeFuelingCheckDuration;
                // Only a fueling candidate on a tank that is not small gets either flag; when the
                // spent volume exactly equals fuelingVolume, both flags are true.
                var isFuelingVolumeBigEnough = isSmallTank == false
                                               && candidate.EventType == FuelEventType.Fueling
                                               && fuelingVolume <= spentVolumeL;
                var isFuelingVolumeSmall = isSmallTank == false
                                           && candidate.EventType == FuelEventType.Fueling
                                           && fuelingVolume >= spentVolumeL;
                var currentMinFuelVolumeLForCheck = minFuelingVolumeLPerMinute;

                TimeSpan maxFuelingIntervalLength = checkDuration;
                TimeSpan maxAnalysisFuelingIntervalLength = checkDuration;
                // For a defueling, both windows last as long as draining the spent volume at twice
                // the minimum defueling rate, but never less than the default; 30 L at 0.5 L per
                // minute gives 30 minutes, which replaces a 10 minute default.
                if (candidate.EventType == FuelEventType.Defueling)
                {
                    double newCheckDurationMinutes = spentVolumeL / (minDefuelingVolumeLPerMinute * 2);
                    TimeSpan newCheckDuration = TimeSpanHelper.FromMinutesSafe( newCheckDurationMinutes );
                    checkDuration = newCheckDuration > averageTimeFuelingCheckDuration
                                        ? newCheckDuration
                                        : averageTimeFuelingCheckDuration;

                    maxFuelingIntervalLength = checkDuration;
                    maxAnalysisFuelingIntervalLength = checkDuration;
                }
                else
                {
                    // Every fueling on a small tank, and every fueling below the large-fueling
                    // volume, switches to the defueling rate as its threshold. Its look-ahead
                    // becomes the time the spent volume takes at that rate, raised to the minimum
                    // check duration and capped for small tanks or small fuelings. Large fuelings
                    // keep the default window and the fueling rate.
                    if ( candidate.EventType == FuelEventType.Fueling && isFuelingVolumeBigEnough == false )
                    {
                        currentMinFuelVolumeLForCheck = minDefuelingVolumeLPerMinute;
                        double newCheckDurationMinutes = spentVolumeL / currentMinFuelVolumeLForCheck;
                        checkDuration = TimeSpanHelper.FromMinutesSafe( newCheckDurationMinutes );
                        if ( checkDuration < IxvozoV5Constants.MinFuelingCheckDuration )
                        {
                            checkDuration = IxvozoV5Constants.MinFuelingCheckDuration;
                        }
                        if (isSmallTank || isFuelingVolumeSmall)
                        {
                            if (checkDuration > IxvozoV5Constants.MaxFuelingCheckDurationForSmallFuelings)
                            {
                                checkDuration = IxvozoV5Constants.MaxFuelingCheckDurationForSmallFuelings;
                            }
                        }
                        maxFuelingIntervalLength = checkDuration;

                        // The look-back window uses half the minimum fueling rate instead; 12 L at
                        // 2 L per minute gives 12 minutes before the same clamps.
                        double newAnalysisCheckDurationMinutes = spentVolumeL / (minFuelingVolumeLPerMinute / 2);
                        TimeSpan newAnalysisCheckDuration = TimeSpanHelper.FromMinutesSafe( newAnalysisCheckDurationMinutes );
                        if ( newAnalysisCheckDuration < IxvozoV5Constants.MinFuelingCheckDuration )
                        {
                            newAnalysisCheckDuration = IxvozoV5Constants.MinFuelingCheckDuration;
                        }
                        if (isSmallTank || isFuelingVolumeSmall)
                        {
                            if (newAnalysisCheckDuration > IxvozoV5Constants.MaxFuelingCheckDurationForSmallFuelings)
                            {
                                newAnalysisCheckDuration = IxvozoV5Constants.MaxFuelingCheckDurationForSmallFuelings;
                            }
                        }
                        maxAnalysisFuelingIntervalLength = newAnalysisCheckDuration;
                    }
                }

                // Holds the end timestamp of the last accepted candidate, not its begin; the
                // look-back stops there.
                DateTime? prevCandidateBeginTimestamp =
                    acceptedCandidates.Count > 0
                        ? sampledPoints[acceptedCandidates[acceptedCandidates.Count - 1].OriginalEndIndex].Timestamp
                        : (DateTime?)null;
                // The next source candidate, accepted or not, limits the look-ahead; it is null
                // when the current candidate is the last.
                var nextCandidate = index + 1 >= sourceCandidates.Count ? null : sourceCandidates[index + 1];
                DateTime? nextCandidateBeginTimestamp =
                    nextCandidate == null
                        ? (DateTime?)null
                        : sampledPoints[nextCandidate.OriginalBeginIndex].Timestamp;

                // A next candidate of another type that starts at most one sample after this end
                // is skipped, and the look-ahead then runs up to the candidate two places ahead,
                // or to the window end when none exists.
                if ( nextCandidate != null && nextCandidate.OriginalBeginIndex <= candidate.OriginalEndIndex + 1
                                           && nextCandidate.EventType != candidate.EventType )
                {
                    //special case when end point of current candidate is near to begin of the next candidate
                    nextCandidate = index + 2 >= sourceCandidates.Count ? null : sourceCandidates[index + 2];
                    nextCandidateBeginTimestamp =
                        nextCandidate == null
                            ? (DateTime?)null
                            : sampledPoints[nextCandidate.OriginalBeginIndex].Timestamp;
                }

                // Counts look-back points whose interval to the candidate's end does not match the
                // candidate's type; for candidates that are not fuelings, the scoring below runs
                // only when this count is positive.
                var beginningInvalidPointCount = 0;
                //collect points in range [BeginPoint.Timestamp - undefined, BeginPoint.Timestamp)
                var beginningPointsForCheck = new List<FuelPoint>( capacity: 60 );
                // Walks backward from the point just before the begin, so the list holds the
                // nearest point first.
                for ( var prevPointIndex = candidate.OriginalBeginIndex - 1; prevPointIndex >= 0; prevPointIndex-- )
                {
                    var prevPoint = sampledPoints[prevPointIndex];
                    // This window is measured from the candidate's end, not its begin, so a long
                    // candidate leaves less room before it.
                    if ( endPoint.Timestamp - prevPoint.Timestamp > maxAnalysisFuelingIntervalLength )
                    {
                        break;
                    }

                    // Points at or before the last accepted candidate's end are never examined.
                    if ( prevCandidateBeginTimestamp.HasValue && prevPoint.Timestamp <= prevCandidateBeginTimestamp.Value )
                    {
                        break;
                    }

                    beginningPointsForCheck.Add( prevPoint );

                    var intervalEventType = CheckFuelInterval( prevPoint, endPoint,
                                                               currentMinFuelVolumeLForCheck,
                                                               minDefuelingVolumeLPerMinute );
                    if ( intervalEventType != candidate.EventType )
                    {
                        beginningInvalidPointCount += 1;
                    }
                }

                // Fuelings are always scored; the invalid count only decides whether other types
                // need scoring.
                if (candidate.EventType == FuelEventType.Fueling)
                {
                    double intervalCoefficient = 1.0;

                    double goodPointsWeight = 0;
                    double badPointsWeight = 0;

                    // Scoring starts at the candidate's begin and steps back through the collected
                    // points.
                    FuelPoint prevPoint = beginPoint;
                    FuelEventType? prevEventType = null;

                    foreach ( var point in beginningPointsForCheck )
                    {
                        var intervalEventType = CheckFuelInterval( point, endPoint,
                            currentMinFuelVolumeLForCheck, minDefuelingVolumeLPerMinute );
                        // Here prevPoint is the later of the two points, so a positive change
                        // means the level rose forward in time; changes within 0.01 L count as no
                        // direction.
                        double volumeChange = prevPoint.VolumeL - point.VolumeL;
                        FuelEventType? currentEventType;
                        if (Math.Abs(volumeChange) <= 0.01)
                        {
                            currentEventType = null;
                        }
                        else
                        {
                            currentEventType = volumeChange > 0 ? FuelEventType.Fueling : FuelEventType.Defueling;
                        }

                        // The weight goes back to 1 whenever the step direction changes, including
                        // a change from or to no direction.
                        if (currentEventType != prevEventType)
                        {
                            intervalCoefficient = 1.0;
                        }
                        prevEventType = currentEventType;

                        // An unclassified interval adds the current weight to the bad side; the
                        // opposite type adds a flat 2; the candidate's own type adds the current
                        // weight to the good side.
                        if (!intervalEventType.HasValue)
                        {
                            badPointsWeight += intervalCoefficient;
                        }
                        else
                        {
                            if (intervalEventType.Value == FuelEventType.Defueling)
                            {
                                badPointsWeight += 2.0;
                            }
                            else
                            {
                                goodPointsWeight += intervalCoefficient;
                            }
                        }

                        prevPoint = point;
                        // Along one slope the weights fall 1, 0.9, 0.81, so three agreeing points
                        // give 2.71 and outweigh one opposite point at 2.
                        intervalCoefficient *= 0.9;
                    }

                    // The candidate is dropped only when the bad weight strictly exceeds the good
                    // weight; a tie keeps it, and so does an empty list, where both weights are 0.
                    if (goodPointsWeight < badPointsWeight)
                    {
                        continue;
                    }
                }
                else if (beginningInvalidPointCount > 0)
                {
                    // Same scoring for defuelings and any other type, except that an interval
                    // classified as Fueling is the one that costs a flat 2.
                    double intervalCoefficient = 1.0;

                    double goodPointsWeight = 0;
                    double badPointsWeight = 0;

                    FuelPoint prevPoint = beginPoint;
                    FuelEventType? prevEventType = null;
                    foreach ( var point in beginningPointsForCheck )
                    {
                        var intervalEventType = CheckFuelInterval( point, endPoint,
                                                                   currentMinFuelVolumeLForCheck,
                                                                   minDefuelingVolumeLPerMinute );
                        double volumeChange = prevPoint.VolumeL - point.VolumeL;
                        FuelEventType? currentEventType;
                        if (Math.Abs(volumeChange) <= 0.01)
                        {
                            currentEventType = null;
                        }
                        else
                        {
                            currentEventType = volumeChange > 0 ? FuelEventType.Fueling : FuelEventType.Defueling;
                        }

                        if (currentEventType != prevEventType)
                        {
                            intervalCoefficient = 1.0;
                        }
                        prevEventType = currentEventType;

                        if (!intervalEventType.HasValue)
                        {
                            badPointsWeight += intervalCoefficient;
                        }
                        else
                        {
                            if (intervalEventType.Value == FuelEventType.Fueling)
                            {
                                badPointsWeight += 2.0;
                            }
                            else
                            {
                                goodPointsWeight += intervalCoefficient;
                            }
                        }
                        
                        prevPoint = point;
                        intervalCoefficient *= 0.9;
                    }

                    if (goodPointsWeight < badPointsWeight)
                    {
                        continue;
                    }
                }

                // Counts look-ahead points whose interval from the candidate's begin does not
                // match its type; this count gates the non-fueling scoring after the loop.
                var endingInvalidPointCount = 0;
                //collect points in range [EndPoint.Timestamp, EndPoint.Timestamp + undefined)
                var endingPointsForCheck = new List<FuelPoint>( capacity: 60 );
                for ( var nextPointIndex = candidate.OriginalEndIndex + 1; nextPointIndex < sampledPoints.Count; nextPointIndex++ )
                {
                    var nextPoint = sampledPoints[nextPointIndex];
                    // This window is measured from the candidate's begin, so a 10 minute window on
                    // a 7 minute candidate leaves 3 minutes after its end.
                    if ( nextPoint.Timestamp - beginPoint.Timestamp > checkDuration )
                    {
                        break;
                    }

                    // nextCandidateBeginTimestamp is set together with nextCandidate, so it has a
                    // value whenever nextCandidate is not null.
                    if ( nextCandidate != null && nextCandidateBeginTimestamp.Value <= nextPoint.Timestamp )
                    {
                        break;
                    }

                    endingPointsForCheck.Add( nextPoint );

                    var intervalEventType = CheckFuelInterval( beginPoint, nextPoint,
                                                               currentMinFuelVolumeLForCheck,
                                                               minDefuelingVolumeLPerMinute );
                    if ( intervalEventType != candidate.EventType )
                    {
                        endingInvalidPointCount += 1;
                    }
                }

                // Fuelings are always scored after the event too, against a fueling limit lowered
                // by an allowance that can grow with each point.
                if (candidate.EventType == FuelEventType.Fueling)
                {
                    double intervalCoefficient = 1.0;

                    double badPointsWeight = 0;
                    double goodPointsWeight = 0;

                    FuelPoint prevPoint = beginPoint;
                    FuelEventType? prevEventType = null;
                    // Allowance in litres, one resampling interval at the minimum defueling rate
                    // per counted point.
                    double intervalSpentVolumeL = 0;
                    foreach ( var point in endingPointsForCheck )
                    {
                        // Small fuelings get no allowance and are judged on the plain threshold.
                        if (!isFuelingVolumeSmall)
                        {
                            if (settings.UseSpecialRulesWhenMotorOff)
                            {
                                // Finds the motor period that covers this point, searching from
                                // the shared cursor without moving it; a point in a gap between
                                // periods adds nothing.
                                MotorPeriod? matchedMotorPeriod = null;
                                for (var matchIndex = motorPeriodIndex; matchIndex < motorPeriods.Count; matchIndex++)
                                {
                                    var motorPeriod = motorPeriods[matchIndex];
                                    if (motorPeriod.Period.End < point.Timestamp)
                                    {
                                        continue;
                                    }
                                    if (motorPeriod.Period.Begin > point.Timestamp)
                                    {
                                        break;
                                    }

                                    matchedMotorPeriod = motorPeriod;
                                    break;
                                }

                                if ( matchedMotorPeriod.HasValue )
                                {
                                    if (matchedMotorPeriod.Value.IsEngineOn == true || matchedMotorPeriod.Value.IsActiveWork == true)
                                    {
                                        // Only points inside a period with the engine on or with
                                        // active work add to the allowance.
                                        intervalSpentVolumeL += parameters.ResamplingInterval.TotalMinutes * minDefuelingVolumeLPerMinute; 
                                    }
                                }
                            }
                            else
                            {
                                // Without the motor-off rules, every collected point adds to the
                                // allowance.
                                intervalSpentVolumeL += parameters.ResamplingInterval.TotalMinutes * minDefuelingVolumeLPerMinute;
                            }
                        }

                        // With a 1 minute resampling interval and 0.5 L per minute, three points
                        // give 1.5 L. At 3 minutes from the begin and a 2 L per minute threshold,
                        // a rise above 6 minus 1.5, that is 4.5 L, counts as Fueling.
                        var intervalEventType = CheckFuelInterval( beginPoint, point,
                                                                   currentMinFuelVolumeLForCheck,
                                                                   minDefuelingVolumeLPerMinute,
                                                                   intervalSpentVolumeL );
                        // Here the change is taken forward in time directly, as the point minus
                        // the earlier point.
                        double volumeChange = point.VolumeL - prevPoint.VolumeL;
                        FuelEventType? currentEventType;
                        if (Math.Abs(volumeChange) <= 0.01)
                        {
                            currentEventType = null;
                        }
                        else
                        {
                            currentEventType = volumeChange > 0 ? FuelEventType.Fueling : FuelEventType.Defueling;
                        }

                        if (currentEventType != prevEventType)
                        {
                            intervalCoefficient = 1.0;
                        }
                        prevEventType = currentEventType;

                        if (!intervalEventType.HasValue)
                        {
                            badPointsWeight += intervalCoefficient;
                        }
                        else
                        {
                            if (intervalEventType.Value == FuelEventType.Defueling)
                            {
                                badPointsWeight += 2.0;
                            }
                            else
                            {
                                goodPointsWeight += intervalCoefficient;
                            }
                        }
                        prevPoint = point;
                        intervalCoefficient *= 0.9;
                    }

                    if (goodPointsWeight < badPointsWeight)
                    {
                        continue;
                    }
                }
                else if (endingInvalidPointCount > 0)
                {
                    // Defuelings and other types are scored after the event only when some
                    // look-ahead point disagreed; they get no allowance, and Fueling is the costly
                    // opposite.
                    double intervalCoefficient = 1.0;

                    double badPointsWeight = 0;
                    double goodPointsWeight = 0;

                    FuelPoint prevPoint = beginPoint;
                    FuelEventType? prevEventType = null;
                    foreach ( var point in endingPointsForCheck )
                    {
                        var intervalEventType = CheckFuelInterval( beginPoint, point,
                            currentMinFuelVolumeLForCheck, minDefuelingVolumeLPerMinute );
                        double volumeChange = point.VolumeL - prevPoint.VolumeL;
                        FuelEventType? currentEventType;
                        if (Math.Abs(volumeChange) <= 0.01)
                        {
                            currentEventType = null;
                        }
                        else
                        {
                            currentEventType = volumeChange > 0 ? FuelEventType.Fueling : FuelEventType.Defueling;
                        }

                        if (currentEventType != prevEventType)
                        {
                            intervalCoefficient = 1.0;
                        }
                        prevEventType = currentEventType;

                        if (!intervalEventType.HasValue)
                        {
                            badPointsWeight += intervalCoefficient;
                        }
                        else
                        {
                            if (intervalEventType.Value == FuelEventType.Fueling)
                            {
                                badPointsWeight += 2.0;
                            }
                            else
                            {
                                goodPointsWeight += intervalCoefficient;
                            }
                        }

                        prevPoint = point;
                        intervalCoefficient *= 0.9;
                    }

                    if (goodPointsWeight < badPointsWeight)
                    {
                        continue;
                    }
                }

                // Reached only when none of the scorings that ran dropped the candidate.
                acceptedCandidates.Add( candidate );
            }

            // The raw and sampled points are passed on; only the candidate list is new.
            return new IxvozoV5FuelData( acceptedCandidates, fuelData.RawPoints, fuelData.SampledPoints );
        }

        /// <summary>
        /// Compares the level change between two points with what the given rates allow over their
        /// time span. A rise above minutes times the fueling rate is Fueling, a drop above minutes
        /// times the defueling rate is Defueling, and anything else is null. Over 10 minutes at 0.5
        /// L per minute, a 6 L drop is Defueling and a 4 L drop is null.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private static FuelEventType? CheckFuelInterval( FuelPoint beginPoint, FuelPoint endPoint,
                                                         double minFuelingVolumeLPerMinute,
                                                         double minDefuelingVolumeLPerMinute )
        {
            var volumeDiff = endPoint.VolumeL - beginPoint.VolumeL;
            // An unchanged level gives null before any rate is applied.
            if ( Math.Abs( volumeDiff - 0.0 ) < double.Epsilon )
            {
                return null;
            }

            var tickDiff = ( endPoint.Timestamp - beginPoint.Timestamp ).TotalMinutes;
            if ( volumeDiff > 0 )
            {
                var limitedVolume = tickDiff * minFuelingVolumeLPerMinute;
                if ( Math.Abs( volumeDiff ) > limitedVolume )
                {
                    return FuelEventType.Fueling;
                }
            }
            else if ( volumeDiff < 0 )
            {
                var limitedVolume = tickDiff * minDefuelingVolumeLPerMinute;
                if ( Math.Abs( volumeDiff ) > limitedVolume )
                {
                    return FuelEventType.Defueling;
                }
            }

            return null;
        }

        /// <summary>
        /// Same classification, except that accumulatedSpentVolumeL is subtracted from the fueling
        /// limit only; drops are judged as before.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private static FuelEventType? CheckFuelInterval( FuelPoint beginPoint, FuelPoint endPoint,
                                                         double minFuelingVolumeLPerMinute,
                                                         double minDefuelingVolumeLPerMinute,
                                                         double accumulatedSpentVolumeL )
        {
            var volumeDiff = endPoint.VolumeL - beginPoint.VolumeL;
            if ( Math.Abs( volumeDiff - 0.0 ) < double.Epsilon )
            {
                return null;
            }

            var tickDiff = ( endPoint.Timestamp - beginPoint.Timestamp ).TotalMinutes;
            if ( volumeDiff > 0 )
            {
                // When the allowance exceeds minutes times the rate, the limit turns negative and
                // any rise counts as Fueling.
                var limitedVolume = tickDiff * minFuelingVolumeLPerMinute - accumulatedSpentVolumeL;
                if ( Math.Abs( volumeDiff ) > limitedVolume )
                {
                    return FuelEventType.Fueling;
                }
            }
            else if ( volumeDiff < 0 )
            {
                var limitedVolume = tickDiff * minDefuelingVolumeLPerMinute;
                if ( Math.Abs( volumeDiff ) > limitedVolume )
                {
                    return FuelEventType.Defueling;
                }
            }

            return null;
        }
    }
}
