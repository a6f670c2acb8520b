namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Sensor data kind stored as ushort. Regular codes run from 0x00 to 0x9A, with 0x98 unused.
    /// Retranslated kinds and Off take the top values 0xFFFB to 0xFFFF. Declaration order is not
    /// numeric order, so check both ranges for an existing code before adding one. Multi is 0 and
    /// is the default.
    /// </summary>
    public enum DeviceSensorDataType : ushort
    {
        /// <summary>
        /// Multi is 0, so an uninitialised value reads as a container of other kinds, not as "no
        /// data". Use NoData or Off for that.
        /// </summary>
        Multi                 = 0x00, //тип содержит внутри другие тилы
        DiscreteState         = 0x01, //логическое значение датчика
        Frequency             = 0x02, //частота
        Voltage               = 0x03, //напряжение
        Count                 = 0x04, //счетчик
        PulseWithModulation   = 0x05, //ШИМ
        FuelLevel             = 0x06, //данные об уровне топлива
        Navigation            = 0x07, //данные от gps. время, координаты, скорость, курс, кол-во спутников
        FRT                   = 0x08, //Абстрактное значение в диапазоне
        EngineSpeed           = 0x09, //обороты двигателя
        Temperature           = 0x0A, //температура
        MovingState           = 0x0B, //состояние (ходьба/бег и т.п) пешехода
        TripState             = 0x0C, //состояние поездки
        TyreState             = 0x0D,
        PRS                   = 0x0E, //данные от датчиков прессуры в шинах
        Alarm                 = 0x0F, //тревога
        EngineMoveTime        = 0x10, //продолжительность времени движения двигателя
        EngineStopTime        = 0x11, //продолжительность времени неподвижного двигателя
        ParkTime              = 0x12, //продолжительность времени стоянки
        OpenCase              = 0x13, //открытие корпуса(для 5000)
        ModemState            = 0x14, //состояние модема
        Ignition              = 0x15, //зажигание
        Acceleration          = 0x16, //ускорение
        MechanismPositionState= 0x17, // У Air Suspension
        MechanismMoveState    = 0x18, // Transmission State (UniMonitoring)
        TotalFuelRate         = 0x19, //сумарный расход топлива
        TotalEngineTime       = 0x1A, //моточасы
        AxelWeight            = 0x1B, //вес тягача
        TrailerWeight         = 0x1C, //вес тралера
        CargoWeight           = 0x1D, //вес груза
        TotalRun              = 0x1E, //сумарный пробег
        DiscreteSensors       = 0x1F, //состояния дискретных входов в виде битовых флагов
        CreationReasone       = 0x20, //причина формирования сообщения
        PowerState            = 0x21, //питание от аккумулятора или напряжение питания устройства
        VoltageEx             = 0x22, //расширенные данные по напряжению (viatech)
        FrequencyEx           = 0x23, //расширенные данные о частоте (viatech)
        CountEx               = 0x24, //расширенные данные по счетчикам (viatech)
        Altitude              = 0x25, //высота над уровнем моря
        FuelRateEx            = 0x26, //расширенные данные о расходе топлива из CAN (viatech)
        StateFlags            = 0x27, //битовые флаги состояний
        DiscreteOutputState   = 0x28, //состояния выходов блока (viatech)
        VoltageOutputState    = 0x29, //состояния выходов по напряжению (viatech)
        DateTime              = 0x2A, //дата и время
        Current               = 0x2B, //ток
        RetransmitData        = 0x2C, //настройки ретрансляции
        Sms                   = 0x2D, //данные СМС
        VoiceCallData         = 0x2E, //данные о входящем или исходящем звонке
        /// <summary>
        /// NoData is a real message kind with code 0x2F. It is distinct from Off (0xFFFF) and from
        /// the default value Multi.
        /// </summary>
        NoData                = 0x2F, //нет данных от устройства (включен фильтр без ТГБ, а данные пришли без координат)
        ErrorState            = 0x30,  //Сообщение с кодом ошибки.
        IdData                = 0x31,  //данные идентификации
        Status                = 0x32,  //Статус считывателя идентификации
        TextMessage           = 0x33,  //Сообщение в режиме парктроника
        AccelBrake            = 0x34,  //ускорение или замедление
        VibrationLevel        = 0x35,  //уровень вибрации
        PowerStatus           = 0x36,  //состояние питания
        Density               = 0x37,  //Данные плотности жидкости
        GapWeight             = 0x38,  //вес бензовоза без нефтепродуктов
        TahoState             = 0x39,  //состояние сигнализации от авторизованного тахографа
        EgtsCreateReason      = 0x3A,  //Причина формирования сообщения ЕГТС
        EgtsAccelData         = 0x3B,  //Данные по к/ф ускорения ЕГТС
        DimmerState           = 0x3C,  //Состояние доп. проблескового маячка
        BeamHeadlightsState   = 0x3D,  //Состояние ближнего света фар
        SeatBeltState         = 0x3E,  //Состояние ремня безопасности        
        CrashSensor           = 0x3F,  //Авария        
        CrashSensorData       = 0x40,  //Данные авария
        OpenAdditionalCase    = 0x41,  //Открытия дополнительного корпуса
        IdFueler              = 0x42,  //Данные о оборудовании ЗБК (ID ТРК, запорной арматуры и т.д.)
        AccelToSide           = 0x43,  //Бок. Ускорения
        CrashSensorState      = 0x44,  //Состояние датчиков удара
        EmergencyCallButton   = 0x45,  //Состояние кнопки экстренного вызова
        ExternalAudioSwitch   = 0x46,  //Внешнее аудио
        AngularSpeed          = 0x47,  //Угловая скорость
        VLT_ACC               = 0x48,  //Данные аккумулятора по CAN
        VLT_SUP               = 0x49,  // Данные питания по CAN
        LevelGauge            = 0x4A,  // Датчик уровня
        NetworkNumberDut      = 0x4B,  // Информация от внешнего счетчика
        AccidentGost          = 0x4C,  // Сообщение о ДТП (ГОСТ 33464)
        SmartCardState        = 0x4D,  // Состояние смарткарты
        NavigationMileage     = 0x4E,  // Пробег по навигации
        TestInformation       = 0x4F,  //Информация о тестировании
        VehicleSpeed          = 0x50,  //Скорость по навигации
        FCW                   = 0x51,  //Маневрирование на слишком близкой дистанции до впереди идущего ТС (Forward Collision Warning) МСП
        PCW                   = 0x52,  //Возможность падения человека (Pedestrian in Colision Warning) ФКС
        UFCW                  = 0x53,  //Находится на предельно близком расстоянии в полосе движения ТС (Ultra Forward Collision Warning) ОФКС
        LDW                   = 0x54,  //Выезд за пределы полосы движения (Line Departure Warning) ВПП
        HMW                   = 0x55,  //Маневрирование на близком расстоянии от других ТС (Headway Monitoring Warning) ОДД                       
        Brakes                = 0x56,  //Торможение                      
        LeftSignal            = 0x57,  //Поворот влево          
        RightSignal           = 0x58,  //Поворот вправо        
        Wipers                = 0x59,  //Включение стеклоочистителей на максимальную скорость 
        LLSSensorTagEGTS      = 0x5A,  //Высота калибровки ДУТ 
        BaseStationId         = 0x5B,  //Информация о базовых станциях
        CurrentStateFlags     = 0x5C,  //Признаки текущего состояния
        CheckEngine           = 0x5D,  //Чек двигателя
        AccelZ                = 0x5E,  //Данные вертикального ускорения
        CellState             = 0x5F,  //Состояние отсеков
        BeaconState           = 0x60,  //Состояние сигнального маячка
        VibrationLevelEx      = 0x61,  //Уровень вибрации расширенный
        Strike3D              = 0x62,  //Данные датчика удара
        HeadwayMeasurement    = 0x63,  //Данные системы контроля дистанции между транспортными средствами
        ElectronicSealState   = 0x64,  //Состояние электронной пломбы
        OpeningAngle          = 0x65,  //Данные о угле открывания
        BattaryPercentage     = 0x66,  //Процент заряда устройства
        InductionValue        = 0x67,  //Показания индукционного счетчика
        DvrModuleState        = 0x68,  //Состояние матрицы
        CamState              = 0x69,  //Наличие карты в считывателе
        CamTamper             = 0x6A,  //Считыватель закрыт
        IQFreezeError         = 0x6B,  //Индикатор неисправности
        IQFreezeState         = 0x6C,  //Состояние cистемы заморозки IQFreeze
        DSSDebugData          = 0x6D,  //Отладочные Данные ДСС
        CurExt                = 0x6E,  //Расширенный Токовый датчик
        OBD2Errors            = 0x6F,  //Ошибки OBD II
        PTO                   = 0x70,  //Состояние pto из CAN
        VIN                   = 0x71,  //VIN
        IdAttachments         = 0x72,  //Данные об оборудовании навесок ЗБК
        CraneLoadRadius       = 0x73,  //Текущий вылет стрелы и рассчитанное значение веса поднимаемого груза
        CraneBoomAngle        = 0x74,  //Угол наклона стрелы и координаты конца стрелы
        GeofenceLocation      = 0x75,  // Информация о местоположения относительно гео-забора
        XDop                  = 0x76, // X-dop
        SpeedViolation        = 0x77, // Данные о превышении скорости
        SpeedViolationDebug   = 0x78, // Данные о превышении скорости
        TemperatureExt        = 0x79, //Расширенные данные о температуре
        DoorState             = 0x7A, //Состояние двери
        IqFreezeSysState      = 0x7B, //Состояние системы iQFREEZE
        IqFreezeCompressor    = 0x7C, //Состояние компрессора системы  iQFREEZE
        DriverActivity        = 0x7D, //Данные о деятельности водителя
        FileInformation       = 0x7E, //Информация о файлах для скачивания
        AccelExceeding        = 0x7F, // Информация о превышении значения ускорения                                
        NavigationDataAux     = 0x80, //Данные навигационной подсистемы         
        Hit                   = 0x81, // Информация об ударе устройства
          
        /// <summary>
        /// This block sits at the top of the ushort range, between 0x81 and 0x82 in the source but
        /// far above them in value. New regular codes continue from 0x9A, not from here.
        /// </summary>
        /// <summary>
        /// Node (server) service data; placed below LbsInfo in this service block.
        /// </summary>
        NodeMetadata          = 0xFFF9,
        NodeControllerState   = 0xFFFA,
        LbsInfo               = 0xFFFB,// информация
        /// <summary>
        /// Per the member comment, the value packs input code times 100 plus state. For example,
        /// input 3 with state 1 gives 301.
        /// </summary>
        RetranslatedDigital   = 0xFFFC,// один из дискретных входе (код_входа*100 + состояние)
        /// <summary>
        /// Per the member comment, the value is (input code + type code) times 100 plus the value.
        /// For example, input 2, type 5 and value 40 give 740.
        /// </summary>
        RetranslatedAnalog    = 0xFFFD,// данные аналогового входа ((код_входа + код_типа)*100 + значение)
        RetranslatedDiscrete  = 0xFFFE,// данные дискретного входа ((код_входа + код_типа)*100 + состояние)
        /// <summary>
        /// Regular numbering resumes here at 0x82, after the high-range block declared above it.
        /// </summary>
        DutErr                = 0x82, // Ошибки дата юнитов
        Power                 = 0x83, // Состояние питания
        DisplayUnit           = 0x84, // Параметры дисплея
        DMS                   = 0x85, // Контроль утомления и отвлечения водителя
        ReverseGear           = 0x86, // Реверс
        SimpleId              = 0x87, // Данные идентификации в кратком формате
        FuelRate              = 0x88, // Расход топлива
        PowerTotal            = 0x89, //Суммарные данные электропитания
        AcceleratorPedal      = 0x8A, //Положение педали акселератора
        ServiceIn             = 0x8B, //Сервис через…
        OilPressureWarnig     = 0x8C, //Предупреждение о низком давлении масла 
        WorkRestRegimen       = 0x8D, //Режим Труда и Регламент
        NavigationExt         = 0x8E, //Данные о географическом положении, альтитуде, скорости, курсе, количестве спутников GPS и ГЛОНАСС, высоте над уровнем моря

        // Generic types --------------------------------------------------------------------------

        Alternator            = 0x8F, // Данные о работе генератора
        AngleRotation         = 0x90, // Угол поворота
        SignalPower           = 0x91, // Уровень сигнала
        Pressure              = 0x92, // Данные о давлении
        AbBlueLevel           = 0x93, // Уровень AdBlue
        NetWeight             = 0x94, // Вес нетто
        GrossWeight           = 0x95, // Вес брутто
        SlopeAngle            = 0x96, // Угол наклона платформы авто-самосвала
        CountTotal            = 0x97, // Общий счетчик

        /// <summary>
        /// 0x98 is skipped. These two generic kinds take 0x99 and 0x9A.
        /// </summary>
        IntegerValue          = 0x99,
        AnalogValue           = 0x9A,
        /// <summary>
        /// Kinds SensorManager sorts into analog, digital, masked discrete and id sensors.
        /// </summary>
        AOnly                 = 0x9B,
        SecuredBinary         = 0x9C,
        DInput                = 0x9D,
        DriverId              = 0x9E,
        DriverId2             = 0x9F,
        DriverId3             = 0xA0,
        /// <summary>
        /// 0xFFFF is the largest ushort, so no code can follow Off.
        /// </summary>
        Off                   = 0xFFFF
    }
}
