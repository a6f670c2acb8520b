namespace Scout.Plugins.Core.Sensors.LogicalSensors.ErrorDut
{
    /// <summary>
    /// The values are implicit, starting at 0 in declaration order. Reordering or inserting members
    /// changes every code after that point.
    /// </summary>
    public enum ErrorDutSensorType : byte
    {
        Rs485Error,
        AnalogMeasuringPartError,
        FrequencyOutputError,               // Ошибка выхода частотного сигнала
        InternalTemperatureSensorError,     // Неисправность внутреннего датчика температуры
        AbsencePowerFromExternalElectromagneticField, // Отсутствие питания от внешнего электромагнитного поля
        AbsenceMainExternalPowerSupply                // Отсутствие внешнего основного питания.
    }
}
