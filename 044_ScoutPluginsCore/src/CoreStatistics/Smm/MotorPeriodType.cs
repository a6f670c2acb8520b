namespace Scout.Plugins.Core.CoreStatistics.Smm
{
    /// <summary>
    /// Codes are not grouped by meaning. Break (0x07) sits between parking codes and IdleMovement
    /// (0x08), so a numeric range does not tell movement from parking. Unknown is 0 and is the
    /// default.
    /// </summary>
    public enum MotorPeriodType : byte
    {
        Unknown              = 0x00, // Статус не определен (в худшем случае можно записать без работы двигателя)
        Movement             = 0x01, // Движение на ходу
        ActiveWorkMovement   = 0x02, // Активная работа автомобиля при движении на ходу
        TralMovement         = 0x03, // Репетиторные выезды на ходу
        Parking              = 0x04, // Стоянка
        IdleParking          = 0x05, // Простои на месте
        ActiveWorkParking    = 0x06, // Активная работа автомобиля на месте
        Break                = 0x07,  // Разрыв
        IdleMovement         = 0x08,  // Простои в движении
        NoData               = 0x09,
        StableSpeedMovement  = 0x0A, // movement at a steady speed, coloured as movement
        Tracking             = 0x0B
    }
}
