/*
 * Finds sample-to-sample intervals where the fuel volume rises or falls faster than a per-minute
 * threshold, and merges runs of same-type intervals into fueling or defueling candidates given as
 * begin and end indexes into the sampled points. Detect walks adjacent point pairs and, when
 * engine-off rules are enabled, looks up engine state for each pair from the track's motor
 * periods. It passes that state to CheckFuelInterval, which classifies the pair. A drop while the
 * engine is off is judged against a fixed 0.1 L per minute instead of the configured defueling
 * rate.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;


namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Detectors {
    internal sealed class MotorModesAwareDetector : IIxvozoCandidateDetectionAlgorithm {
        public IReadOnlyList<IxvozoV5FuelEventCandidate> Detect(
                IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData,
                IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings,
                IxvozoV5CandidateParameters candidateParameters) {
            var points = fuelData.SampledPoints;
            var minFuelingVolumeLPerMinute = candidateParameters.MinFuelingVolumeLPerMinute;
            var minDefuelingVolumeLPerMinute = candidateParameters.MinDefuelingVolumeLPerMinute;

            var candidates = new List<IxvozoV5FuelEventCandidate>();

            IxvozoV5FuelEventCandidate currentCandidate = null;
            // The motor period cursor is kept across loop iterations and never reset, so the
            // periods are scanned once, forward only, and must be in time order for the lookup to
            // match.
            int i = 0;
            var motorPeriods = trackData.MotorPeriods ?? new MotorPeriod[0];
            // With fewer than two sampled points the loop never runs and an empty list is
            // returned.
            for (int j = 1; j < points.Count; j++) {
                var beginPoint = points[j-1];
                var endPoint = points[j];

                // The engine counts as on unless one period covers the whole interval, beginning
                // at or before its begin timestamp and ending at or after its end; a null
                // IsEngineOn on that period counts as off.
                bool isMotorOn = true;
                if (parameters.UseSpecialRulesWhenMotorOff) {
                    for (; i < motorPeriods.Count; i++) {
                        var motorPeriod = motorPeriods[i];
                        if (motorPeriod.Period.End <= beginPoint.Timestamp) {
                            continue;
                        }
                        // Breaking without advancing keeps a later-starting period available for
                        // the next interval.
                        if (motorPeriod.Period.Begin > beginPoint.Timestamp) {
                            break;
                        }
                        if (motorPeriod.Period.End >= endPoint.Timestamp) {
                            isMotorOn = motorPeriod.IsEngineOn ?? false;
                            break;
                        }
                    }
                }

                var candidateEventType = CheckFuelInterval(beginPoint, endPoint,
                    minFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, isMotorOn);
                if ((candidateEventType == null) && (currentCandidate == null)) {
                    continue;
                }

                // Candidates are added to the list when created, so later index changes show up in
                // the returned result; here the end already equals j-1 from the previous step.
                if (candidateEventType == null) {
                    currentCandidate.OriginalEndIndex = j-1;
                    currentCandidate = null;
                } else if (currentCandidate == null) {
                    currentCandidate = new IxvozoV5FuelEventCandidate {
                        EventType = candidateEventType.Value, OriginalBeginIndex = j-1, OriginalEndIndex = j
                    };
                    candidates.Add(currentCandidate);
                } else if (currentCandidate.EventType != candidateEventType.Value) {
                    currentCandidate.OriginalEndIndex = j-1;
                    currentCandidate = new IxvozoV5FuelEventCandidate {
                        EventType = candidateEventType.Value, OriginalBeginIndex = j-1, OriginalEndIndex = j
                    };
                    candidates.Add(currentCandidate);
                } else {
                    // Example: volumes 10, 20, 30, 30 one minute apart with a 5 L/min fueling
                    // threshold give one Fueling candidate spanning indexes 0..2, and the flat
                    // last pair closes it.
                    currentCandidate.OriginalEndIndex = j;
                }
            }

            return candidates;
        }

        private static FuelEventType? CheckFuelInterval(FuelPoint beginPoint, FuelPoint endPoint,
                double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute, bool isMotorOn) {
            var deltaVolume = endPoint.VolumeL - beginPoint.VolumeL;
            // Only an exact zero is below double.Epsilon, so any nonzero change goes on to the
            // rate checks.
            if (Math.Abs(deltaVolume - 0.0) < double.Epsilon) {
                return null;
            }

            var minutesPassed = (endPoint.Timestamp - beginPoint.Timestamp).TotalMinutes;
            if (deltaVolume > 0.0) {
                var minVolume = minutesPassed * minFuelingVolumeLPerMinute;
                // The comparison is strict, so a change exactly equal to the threshold is not an
                // event.
                if (!(Math.Abs(deltaVolume) > minVolume)) {
                    return null;
                }
                return FuelEventType.Fueling;
            }

            if (deltaVolume < 0.0) {
                // Example: a 0.3 L drop over 2 minutes with the engine off is compared with 0.2
                // and classified as Defueling.
                var minVolume = isMotorOn
                    ? minutesPassed * minDefuelingVolumeLPerMinute
                    : (minutesPassed * 0.1);
                if (!(Math.Abs(deltaVolume) > minVolume)) {
                    return null;
                }
                return FuelEventType.Defueling;
            }

            // Reached only when deltaVolume is NaN.
            return null;
        }
    }
}
