using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Calculation.Mileage;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.NavigationValidation.ParameterRanges;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Which fixes count for a track, the mileage between two of them, and the value ranges a
    /// user types for a parameter ("5;10-20;>=100").
    /// </summary>
    public class NavigationValidationTests
    {
        [Fact]
        public void FixIsAcceptedOnlyWithLocationSatellitesAndSpeedBelowTheMaximum()
        {
            var validator = new NavigationValidator(new NavigationValidationOptions());
            var here = new Location(55.75, 37.62);

            Assert.True(validator.ValidateNavigation(new Navigation(satellitesCount: 4, location: here, speedKmh: 159.9)));
            Assert.False(validator.ValidateNavigation(new Navigation(satellitesCount: 4, location: here, speedKmh: 160)));
            Assert.False(validator.ValidateNavigation(new Navigation(satellitesCount: 3, location: here, speedKmh: 10)));
            Assert.False(validator.ValidateNavigation(new Navigation(satellitesCount: 9, location: here, speedKmh: 10, hardwareValidation: false)));
            Assert.False(validator.ValidateNavigation(new Navigation(satellitesCount: 9, speedKmh: 10)));
            Assert.False(validator.ValidateNavigation(new Navigation(satellitesCount: 9, location: here)));
            // Unset accuracies round like the calculator's defaults: 5 places for coordinates.
            Assert.Equal(new Location(55.12346, 37.00001), validator.NormalizeLocation(new Location(55.123456, 37.000012)));

            // Accuracies the options give replace those defaults.
            var coarse = new NavigationValidator(new NavigationValidationOptions { LocationAccuracyPlacesCount = 3, SpeedKmhAccuracyPlacesCount = 0 });
            Assert.Equal(new Location(55.123, 37.001), coarse.NormalizeLocation(new Location(55.123456, 37.000612)));
            Assert.Equal(60, coarse.NormalizeSpeedKmh(59.6));
        }

        [Fact]
        public void MileageTakesTheClimbIntoAccountOnlyWhenAsked()
        {
            // 0.1° of latitude ≈ 11.132 km; a 2 km climb makes it sqrt(11.132² + 2²) ≈ 11.310 km.
            var from = new Location3D(new Location(60.0, 30.0), 0);
            var to = new Location3D(new Location(60.1, 30.0), 2000);

            Assert.Equal(11.132, new CoreMileageCalculator().CalcMileageKm(from, to), 3);
            Assert.Equal(11.310, new CoreMileageCalculator(new MileageMetadata(3, true)).CalcMileageKm(from, to), 3);
            Assert.Equal(13.333, new CoreMileageCalculator().CalcAverageSpeedKmh(10, System.TimeSpan.FromMinutes(45)));
        }

        [Fact]
        public void RangesMatchAnyOfTheirParts()
        {
            var ranges = new RangesExpressionParser().Parse("5;10-20;;>=100");

            Assert.True(ranges.IsConditionTrue(5));
            Assert.True(ranges.IsConditionTrue(10));
            Assert.True(ranges.IsConditionTrue(20));
            Assert.True(ranges.IsConditionTrue(100));
            Assert.False(ranges.IsConditionTrue(6));
            Assert.False(ranges.IsConditionTrue(99.9));
            Assert.Null(new RangesExpressionParser().Parse(" "));
        }

        [Theory]
        [InlineData("20-10", "В выражении '20-10' начало больше конца")]
        [InlineData("1,5", "Недопустимое выражение: '1,5'")]
        [InlineData("=5", "Недопустимое выражение: '=5'")]
        [InlineData(">x", "Недопустимое выражение: '>x'")]
        public void MalformedRangesAreRefusedWithAMessage(string expression, string message)
        {
            Assert.Null(new RangesExpressionParser().TryParse(expression, out var error));
            Assert.Equal(message, error);
        }
    }
}
