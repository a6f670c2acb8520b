/*
 * Ties each fuel event candidate to a parking period of the track by its end time, and drops
 * unaligned fueling or defueling events when the settings ignore them at move. A shared offset
 * into the track periods only moves forward, so each event's search resumes where the previous one
 * stopped; this relies on candidates and periods being in time order. Aligned events get a
 * ParkingAlignedTimestamp, every kept event gets EndIndex reset to OriginalEndIndex, and
 * candidates are changed in place.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters;

/// <summary>
///     Align events on track info. For events outside track period or on break (ignored rows) filter threshold is
///     considered.
/// </summary>
internal sealed class ParkingCandidateFilter : IIxvozoFuelFilter
{
    public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData,
        IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
    {
        IReadOnlyList<FuelPoint> points = fuelData.SampledPoints;
        IReadOnlyList<TrackPeriod> trackPeriods = trackData.TrackPeriods;
        IReadOnlyList<IxvozoV5FuelEventCandidate> candidates = fuelData.Candidates;
        TimeSpan minParkingDuration = settings.MinParkingDuration;
        var useBreakCorrection = settings.UseBreakCorrection;
        bool ignoreFueling = settings.IgnoreFuelingAtMove;
        bool ignoreDefueling = settings.IgnoreDefuelingAtMove;
        var filtered = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
        TrackPeriod? candidate = null;
        var offset = 0;
        foreach (IxvozoV5FuelEventCandidate @event in candidates)
        {
            FuelPoint endPoint = points[@event.OriginalEndIndex];
            DateTime endTimestamp = endPoint.Timestamp;

            // Looking for available parking.
            for (var i = offset; i < trackPeriods.Count; i++)
            {
                TrackPeriod period = trackPeriods[i];
                // && binds tighter than ||, so this accepts any Parking period, or a Break period
                // only when break correction is off.
                if (period.Type == TrackPeriodType.Parking || period.Type == TrackPeriodType.Break && !useBreakCorrection)
                {
                    offset = i;
                    DateTimeRange range = period.Period;
                    // Periods shorter than MinParkingDuration are passed over but still move the
                    // offset.
                    if (range.Duration >= minParkingDuration)
                    {
                        if (range.Begin > endTimestamp)
                        {
                            break;
                        }

                        // An event matches when it ends inside the period or up to
                        // LocationCorrectionInterval after the period's end, and the last match
                        // found in the scan wins.
                        if (endTimestamp >= range.Begin && range.End + IxvozoV5Constants.LocationCorrectionInterval >= endTimestamp)
                        {
                            candidate = period;
                        }

                        // If the actual period range is bigger then event, there is no more calculation.
                        if (range.End >= endTimestamp)
                        {
                            break;
                        }
                    }
                }

                // If there is no more available parking, left over parking is ignored.
                if (candidate != null && period.Period.End >= endTimestamp)
                {
                    break;
                }
            }

            // If an event is not aligned to parking, it may be ignored.
            if (candidate != null)
            {
                DateTimeRange candidateRange = candidate.Value.Period;
                // With parking from 10:00 to 10:30 and an event ending at 10:31 inside the
                // correction interval, the aligned time is 10:30; an event ending within the
                // period keeps its own end time.
                if (candidateRange.End < endTimestamp)
                {
                    @event.ParkingAlignedTimestamp = candidateRange.End;
                }
                else
                {
                    @event.ParkingAlignedTimestamp = endPoint.Timestamp;
                }
            }
            else
            {
                // Only events with no matching parking can be dropped here.
                if (@event.EventType == FuelEventType.Fueling && ignoreFueling)
                {
                    continue;
                }

                if (@event.EventType == FuelEventType.Defueling && ignoreDefueling)
                {
                    continue;
                }
            }

            @event.EndIndex = @event.OriginalEndIndex;
            filtered.Add(@event);
            // Cleared so the next event starts its own search without this match.
            candidate = null;
        }

        return new IxvozoV5FuelData(filtered, fuelData.RawPoints, fuelData.SampledPoints);
    }
}
