using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The arbitrary sensor formula (parsed once, computed for each message after its variables
    /// are set) and the calibration table that turns a probe reading into a volume.
    /// </summary>
    public class SensorFormulaAndCalibrationTests
    {
        [Fact]
        public void Formula_ComputesWithTheValuesGivenToItsVariables()
        {
            var tree = new AnalogFormulaParser().Parse("([x] + 2) * 3 - [y] / 2");

            var variables = tree.GetVariables();
            variables["x"].Value = 4;
            variables["y"].Value = 10;
            Assert.Equal(13, tree.Calc());

            // A variable without a value makes the whole result unknown.
            variables["y"].Value = null;
            Assert.Null(tree.Calc());
        }

        [Fact]
        public void Formula_OperatorPrecedenceAndFunctions()
        {
            Assert.Equal(14, new AnalogFormulaParser().Parse("2 + 3 * 4").Calc());
            // Function arguments are separated by semicolons.
            Assert.Equal(5, new AnalogFormulaParser().Parse("if(1 > 2; 7; 5)").Calc());
            Assert.Equal(4, new AnalogFormulaParser().Parse("average(2; 6)").Calc());
        }

        [Fact]
        public void Formula_WithAnUnclosedVariableIsRejected()
        {
            var error = Assert.Throws<System.Exception>(() => new AnalogFormulaParser().Parse("[x + 1"));
            Assert.StartsWith("Недопустимый для переменной символ '+'", error.Message);
        }

        [Fact]
        public void CalibrationTable_InterpolatesBetweenItsPointsAndGivesNullOutsideThem()
        {
            // Points given out of order are sorted by their input.
            var table = new CalibrationTable(new[]
            {
                new CalibrationPoint(100, 60),
                new CalibrationPoint(0, 0),
                new CalibrationPoint(50, 40)
            });

            Assert.Equal(20, table.GetInterpolatedValue(25));
            Assert.Equal(50, table.GetInterpolatedValue(75));
            Assert.Equal(60, table.GetInterpolatedValue(100));
            Assert.Null(table.GetInterpolatedValue(-1));
            Assert.Null(table.GetInterpolatedValue(101));
        }

        [Fact]
        public void CalibrationTable_TextFormRoundTrips()
        {
            var table = new CalibrationTable(new[] { new CalibrationPoint(0, 0), new CalibrationPoint(10, 100.5) });
            var copy = new CalibrationTable();
            copy.Deserialize(table.Serialize());

            Assert.Equal(50.25, copy.GetInterpolatedValue(5));
        }
    }
}
