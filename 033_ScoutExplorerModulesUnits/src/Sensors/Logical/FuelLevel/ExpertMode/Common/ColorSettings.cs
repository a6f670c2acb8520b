/*
 * Fixed chart colours for the fuel expert-mode views, each exposed as a read-only instance
 * property. Most properties return a predefined `Colors` member on every read. Only the two
 * defueling colours are built from explicit channel values, once, in the static constructor, and
 * are shared by all instances. Several properties return the same colour, so those categories
 * cannot be told apart by colour alone.
 */
using System.Windows.Media;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    internal class ColorSettings
    {
        public Color RawFuelColor
        {
            get { return Colors.Gray; }
        }

        /// <summary>
        /// Same colour as `BreakColor`, `MotorBreakColor` and `BreakClusterColor`.
        /// </summary>
        public Color DisallowingColor
        {
            get { return Colors.Salmon; }
        }

        public Color IxvozoFuelColor
        {
            get { return Colors.CornflowerBlue; }
        }

        public Color FuelingColor
        {
            get { return Colors.ForestGreen; }
        }

        /// <summary>
        /// Цвет кандидата в сливы (оранжевый)
        /// </summary>
        public Color DefuelingCandidateColor
        {
            get { return _defuelingCandidateColor; }
        }

        /// <summary>
        /// Цвет мест слива в комбинации с другими событиями (красный)
        /// </summary>
        public Color DefuelingEventColor
        {
            get { return _defuelingEventColor; }
        }

        /// <summary>
        /// Тёмно-зелёный
        /// </summary>
        public Color MovementColor
        {
            // Identical to `MotorMovementColor`.
            get { return Colors.DarkSeaGreen; }
        }

        public Color ParkingColor
        {
            get { return Colors.PaleGoldenrod; }
        }

        public Color BreakColor
        {
            get { return Colors.Salmon; }
        }

        public Color MotorMovementColor
        {
            get { return Colors.DarkSeaGreen; }
        }

        /// <summary>
        /// Fuel:moveToWork
        /// </summary>
        public Color MotorWorkloadMovementColor
        {
            // Same colour as `MotorWorkloadParkingColor`, so workload while moving and while
            // parked look the same.
            get { return Colors.Magenta; }
        }

        public Color MotorTralMovementColor
        {
            get { return Colors.LightGreen; }
        }

        public Color MotorParkingColor
        {
            get { return Colors.Gold; }
        }

        public Color MotorIdleParkingColor
        {
            get { return Colors.Goldenrod; }
        }

        public Color MotorWorkloadParkingColor
        {
            get { return Colors.Magenta; }
        }

        public Color MotorBreakColor
        {
            get { return Colors.Salmon; }
        }

        public Color MovementClusterColor
        {
            get { return Colors.OliveDrab; }
        }

        public Color ParkingClusterColor
        {
            get { return Colors.Khaki; }
        }

        public Color BreakClusterColor
        {
            get { return Colors.Salmon; }
        }

        public Color UnknownColor
        {
            get { return Colors.LightGray; }
        }

        /// <summary>
        /// Runs once before the first instance is created, so the static readonly fields are set
        /// before any getter reads them.
        /// </summary>
        static ColorSettings()
        {
            // Only R, G and B are assigned in the initializer; any channel left out keeps its
            // default value of zero.
            _defuelingCandidateColor = new Color
            {
                R = byte.MaxValue,
                G = 153,
                B = 51,
            };
            _defuelingEventColor = new Color
            {
                R = byte.MaxValue,
                G = 0,
                B = 0
            };
        }

        /// <summary>
        /// Static readonly fields hold the two colours built in code; every `ColorSettings`
        /// instance returns these same values.
        /// </summary>
        private static readonly Color _defuelingCandidateColor;
        private static readonly Color _defuelingEventColor;

    }
}
