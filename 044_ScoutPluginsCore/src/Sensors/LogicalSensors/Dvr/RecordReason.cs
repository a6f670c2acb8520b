namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// Перечисление причин записи ответа сервера DVR
    /// </summary>
    public enum RecordReason : byte
    {
        /// <summary>
        /// Причина записи не указана
        /// </summary>
        None = 0,

        /// <summary>
        /// Причина записи - команда с сервера
        /// </summary>
        OnRequest,

        /// <summary>
        /// Причина записи - резкий разгон машины
        /// </summary>
        Acceleration,

        /// <summary>
        /// Причина записи - резкое торможение машины
        /// </summary>
        Braking,

        /// <summary>
        /// Причина записи - резкий поворот машины
        /// </summary>
        Turn,

        /// <summary>
        /// Причина записи - резкое вертикальное ускорение
        /// </summary>
        HittingSuspension,

        /// <summary>
        /// Причина записи - повышеная скорость
        /// </summary>
        ExceededCriticalSpeed,

        /// <summary>
        /// Причина записи - прекращение повышенной скорости
        /// </summary>
        AbortingCriticalSpeed,

        /// <summary>
        /// Причина записи - авария
        /// </summary>
        Accident,

        /// <summary>
        /// Причина записи - движение без пристегнутого ремня безопаности водителя
        /// Скорость меньше 20 кмч.
        /// Событие формируется в эталоне
        /// </summary>
        MoveWithNotFastenedSeatBelt,

        /// <summary>
        /// Причина записи - Старт видеозаписи по приоритетной камере
        /// </summary>
        StartRecordingCamera,

        /// <summary>
        /// Причина записи - нажата кнопка тревога на БД
        /// </summary>
        AlarmButton,

        /// <summary>
        /// Причина записи - окончание времени записи
        /// </summary>
        Timeout,

        /// <summary>
        /// Причина записи - открытие крышки датчика
        /// </summary>
        SabotageCameraClosed,

        /// <summary>
        /// Причина записи - замечено отсутствие ремня безопасности
        /// </summary>
        SeatbeltNotFastened,

        /// <summary>
        /// Причина записи - водитель не найден
        /// </summary>
        DriverNotFound,

        /// <summary>
        /// Причина записи - голова не найдена
        /// </summary>
        HeadNotFound,

        /// <summary>
        /// Причина записи - Сигарета в руке
        /// </summary>
        CigaretteInHand,

        /// <summary>
        /// Причина записи - Сигарета у головы
        /// </summary>
        CigaretteNearHead,

        /// <summary>
        /// Причина записи - Телефон в руке
        /// </summary>
        PhoneInHand,

        /// <summary>
        /// Причина записи - Телефон у головы
        /// </summary>
        PhoneNearHead,

        /// <summary>
        /// Причина записи - Еда в руке
        /// </summary>
        FoodInHand,

        /// <summary>
        /// Причина записи - Еда у головы
        /// </summary>
        FoodNearHead,

        /// <summary>
        /// Причина записи - Рука у головы
        /// </summary>
        HandNearHead,

        /// <summary>
        /// Причина записи - Голова смотрит вниз
        /// </summary>
        HeadDown,

        /// <summary>
        /// Причина записи - Голова смотрит вверх
        /// </summary>
        HeadUp,

        /// <summary>
        /// Причина записи - Голова смотрит влево
        /// </summary>
        HeadLeft,

        /// <summary>
        /// Причина записи - Голова смотрит вправо
        /// </summary>
        HeadRight,

        /// <summary>
        /// Причина записи - Глаза не найдены
        /// </summary>
        EyesNotFound,

        /// <summary>
        /// Причина записи - глаза закрыты
        /// </summary>
        EyesClosed,

        /// <summary>
        /// Причина записи - глаза статус неизвестен
        /// </summary>
        EyesUnknown,

        /// <summary>
        /// Причина записи - не валидные углы
        /// </summary>
        AnglesNotValid,

        /// <summary>
        /// Причина записи - открытие крышки статического детектора.
        /// </summary>
        SabotageStaticDetector,

        /// <summary>
        /// Причина записи - Статус ремня безопасности неизвестен.
        /// </summary>
        AnalyticsSeatbeltUnknown
    }
}
