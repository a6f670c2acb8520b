namespace Scout.Plugins.Core.Sensors.LogicalSensors.Error
{
    /// <summary>
    /// The byte values identify the terminal fault, so they must stay fixed. Add new faults only at
    /// the end, after 31.
    /// </summary>
    public enum ErrorSensorType : byte
    {
        RealClockError = 0,
        MainMemoryError = 1,
        ReservMemoryError = 2,
        OutputVoltageError = 3,
        BattaryVoltageError = 4,
        NavigationError = 5,
        SystemModemError = 6,
        AccelgageError = 7,
        /// <summary>
        /// The comments kept in Russian on the members below describe the fault each code stands
        /// for.
        /// </summary>
        OpenCaseSensor = 8,           // Сенсор вскрытия корпуса
        PortInputOutputError = 9,   // Неисправность Intercard
        CanError = 10,                // Неисправность приёмо-передатчика CAN интерфейса
        Rs485Error = 11,              // Неисправность микросхемы приёмопередатчика Rs485
        NavigationFixError = 12,      // Потеря фиксации со спутниками
        NavigationAntennaShort = 13,  // КЗ антенны
        ModemConnectError = 14,       // НЕИСПРАВНОСТЬ МОДЕМНОГО МОДУЛЯ ПО СВЯЗИ (не отвечает на запросы по UART) 
        ModemSimCheckError = 15,
        ModemRegistrationError = 16,
        ModemSmsError = 17,
        ModemGprsError = 18,          // Ошибка сети передачи данных (GSM, GPRS, и т.д.) (отказ сети присоединения, нет регистрации в сети)
        ModemServerConnectError = 19, // Ошибка соединения с сервером (нет соединения под GPRS с сервером)
        ExtPwrShortError = 20,
        OnewWireShortError = 21,      // НЕИСПРАВНОСТЬ ДАТЧИКОВ ТЕМПЕРАТУРЫ ДРУГАЯ ОШИБКА
        ModemInvalidStateError = 22,
        MeashurelogError = 23,        // Ошибка локального хранилища
        /// <summary>
        /// Codes 25 and up follow the same numbering with no gap, so the type is contiguous from 0
        /// to 31.
        /// </summary>
        MeashoreBacktimeError = 24,   // Не определен Active state измерения в текущие последние 24 часа

        SignatureError = 25,         // Ошибка в подписи данных
        GeneralSettingsError = 26,   // Ошибка прочтения общих настроек       
        PortConfigurationError = 27, // Ошибка конфигурации порта
        TemperatureSensorError = 28, // Неисправность внутреннего датчика температуры
        BoardError = 29,             // Неисправность платы
        UsbError = 30,
        WiFiModemError = 31          // Неисправность Wi-Fi модуля
    }
}
