/*
 * Contract for speed in km/h: the larger of two optional speeds, and average speed from a duration
 * and a mileage.
 */
using System;

namespace Scout.Plugins.Core.Olap.Tools
{
    public interface IOlapSpeedCalculator
    {
        double? MaximumSpeedKmh(double? firstSpeedKmh, double? secondSpeedKmh);
        double? AverageSpeedKmh(TimeSpan duration, double? mileageKm);
    }
}
