using System.ComponentModel;

namespace Scout.Plugins.Core.Sensors
{
    /// <summary>
    /// Devices and storage exchange these numbers, so existing codes must not be renumbered or
    /// reused. The ushort base type caps any new code at 65535. Text conversion for display and
    /// configuration goes through SensorTypeConverter.
    /// </summary>
    [TypeConverter(typeof(SensorTypeConverter))]
    public enum SensorType : ushort
    {
        /// <summary>
        /// Zero is default(SensorType), so an unset field or a fresh array element reads as
        /// Unknown.
        /// </summary>
        Unknown = 0, // 0x0000

        Analog = 10000, // 0x2710

        Discrete = 20000, // 0x4E20

        /// <summary>
        /// From here codes rise by one, so the next kind would take 30076.
        /// </summary>
        Speed = 30000, // 0x7530

        OpenCover = 30001, // 0x7531

        Pwr = 30002, // 0x7532

        /// <summary>
        /// 30003 has no member, yet casting it still yields a SensorType that matches no name.
        /// </summary>
        Fuel = 30004, // 0x7534

        FuelCounting = 30005, // 0x7535

        Temperature = 30006, // 0x7536

        EngineSpeed = 30007, // 0x7537

        BarrelRotation = 30008, // 0x7538

        FuelFlow = 30009, // 0x7539

        AlertButton = 30010, // 0x753A

        CleaningEquipmentSensor = 30011, // 0x753B

        PassengerSensor = 30012, // 0x753C

        TruckSensor = 30013, // 0x753D

        AdditionalFuelSensor = 30014, // 0x753E

        Altitude = 30015, // 0x753F

        Ignition = 30016, // 0x7540

        ActiveWork = 30017, // 0x7541

        DrivingSafety = 30018, // 0x7542

        Digital = 30019, // 0x7543

        Accidents = 30020, // 0x7544

        /// <summary>
        /// 30021 likewise has no member.
        /// </summary>
        MainPower = 30022, // 0x7546

        BackupPower = 30023, // 0x7547

        DriverId = 30024, // 0x7548

        FuelerId = 30025, // 0x7549

        FuelerSot = 30026, // 0x754A

        FuelerDut = 30027, // 0x754B

        FuelerSect = 30028, // 0x754C

        Angle = 30029, // 0x754D

        Odometer = 30030, // 0x754E

        SateliteCount = 30031, // 0x754F

        TotalFuelConsumption = 30032, // 0x7550

        EngineHours = 30033, // 0x7551

        AxleLoad = 30034, // 0x7552

        ParkingLights = 30035, // 0x7553

        DippedBeam = 30036, // 0x7554

        MainBeam = 30037, // 0x7555

        SeatBelt = 30038, // 0x7556

        CheckEngine = 30039, // 0x7557

        EngineTemperature = 30040, // 0x7558

        Stop = 30041, // 0x7559

        BreakSystem = 30042, // 0x755A

        BatteryCharging = 30043, // 0x755B

        SafetySystem = 30044, // 0x755C

        Pressure = 30045, // 0x755D

        EngineCoolantTemperature = 30046, // 0x755E

        TotalMileage = 30047, // 0x755F

        GsmLevel = 30048, // 0x7560

        Accuracy = 30049, // 0x7561

        BatteryLevel = 30050, // 0x7562

        ExternalPower = 30051, // 0x7563

        Movement = 30052, // 0x7564

        EmergencyLighting = 30053, // 0x7565

        FillingLeftModuleOpening = 30054, // 0x7566

        SwitchingComPump = 30055, // 0x7567

        FillingRightModuleOpening = 30056, // 0x7568

        UniversalSensor = 30057, // 0x7569

        Ladder = 30058, // 0x756A

        TankChamberTrailer = 30059, // 0x756B

        TankChamberTza = 30060, // 0x756C

        AgricultureSensor = 30061, // 0x756D

        VirtualOdometer = 30062, // 0x756E

        Mobileye = 30063, // 0x756F

        BadRoad = 30064, // 0x7570

        Acceleration = 30065, // 0x7571

        SeatBeltLoaders = 30066, // 0x7572

        BodyBlow = 30067, // 0x7573

        AccelBrake = 30068, // 0x7574

        AccelToSide = 30069, // 0x7575

        ErrorMT = 30070, // 0x7576

        ErrorDUT = 30071, // 0x7577

        AxleLoadTrips = 30072,

        SimpleId = 30073,
        BaseStationId = 30074,
        Power = 30075,
        /// <summary>
        /// The kinds that logical sensors give as their own sensor type.
        /// </summary>
        ArbitraryAnalog = 30076,
        ArbitraryDiscrete = 30077,
        DvrModuleStateStatus = 30078,
        DvrModuleStateError = 30079,
        DvrModuleStateIntCardInstalled = 30080,
        DvrModuleStateIntCardUsage = 30081,
        DvrModuleStateExtCardInstalled = 30082,
        DvrModuleStateExtCardUsage = 30083,
        FuelFlowSummary = 30084,
        LogicalMileage = 30085,
        LogicalSpeed = 30086,
        SpeedViolation = 30087,
        SpeedViolationDebug = 30088,
        /// <summary>
        /// Sensor types the notifications' uni-sensor trigger asks for.
        /// </summary>
        IsPresent = 30089,
        TrackId = 30090,
        /// <summary>
        /// Named by the online grid's dispatcher profile and its default columns.
        /// </summary>
        EngineState = 30091,
        EngineOverall = 30092,
        /// <summary>
        /// Named by the fuel-level expert mode and the terminals tab's battery column.
        /// </summary>
        LogicalType = 30093,
        BatteryVoltage = 30094,
        /// <summary>
        /// Named by the units' active-work and ignition sensors and the fuel report.
        /// </summary>
        SpecificDriversBehaviorEventSensor = 30095,
        PrenotationEvent = 30096,
        BankSensor = 30097,
        SensorDrivingModeFuelLevel = 30098,
        SensorMotorPeriodsFuelLevel = 30099,
        /// <summary>
        /// The per-day 64-bit counters a gateway's terminal list asks for (SensorCore, SensorEx).
        /// </summary>
        DayU64Local = 30100,
        DayU64LocalTerminal = 30101,
        DayU64Pakets = 30102,
        /// <summary>
        /// The cabin air temperature the custom sensor report offers.
        /// </summary>
        AirCabTemp = 30103
    }
}
