namespace Scout.Plugins.Core.Operands
{
    public static class SensorOperand
    {
        /// <summary>
        /// Column id of a sensor column from its sensor type ({0}) and number ({1}), the same key
        /// the grid profiles editor gives the sensor columns it adds.
        /// </summary>
        public const string SensorOperandFormat = "Sensor{0}_{1}";
    }
}
