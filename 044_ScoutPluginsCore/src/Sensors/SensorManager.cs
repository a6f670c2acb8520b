/*
 * Holds one shared catalogue of sensor kinds and the rules for matching the sensors a controller
 * reports against the ones expected. Update maps each SensorType to a SensorInfo that carries a
 * resource name, a measure unit and IsCustom and IsSingletone flags, and CreateSensor turns a
 * SensorType into a new Sensor object. Fixed sets of DeviceSensorDataType values sort a data
 * source into analog, digital, discrete, masked discrete or identifier, and a compatibility map
 * backs the data type half of CheckSensorInfo. The port half can translate packed channel numbers
 * through per-device tables. Every caller reaches the object through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure;
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ActiveWork;
using Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration;
using Scout.Plugins.Core.Sensors.LogicalSensors.Accidents;
using Scout.Plugins.Core.Sensors.LogicalSensors.Accuracy;
using Scout.Plugins.Core.Sensors.LogicalSensors.AccelBrake;
using Scout.Plugins.Core.Sensors.LogicalSensors.AccelToSide;
using Scout.Plugins.Core.Sensors.LogicalSensors.Agriculture;
using Scout.Plugins.Core.Sensors.LogicalSensors.AlertButton;
using Scout.Plugins.Core.Sensors.LogicalSensors.Altitude;
using Scout.Plugins.Core.Sensors.LogicalSensors.Angle;
using Scout.Plugins.Core.Sensors.LogicalSensors.AxleLoadTrips;
using Scout.Plugins.Core.Sensors.LogicalSensors.BadRoad;
using Scout.Plugins.Core.Sensors.LogicalSensors.AxleWeight;
using Scout.Plugins.Core.Sensors.LogicalSensors.BackupPower;
using Scout.Plugins.Core.Sensors.LogicalSensors.BarrelRotation;
using Scout.Plugins.Core.Sensors.LogicalSensors.BatteryCharging;
using Scout.Plugins.Core.Sensors.LogicalSensors.BatteryLevel;
using Scout.Plugins.Core.Sensors.LogicalSensors.BodyBlow;
using Scout.Plugins.Core.Sensors.LogicalSensors.BreakSystem;
using Scout.Plugins.Core.Sensors.LogicalSensors.CheckEngine;
using Scout.Plugins.Core.Sensors.LogicalSensors.CleaningEquipment;
using Scout.Plugins.Core.Sensors.LogicalSensors.DippedBeam;
using Scout.Plugins.Core.Sensors.LogicalSensors.DrivingSafety;
using Scout.Plugins.Core.Sensors.LogicalSensors.EmergencyLighting;
using Scout.Plugins.Core.Sensors.LogicalSensors.Error;
using Scout.Plugins.Core.Sensors.LogicalSensors.ErrorDut;
using Scout.Plugins.Core.Sensors.LogicalSensors.EngineCoolantTemperature;
using Scout.Plugins.Core.Sensors.LogicalSensors.EngineHours;
using Scout.Plugins.Core.Sensors.LogicalSensors.EngineSpeed;
using Scout.Plugins.Core.Sensors.LogicalSensors.EngineTemperature;
using Scout.Plugins.Core.Sensors.LogicalSensors.ExternalPower;
using Scout.Plugins.Core.Sensors.LogicalSensors.FillingModuleOpening;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelCounting;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlow;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSOT;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerDUT;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId;
using Scout.Plugins.Core.Sensors.LogicalSensors.AdditionalFuel;
using Scout.Plugins.Core.Sensors.LogicalSensors.GsmLevel;
using Scout.Plugins.Core.Sensors.LogicalSensors.Ignition;
using Scout.Plugins.Core.Sensors.LogicalSensors.Ladder;
using Scout.Plugins.Core.Sensors.LogicalSensors.MainBeam;
using Scout.Plugins.Core.Sensors.LogicalSensors.MainPower;
using Scout.Plugins.Core.Sensors.LogicalSensors.Mobileye;
using Scout.Plugins.Core.Sensors.LogicalSensors.Movement;
using Scout.Plugins.Core.Sensors.LogicalSensors.Odometer;
using Scout.Plugins.Core.Sensors.LogicalSensors.OpenCover;
using Scout.Plugins.Core.Sensors.LogicalSensors.ParkingLights;
using Scout.Plugins.Core.Sensors.LogicalSensors.Passenger;
using Scout.Plugins.Core.Sensors.LogicalSensors.Power;
using Scout.Plugins.Core.Sensors.LogicalSensors.Pressure;
using Scout.Plugins.Core.Sensors.LogicalSensors.SafetySystem;
using Scout.Plugins.Core.Sensors.LogicalSensors.SateliteCount;
using Scout.Plugins.Core.Sensors.LogicalSensors.SeatBelt;
using Scout.Plugins.Core.Sensors.LogicalSensors.SeatBeltLoaders;
using Scout.Plugins.Core.Sensors.LogicalSensors.Speed;
using Scout.Plugins.Core.Sensors.LogicalSensors.Stop;
using Scout.Plugins.Core.Sensors.LogicalSensors.SwitchingComPump;
using Scout.Plugins.Core.Sensors.LogicalSensors.Temperature;
using Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTrailer;
using Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTza;
using Scout.Plugins.Core.Sensors.LogicalSensors.TotalFuelConsumption;
using Scout.Plugins.Core.Sensors.LogicalSensors.TotalMileage;
using Scout.Plugins.Core.Sensors.LogicalSensors.Truck;
using Scout.Plugins.Core.Sensors.LogicalSensors.Universal;
using Scout.Plugins.Core.Sensors.LogicalSensors.VirtualOdometer;

namespace Scout.Plugins.Core.Sensors
{
    /// <summary>
    /// Менеджер датчиков позволяет получить все доступные датчики и создать в контексте скоута
    /// </summary>
    public class SensorManager
    {
        #region Static fields

        /// <summary>
        /// Фабрика экземпляров класса
        /// </summary>
        private static readonly Lazy<SensorManager> InstanceFactory = new Lazy<SensorManager>(() => new SensorManager());

        #endregion

        #region Fields

        /// <summary>
        /// Множество типов данных аналоговых датчиков
        /// </summary>
        private readonly IReadOnlySet<DeviceSensorDataType> _analogSensorTypes;

        /// <summary>
        /// Множество типов данных цифровых датчиков
        /// </summary>
        private readonly IReadOnlySet<DeviceSensorDataType> _digitalSensorTypes;

        /// <summary>
        /// Множество типов данных дискретных датчиков
        /// </summary>
        private readonly IReadOnlySet<DeviceSensorDataType> _discreteSensorTypes;

        /// <summary>
        /// Множество типов данных дискретных датчиков с маской
        /// </summary>
        private readonly IReadOnlySet<DeviceSensorDataType> _discreteMaskedSensorTypes;

        /// <summary>
        /// Множество типов данных датчиков идентификаторов
        /// </summary>
        private readonly IReadOnlySet<DeviceSensorDataType> _idSensorTypes;

        /// <summary>
        /// Сопоставления типа данных датчика и допустимого множества фактических данных
        /// </summary>
        private readonly Dictionary<DeviceSensorDataType, IReadOnlySet<DeviceSensorDataType>> _allowedSensorDataTypesMap;

        #endregion

        #region Instance fields

        /// <summary>
        /// Параметры системных датчиков
        /// </summary>
        private Dictionary<SensorType, SensorInfo> _sensorSettings;
        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        private SensorManager()
        {
            // Fills _sensorSettings first. Update reads none of the data type sets built below, so
            // their order does not matter, and the catalogue is ready as soon as the constructor
            // returns. Update always assigns a new dictionary, so _sensorSettings is not null once
            // construction succeeds.
            Update();

            // Data types treated as analog. This set drives CheckSensorIsAnalog, serves as the
            // allowed set for FuelLevel and AOnly in the compatibility map, and is one of the sets
            // excluded when the SecuredBinary set is built, so adding a value here changes all
            // three results. FuelLevel is listed twice; a HashSet collection initializer just
            // calls Add, which ignores the second entry.
            var analogSensorTypes = new HashSet<DeviceSensorDataType>
            {
                DeviceSensorDataType.Frequency,
                DeviceSensorDataType.Voltage,
                DeviceSensorDataType.VoltageOutputState,
                DeviceSensorDataType.PulseWithModulation,
                DeviceSensorDataType.FuelLevel,
                DeviceSensorDataType.FRT,
                DeviceSensorDataType.EngineSpeed,
                DeviceSensorDataType.Temperature,
                DeviceSensorDataType.TemperatureExt,
                DeviceSensorDataType.Pressure,
                DeviceSensorDataType.EngineMoveTime,
                DeviceSensorDataType.EngineStopTime,
                DeviceSensorDataType.ParkTime,
                DeviceSensorDataType.TotalFuelRate,
                DeviceSensorDataType.TotalEngineTime,
                DeviceSensorDataType.AxelWeight,
                DeviceSensorDataType.TrailerWeight,
                DeviceSensorDataType.CargoWeight,
                DeviceSensorDataType.TotalRun,
                DeviceSensorDataType.VoltageEx,
                DeviceSensorDataType.FrequencyEx,
                DeviceSensorDataType.Altitude,
                DeviceSensorDataType.FuelRateEx,
                DeviceSensorDataType.Count,
                DeviceSensorDataType.CountEx,
                DeviceSensorDataType.TyreState,
                DeviceSensorDataType.VibrationLevel,
                DeviceSensorDataType.AccelBrake,
                DeviceSensorDataType.Acceleration,
                DeviceSensorDataType.FuelLevel,
                DeviceSensorDataType.PowerStatus,
                DeviceSensorDataType.AccelToSide,
                DeviceSensorDataType.AOnly,
                DeviceSensorDataType.StateFlags,
                DeviceSensorDataType.ErrorState,
                DeviceSensorDataType.DutErr,
                DeviceSensorDataType.AngularSpeed,
                DeviceSensorDataType.VLT_ACC,
                DeviceSensorDataType.VLT_SUP,
                DeviceSensorDataType.LevelGauge,
                DeviceSensorDataType.NetworkNumberDut,
                DeviceSensorDataType.VehicleSpeed,
                DeviceSensorDataType.LbsInfo,
                DeviceSensorDataType.AccelZ,
                DeviceSensorDataType.NavigationMileage,
                DeviceSensorDataType.VibrationLevelEx,
                DeviceSensorDataType.LLSSensorTagEGTS,
                DeviceSensorDataType.CurrentStateFlags,
                DeviceSensorDataType.LDW,
                DeviceSensorDataType.HMW,
                DeviceSensorDataType.HeadwayMeasurement,
                DeviceSensorDataType.OpeningAngle,
                DeviceSensorDataType.BattaryPercentage,
                DeviceSensorDataType.InductionValue,
                DeviceSensorDataType.CurExt,
                DeviceSensorDataType.IqFreezeSysState,
                DeviceSensorDataType.IqFreezeCompressor,
                DeviceSensorDataType.Hit,
                DeviceSensorDataType.Power,
                DeviceSensorDataType.DriverActivity,
                DeviceSensorDataType.ReverseGear,
                DeviceSensorDataType.FuelRate,
                DeviceSensorDataType.PowerTotal,
                DeviceSensorDataType.AcceleratorPedal,
                DeviceSensorDataType.ServiceIn,
                DeviceSensorDataType.NetWeight,
                DeviceSensorDataType.GrossWeight,
                DeviceSensorDataType.SignalPower,
                DeviceSensorDataType.SlopeAngle,
                DeviceSensorDataType.AngleRotation,
                DeviceSensorDataType.AbBlueLevel,
                DeviceSensorDataType.CountTotal,
                DeviceSensorDataType.IntegerValue,
                DeviceSensorDataType.AnalogValue
            };
            // The local analogSensorTypes is still used later in the constructor for the
            // SecuredBinary exclusion test, while the field exposes the set only through the
            // IReadOnlySet interface.
            _analogSensorTypes = new ReadOnlySet<DeviceSensorDataType>(analogSensorTypes);

            // Data types treated as digital for CheckSensorIsDigital. DriverId, DriverId2 and
            // DriverId3 also appear in the identifier set below, so those three answer true to
            // both checks. This set is not used to build the compatibility map; digital values
            // reach the SecuredBinary set only because they belong to none of the excluded sets.
            var digitalSensorTypes = new HashSet<DeviceSensorDataType>
            {
                DeviceSensorDataType.SecuredBinary,
                DeviceSensorDataType.CrashSensor,
                DeviceSensorDataType.CrashSensorData,
                DeviceSensorDataType.DriverId2,
                DeviceSensorDataType.DriverId,
                DeviceSensorDataType.RetransmitData,
                DeviceSensorDataType.ModemState,
                DeviceSensorDataType.Sms,
                DeviceSensorDataType.Navigation,
                DeviceSensorDataType.NavigationExt,
                DeviceSensorDataType.NavigationDataAux,
                DeviceSensorDataType.AccelExceeding,
                DeviceSensorDataType.AccidentGost,
                DeviceSensorDataType.CellState,
                DeviceSensorDataType.BeaconState,
                DeviceSensorDataType.Strike3D,
                DeviceSensorDataType.ElectronicSealState,
                DeviceSensorDataType.DvrModuleState,
                DeviceSensorDataType.CamState,
                DeviceSensorDataType.DriverId3,
                DeviceSensorDataType.IdAttachments,
                DeviceSensorDataType.BaseStationId
            };
            _digitalSensorTypes = new ReadOnlySet<DeviceSensorDataType>(digitalSensorTypes);

            // Data types treated as discrete for CheckSensorIsDiscrete. Together with the masked
            // set they form the allowed set for RetranslatedDiscrete, and they are excluded from
            // the SecuredBinary set. RetranslatedDiscrete is a member itself, so the map also
            // lists it as compatible with itself, though the equality test in CheckDataSourceType
            // already covers that case.
            var discreteSensorTypes = new HashSet<DeviceSensorDataType>
            {
                DeviceSensorDataType.DiscreteState,
                DeviceSensorDataType.Alarm,
                DeviceSensorDataType.Ignition,
                DeviceSensorDataType.OpenCase,
                DeviceSensorDataType.OpenAdditionalCase,
                DeviceSensorDataType.TripState,
                DeviceSensorDataType.RetranslatedDiscrete,
                DeviceSensorDataType.MovingState,
                DeviceSensorDataType.CreationReasone,
                DeviceSensorDataType.SeatBeltState,
                DeviceSensorDataType.BeamHeadlightsState,
                DeviceSensorDataType.DimmerState,
                DeviceSensorDataType.GapWeight,
                DeviceSensorDataType.MechanismMoveState,
                DeviceSensorDataType.MechanismPositionState,
                DeviceSensorDataType.SmartCardState,
                DeviceSensorDataType.FCW,
                DeviceSensorDataType.PCW,
                DeviceSensorDataType.UFCW,
                DeviceSensorDataType.CamTamper,
                DeviceSensorDataType.Brakes,
                DeviceSensorDataType.LeftSignal,
                DeviceSensorDataType.RightSignal,
                DeviceSensorDataType.Wipers,
                DeviceSensorDataType.CheckEngine,
                DeviceSensorDataType.DoorState,
                DeviceSensorDataType.DMS,
                DeviceSensorDataType.WorkRestRegimen,
                DeviceSensorDataType.OilPressureWarnig,
                DeviceSensorDataType.Alternator
            };
            _discreteSensorTypes = new ReadOnlySet<DeviceSensorDataType>(discreteSensorTypes);

            // DInput is the only masked discrete type. It is absent from the plain discrete set,
            // so it answers true to CheckSensorIsDiscreteMasked but false to
            // CheckSensorIsDiscrete.
            var discreteMaskedSensorTypes = new HashSet<DeviceSensorDataType>
            {
                DeviceSensorDataType.DInput
            };
            _discreteMaskedSensorTypes = new ReadOnlySet<DeviceSensorDataType>(discreteMaskedSensorTypes);

            // Identifier types for CheckSensorIsIdSensor. All three are also in the digital set.
            var idSensorTypes = new HashSet<DeviceSensorDataType>
            {
                DeviceSensorDataType.DriverId,
                DeviceSensorDataType.DriverId2,
                DeviceSensorDataType.DriverId3
            };
            _idSensorTypes = new ReadOnlySet<DeviceSensorDataType>(idSensorTypes);

            // Each array holds a pair of data types, a plain one and its Ex variant. The map below
            // gives both members of a pair the same allowed set, so a pair is compatible in either
            // direction: expected Voltage with received VoltageEx passes, and so does expected
            // VoltageEx with received Voltage.
            var countTypes = new[] { DeviceSensorDataType.Count, DeviceSensorDataType.CountEx };
            var frequencyTypes = new[] { DeviceSensorDataType.Frequency, DeviceSensorDataType.FrequencyEx };
            var fuelRateTypes = new[] { DeviceSensorDataType.FRT, DeviceSensorDataType.FuelRateEx };
            var voltageTypes = new[] { DeviceSensorDataType.Voltage, DeviceSensorDataType.VoltageEx };

            // Keys are expected data types and values are the received types accepted for them. A
            // key that is absent makes CheckDataSourceType return false for any differing received
            // type. The relation is not symmetric for FuelLevel and AOnly: expected FuelLevel
            // accepts a received Voltage because Voltage is analog, but expected Voltage accepts
            // only Voltage and VoltageEx, so a received FuelLevel fails.
            _allowedSensorDataTypesMap = new Dictionary<DeviceSensorDataType, IReadOnlySet<DeviceSensorDataType>>
            {
                {DeviceSensorDataType.Count, new ReadOnlySet<DeviceSensorDataType>(countTypes)},
                {DeviceSensorDataType.CountEx, new ReadOnlySet<DeviceSensorDataType>(countTypes)},
                {DeviceSensorDataType.Frequency, new ReadOnlySet<DeviceSensorDataType>(frequencyTypes)},
                {DeviceSensorDataType.FrequencyEx, new ReadOnlySet<DeviceSensorDataType>(frequencyTypes)},
                {DeviceSensorDataType.FRT, new ReadOnlySet<DeviceSensorDataType>(fuelRateTypes)},
                {DeviceSensorDataType.FuelRateEx, new ReadOnlySet<DeviceSensorDataType>(fuelRateTypes)},
                {DeviceSensorDataType.Voltage, new ReadOnlySet<DeviceSensorDataType>(voltageTypes)},
                {DeviceSensorDataType.VoltageEx, new ReadOnlySet<DeviceSensorDataType>(voltageTypes)},
                {DeviceSensorDataType.FuelLevel, _analogSensorTypes},
                {DeviceSensorDataType.AOnly, _analogSensorTypes},
            };

            // The HashSet copy constructor gives a new set seeded with the discrete types, so
            // adding the masked types to it leaves discreteSensorTypes unchanged.
            var allDigitalSensorTypes = new HashSet<DeviceSensorDataType>(discreteSensorTypes);

            // Adds DInput, so RetranslatedDiscrete accepts any plain discrete type or the masked
            // one.
            foreach (var type in discreteMaskedSensorTypes)
            {
                allDigitalSensorTypes.Add(type);
            }

            _allowedSensorDataTypesMap.Add(DeviceSensorDataType.RetranslatedDiscrete, new ReadOnlySet<DeviceSensorDataType>(allDigitalSensorTypes));

            // The SecuredBinary entry is built as a complement: every DeviceSensorDataType value
            // except Off, NoData, DisplayUnit and any analog, discrete or masked discrete type.
            // Digital and identifier types such as DriverId therefore pass, and so does any enum
            // member not listed in any set. A new enum member thus becomes acceptable for
            // SecuredBinary unless it is added to one of the excluded sets.
            var securedBinary = new HashSet<DeviceSensorDataType>();

            // Enum.GetValues returns every defined member of the enum, so this set follows the
            // enum definition rather than a list kept in this class.
            var all = Enum.GetValues(typeof(DeviceSensorDataType));
            foreach (DeviceSensorDataType value in all)
            {
                // The membership tests use the local HashSets from which the read-only fields were
                // built above.
                if (value == DeviceSensorDataType.Off || 
                    value == DeviceSensorDataType.NoData || 
                    value == DeviceSensorDataType.DisplayUnit ||
                    analogSensorTypes.Contains(value) ||
                    discreteSensorTypes.Contains(value) ||
                    discreteMaskedSensorTypes.Contains(value))
                {
                    continue;
                }

                securedBinary.Add(value);
            }

            // After this entry the map has 12 keys: the eight members of the four pairs,
            // FuelLevel, AOnly, RetranslatedDiscrete and SecuredBinary.
            _allowedSensorDataTypesMap.Add(DeviceSensorDataType.SecuredBinary, new ReadOnlySet<DeviceSensorDataType>(securedBinary));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Получить экземпляр класса
        /// </summary>
        public static SensorManager Instance
        {
            get
            {
                // The first read runs the private constructor. A Lazy<T> made from a factory alone
                // uses ExecutionAndPublication, so concurrent first readers wait for a single
                // construction and all receive the same object. If the constructor throws, that
                // mode caches the exception and every later read rethrows it.
                return InstanceFactory.Value;
            }
        }
        #endregion

        #region Default methods

        /// <summary>
        /// Обновить парамаетры датчиков
        /// </summary>
        public void Update()
        {
            // Each call builds a new dictionary of new SensorInfo objects and replaces the field.
            // Objects returned before a later Update keep their old values and are no longer the
            // ones the manager hands out. BaseName and MeasureUnit are read from the Resources
            // properties at the time of the call, so a later Update picks up whatever those
            // properties return then. The collection initializer calls Add for each entry, so
            // listing a SensorType twice throws ArgumentException and construction fails.
            _sensorSettings = new Dictionary<SensorType, SensorInfo>
                {
                    { SensorType.Speed, new SensorInfo
                                 {
                                     BaseName = Resources.SensorNameSpeed,
                                     MeasureUnit = Resources.Sensors_SpeedMeasureUnit,
                                     IsCustom = false,
                                     IsSingletone = true
                                 }
                    },
                    { SensorType.Altitude, new SensorInfo
                                 {
                                     BaseName = Resources.SensorNameAltitude,
                                     MeasureUnit = Resources.Sensors_AltitudeMeasureUnit,
                                     IsCustom = false,
                                     IsSingletone = true
                                 }
                    },
                    {
                        SensorType.Pwr, new SensorInfo
                        {
                            BaseName = Resources.SensorNamePower,
                            MeasureUnit = string.Empty,
                            IsCustom = false, 
                            IsSingletone = true
                        }
                    },
                    { SensorType.ActiveWork, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameActiveWork,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.Ignition, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameMotor,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.Fuel, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameFuel,
                                    MeasureUnit = Resources.Sensors_FuelLevelMeasureUnit,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    }, 
                    { SensorType.FuelCounting, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameFuelCounting,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.Temperature, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameTemperature,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true,
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.EngineSpeed, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameEngineSpeed,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.FuelFlow, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameFuelFlow,
                                    IsCustom = true, 
                                    IsSingletone = false,
                                    MeasureUnit = string.Empty
                                 }
                    },
                    { SensorType.Discrete, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameDiscrete,
                                    IsCustom = false, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.Analog, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameAnalog,
                                    IsCustom = false, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.AlertButton, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameAlertButton,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.CleaningEquipmentSensor, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameCleaningEquipmentSensor,
                                    IsCustom = true,
                                    MeasureUnit = string.Empty,
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.PassengerSensor, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNamePassengerSensor,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.TruckSensor, new SensorInfo
                                 {
                                     BaseName = Resources.SensorNameTruckSensor,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.AdditionalFuelSensor, new SensorInfo
                                 {
                                     BaseName = Resources.SensorNameAdditionalFuelSensor,
                                     MeasureUnit = string.Empty,
                                     IsCustom = true,
                                     IsSingletone = false
                                 }
                    },
                    { SensorType.OpenCover, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameOpenCover,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.DrivingSafety, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameDrivingSafety,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.Digital, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameDigital,
                                    MeasureUnit = string.Empty,
                                    IsCustom = false, 
                                    IsSingletone = false
                                 }
                    },
                    { SensorType.Accidents, new SensorInfo
                                 {
                                    BaseName = Resources.SensorNameAccident,
                                    MeasureUnit = string.Empty,
                                    IsCustom = true, 
                                    IsSingletone = false
                                 }
                    },

                    { SensorType.Acceleration, new SensorInfo
                                 {
                                     BaseName = Resources.SensorNameAcceleration,
                                     MeasureUnit = string.Empty,
                                     IsCustom = true, 
                                     IsSingletone = false
                                 }
                    },
                     {
                         SensorType.MainPower,
                             new SensorInfo
                             {
                                 BaseName = Resources.SensorNameMainPower,
                                 MeasureUnit = Resources.AnalogSensor_MeasureUnit,
                                 IsCustom = true, 
                                 IsSingletone = false
                             }
                    },
                    {
                        SensorType.BackupPower,
                        new SensorInfo
                        {
                            BaseName = Resources.SensorNameBackupPower,
                            MeasureUnit = Resources.AnalogSensor_MeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    {
                         SensorType.FuelerId,
                         new SensorInfo
                         {
                             BaseName = Resources.SensorNameFuelerId,
                             MeasureUnit = string.Empty, 
                             IsCustom = true,
                             IsSingletone = false
                         }
                    },
                    {
                       SensorType.FuelerDut,
                       new SensorInfo
                       {
                            BaseName = Resources.SensorNameFuelerDut,
                            MeasureUnit = Resources.Sensors_FuelLevelMeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                       }
                    },
                    {
                       SensorType.FuelerSect,
                       new SensorInfo
                       {
                            BaseName = Resources.SensorNameFuelerSect,
                            MeasureUnit = string.Empty,
                            IsCustom = true,
                            IsSingletone = false
                       }
                    },
                    {
                         SensorType.FuelerSot,
                         new SensorInfo
                         {
                            BaseName = Resources.SensorNameFuelerSot,
                            MeasureUnit = string.Empty,
                            IsCustom = true,
                            IsSingletone = false
                         }
                    },
                    { SensorType.Angle, new SensorInfo
                                 {
                                     BaseName = Resources.SensorNameAngle,
                                     MeasureUnit = string.Empty,
                                     IsCustom = false, 
                                     IsSingletone = true
                                 }
                    },
                    { SensorType.Odometer, new SensorInfo
                        {
                            BaseName = Resources.SensorNameOdometer,
                            MeasureUnit = Resources.Sensors_OdometerMeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.VirtualOdometer, new SensorInfo
                        {
                            BaseName = Resources.SensorNameVirtualOdometerSensor,
                            MeasureUnit = Resources.Sensors_OdometerMeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.SateliteCount, new SensorInfo
                        {
                            BaseName = Resources.SensorNameSateliteCount,
                            MeasureUnit = string.Empty,
                            IsCustom = false,
                            IsSingletone = true
                        }
                    },
                     { SensorType.ParkingLights,
                        new SensorInfo
                        {
                            BaseName = Resources.SensorNameParkingLights,
                            MeasureUnit = string.Empty,
                            IsCustom = true, 
                            IsSingletone = false
                        }
                     },
                     { SensorType.TotalFuelConsumption, new SensorInfo
                        {
                            BaseName = Resources.SensorNameTotalFuelConsumption,
                            MeasureUnit = Resources.Sensors_TotalFuelConsumptionMeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                        }
                     },
                     { SensorType.EngineHours, new SensorInfo
                        {
                            BaseName = Resources.SensorNameEngineHours,
                            MeasureUnit = Resources.Sensors_EngineHoursMeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                        }
                     },
                    { SensorType.AxleLoad, new SensorInfo
                        {
                            BaseName = Resources.SensorNameAxleLoad,
                            MeasureUnit = Resources.Sensors_AxleLoadMeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.TotalMileage, new SensorInfo
                        {
                            BaseName = Resources.SensorNameTotalMileage,
                            MeasureUnit = Resources.Sensors_TotalMileageMeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.DippedBeam, new SensorInfo
                        {
                            BaseName = Resources.SensorNameDippedBeam,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                     { SensorType.MainBeam, new SensorInfo
                        {
                            BaseName = Resources.SensorNameMainBeam,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                     { SensorType.SeatBelt, new SensorInfo
                        {
                            BaseName = Resources.SensorNameSeatBelt,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                     { SensorType.CheckEngine, new SensorInfo
                        {
                            BaseName = Resources.SensorNameCheckEngine,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.Stop, new SensorInfo
                        {
                            BaseName = Resources.SensorNameStop,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                     { SensorType.BreakSystem, new SensorInfo
                        {
                            BaseName = Resources.SensorNameBreakSystem,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                     { SensorType.BatteryCharging, new SensorInfo
                        {
                            BaseName = Resources.SensorNameBatteryCharging,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.SafetySystem, new SensorInfo
                        {
                            BaseName = Resources.SensorNameSafetySystem,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.EngineTemperature, new SensorInfo
                        {
                            BaseName = Resources.SensorNameEngineTemperature,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.EngineCoolantTemperature, new SensorInfo
                        {
                            BaseName = Resources.SensorNameEngineCoolantTemperature,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.Pressure, new SensorInfo
                        {
                            BaseName = Resources.SensorNamePressure,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.GsmLevel, new SensorInfo
                        {
                            BaseName = Resources.SensorNameGsmLevel,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.Accuracy, new SensorInfo
                        {
                            BaseName = Resources.SensorNameAccuracy,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.BatteryLevel, new SensorInfo
                        {
                            BaseName = Resources.SensorNameBatteryLevel,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.ExternalPower, new SensorInfo
                        {
                            BaseName = Resources.SensorNameExternalPower,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.Movement, new SensorInfo
                        {
                            BaseName = Resources.SensorNameMovement,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.EmergencyLighting, new SensorInfo
                        {
                            BaseName = Resources.SensorNameEmergencyLighting,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.FillingLeftModuleOpening, new SensorInfo
                        {
                            BaseName = Resources.SensorNameLeftFillingModuleOpening,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.FillingRightModuleOpening, new SensorInfo
                        {
                            BaseName = Resources.SensorNameRightFillingModuleOpening,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.SwitchingComPump, new SensorInfo
                        {
                            BaseName = Resources.SensorNameSwitchingComPump,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.UniversalSensor, new SensorInfo
                        {
                            BaseName = Resources.SensorNameUniversalSensor,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.Ladder, new SensorInfo
                        {
                            BaseName = Resources.SensorNameLadder,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.TankChamberTrailer, new SensorInfo
                        {
                            BaseName = Resources.SensorNameTankChamberTrailer,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.TankChamberTza, new SensorInfo
                        {
                            BaseName = Resources.SensorNameTankChamberTza,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.AgricultureSensor, new SensorInfo
                        {
                            BaseName = Resources.SensorNameAgricultureSensor,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.Mobileye, new SensorInfo
                        {
                            BaseName = Resources.SensorNameMobileye,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.BadRoad, new SensorInfo
                        {
                            BaseName = Resources.SensorNameBadRoad,
                            MeasureUnit = string.Empty,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.SeatBeltLoaders, new SensorInfo
                        {
                            BaseName = Resources.SensorNameSeatBeltLoaders,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.BodyBlow, new SensorInfo
                        {
                            BaseName = Resources.SensorNameBodyBlow,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.AccelBrake, new SensorInfo
                        {
                            BaseName = Resources.SensorNameAccelBrake,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.AccelToSide, new SensorInfo
                        {
                            BaseName = Resources.SensorNameAccelToSide,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.ErrorMT, new SensorInfo
                        {
                            BaseName = Resources.SensorNameErrorStateMT,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.ErrorDUT, new SensorInfo
                        {
                            BaseName = Resources.SensorNameErrorStateDUT,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.AxleLoadTrips, new SensorInfo
                        {
                            BaseName = Resources.SensorNameAxleLoadTrips,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    },
                    { SensorType.Power, new SensorInfo
                        {
                            BaseName = Resources.SensorNamePower2,
                            MeasureUnit = Resources.Sensors_PowerMeasureUnit,
                            IsCustom = true,
                            IsSingletone = false
                        }
                    }
                };

            // The initializers leave SensorType unset. This loop copies each key into its
            // SensorInfo, so an object returned by GetSensors or GetSensorInfo carries the type it
            // is registered under. Entries that omit MeasureUnit, such as Discrete, Analog and
            // most entries from DippedBeam on, keep the SensorInfo default for it. IsSingletone is
            // true only for Speed, Altitude, Pwr, Angle and SateliteCount.
            foreach (var setting in _sensorSettings)
            {
                if (setting.Value != null)
                {
                    setting.Value.SensorType = setting.Key;
                }
            }
        }

        /// <summary>
        /// Получить все датчики
        /// </summary>
        public SensorInfo[] GetSensors()
        {
            // Returns every registered SensorInfo, custom or not, as a new array in Dictionary
            // enumeration order, without sorting. If _sensorSettings were null, the ?. would yield
            // null rather than an empty array, unlike GetLogicalSensors.
            return _sensorSettings?.Values.ToArray();
        }

        /// <summary>
        /// Получить все созданные пользователем датчики
        /// </summary>
        public SensorInfo[] GetCustomSensors()
        {
            // Keeps entries whose IsCustom is true, and the ?? false drops a null entry. It
            // selects the same entries as GetLogicalSensors, which differs only by returning an
            // empty array when settings are missing and by sorting on BaseName. IsCustom is false
            // only for Speed, Altitude, Pwr, Discrete, Analog, Digital, Angle and SateliteCount.
            return _sensorSettings?.Values
                .Where(sensor => sensor?.IsCustom ?? false)
                .ToArray();
        }

        /// <summary>
        /// Получить все логические датчики
        /// </summary>
        public SensorInfo[] GetLogicalSensors()
        {
            // Returns an empty array here, where GetSensors and GetCustomSensors would return
            // null.
            if (_sensorSettings == null)
                return new SensorInfo[0];

            // The capacity is the total count, an upper bound on the custom entries, so the list
            // never has to grow while it is filled.
            var result = new List<SensorInfo>(_sensorSettings.Count);

            foreach (var sensor in _sensorSettings.Values)
            {
                // sensor?.IsCustom == true compares a bool? with true, so null entries and
                // non-custom ones are both skipped.
                if (sensor?.IsCustom == true)
                    result.Add(sensor);
            }

            // Ordinal comparison sorts by UTF-16 code units, not by culture. Uppercase Latin
            // letters come before lowercase ones, and any Cyrillic letter comes after every Latin
            // letter. string.Compare treats null as less than any string, so a null BaseName would
            // sort first. List.Sort is not stable, so entries with equal names may appear in any
            // order.
            result.Sort((sensor1, sensor2) => string.Compare(sensor1?.BaseName, sensor2?.BaseName, StringComparison.Ordinal));

            return result.ToArray();
        }

        /// <summary>
        /// Получить информацию о датчике
        /// </summary>
        /// <param name="sensor">Тип датчика</param>
        public SensorInfo GetSensorInfo(SensorType sensor)
        {
            // Returns null both when the catalogue is missing and when the type has no entry.
            // SensorType.BarrelRotation is one such type: CreateSensor can build it, but Update
            // does not register it.
            if (_sensorSettings == null)
                return null;

            if (!_sensorSettings.TryGetValue(sensor, out var result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Создать датчик в контексте SCOUT
        /// </summary>
        /// <param name="sensorType">Тип датчика</param>
        /// <param name="sensorNumber">Номер датчика</param>
        /// <returns>Созданный датчик</returns>
        public Sensor CreateSensor(SensorType sensorType, ushort sensorNumber)
        {
            // Number is set only on a sensor that was actually built. For a SensorType with no
            // branch in the private overload, the result is null and no number is stored. Each
            // call returns a new object, so two calls with the same arguments give two distinct
            // sensors.
            var sensor = CreateSensor(sensorType);
            if (sensor == null) return null;
            sensor.Number = sensorNumber;
            return sensor;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Создать датчик в контексте SCOUT
        /// </summary>
        /// <param name="sensorType">Тип датчика</param>
        /// <returns>Созданный датчик</returns>
        private Sensor CreateSensor(SensorType sensorType)
        {
            // Maps each SensorType to a new Sensor subclass through a chain of equality tests
            // checked in order. The first match returns, and a type with no branch falls through
            // to null. The chain does not consult _sensorSettings. Every type registered there has
            // a branch here, and BarrelRotation has a branch without being registered, so a new
            // type needs an entry in both places.
            if (sensorType == SensorType.Analog)
                return new AnalogSensor();
            if (sensorType == SensorType.Discrete)
                return new DiscreteSensor();

            if (sensorType == SensorType.Fuel)
                return new FuelLevelSensor();

            if (sensorType == SensorType.FuelCounting)
                return new FuelCountingSensor();

            if (sensorType == SensorType.ActiveWork)
                return new ActiveWorkSensor();

            if (sensorType == SensorType.Ignition)
                return new IgnitionSensor();

            if (sensorType == SensorType.OpenCover)
                return new OpenCoverSensor();

            // Pwr and Power are separate types built as different classes: Pwr becomes a
            // PowerSensor, a singleton in the catalogue, and Power becomes a PowerLogicSensor,
            // registered as custom.
            if (sensorType == SensorType.Pwr)
                return new PowerSensor();

            if (sensorType == SensorType.Power)
                return new PowerLogicSensor();

            // BarrelRotation has no SensorInfo in the catalogue. A sensor built here has no entry
            // for GetSensorInfo to return and does not appear in GetSensors.
            if (sensorType == SensorType.BarrelRotation)
                return new BarrelRotationSensor();

            if (sensorType == SensorType.EngineSpeed)
                return new EngineSpeedSensor();

            if (sensorType == SensorType.Temperature)
                return new TemperatureSensor();

            if (sensorType == SensorType.Speed)
                return new SpeedSensor();

            if (sensorType == SensorType.FuelFlow)
                return new FuelFlowSensor();

            if (sensorType == SensorType.AlertButton)
                return new AlertButtonSensor();

            if (sensorType == SensorType.CleaningEquipmentSensor)
                return new CleaningEquipmentSensor();

            if (sensorType == SensorType.PassengerSensor)
                return new PassengerSensor();

            if (sensorType == SensorType.TruckSensor)
                return new TruckSensor();

            if (sensorType == SensorType.AdditionalFuelSensor)
                return new AdditionalFuelSensor();

            if (sensorType == SensorType.Altitude)
                return new AltitudeSensor(); 

            if (sensorType == SensorType.DrivingSafety)
                return new DrivingSafetySensor();

            if (sensorType == SensorType.Digital)
                return new DigitalSensor();

            if (sensorType == SensorType.Accidents)
                return new AccidentsSensor();

            if (sensorType == SensorType.Acceleration)
                return new AccelerationSensor();

            if (sensorType == SensorType.MainPower)
                return new MainPowerSensor();

            if (sensorType == SensorType.BackupPower)
                return new BackupPowerSensor();

            if (sensorType == SensorType.FuelerId)
                return new FuelerIdSensor();

            if (sensorType == SensorType.FuelerDut)
                return new FuelerDutSensor();

            if (sensorType == SensorType.FuelerSect)
                return new FuelerSectSensor();

            if (sensorType == SensorType.FuelerSot)
                return new FuelerSotSensor();

            if (sensorType == SensorType.Angle)
                return new AngleSensor();

            if (sensorType == SensorType.Odometer)
                return new OdometerSensor();

            if (sensorType == SensorType.VirtualOdometer)
                return new VirtualOdometerSensor();

            if (sensorType == SensorType.SateliteCount)
                return new SateliteCountSensor();

            if (sensorType == SensorType.ParkingLights)
                return new ParkingLightsSensor();

            if (SensorType.TotalFuelConsumption == sensorType)
                return new TotalFuelConsumptionSensor();

            if (SensorType.EngineHours == sensorType)
                return new EngineHoursSensor();

            // SensorType.AxleLoad is served by AxleWeightSensor. AxleLoadTrips, further down, is a
            // separate type with its own class.
            if (SensorType.AxleLoad == sensorType)
                return new AxleWeightSensor();

            if (SensorType.TotalMileage == sensorType)
                return new TotalMileageSensor();

            if (SensorType.DippedBeam == sensorType)
                return new DippedBeamSensor();

            if (SensorType.MainBeam == sensorType)
                return new MainBeamSensor();

            if (SensorType.SeatBelt == sensorType)
                return new SeatBeltSensor();

            if (SensorType.CheckEngine == sensorType)
                return new CheckEngineSensor();

            if (SensorType.Stop == sensorType)
                return new StopSensor();

            if (SensorType.BreakSystem == sensorType)
                return new BreakSystemSensor();

            if (SensorType.BatteryCharging == sensorType)
                return new BatteryCharingSensor();

            if (SensorType.SafetySystem == sensorType)
                return new SafetySystemSensor();

            if (SensorType.EngineCoolantTemperature == sensorType)
                return new EngineCoolantTemperatureSensor();

            if (SensorType.EngineTemperature == sensorType)
                return new EngineTemperatureSensor();

            if (SensorType.Pressure == sensorType)
                return new PressureSensor();

            if (SensorType.GsmLevel == sensorType)
                return new GsmLevelSensor();

            if (SensorType.Accuracy == sensorType)
                return new AccuracySensor();

            if (SensorType.BatteryLevel == sensorType)
                return new BatteryLevelSensor();

            if (SensorType.ExternalPower == sensorType)
                return new ExternalPowerSensor();

            if (SensorType.Movement == sensorType)
                return new MovementSensor();

            if (SensorType.EmergencyLighting == sensorType)
                return new EmergencyLightingSensor();

            if (SensorType.FillingLeftModuleOpening == sensorType)
                return new FillingLeftModuleOpeningSensor();

            if (SensorType.FillingRightModuleOpening == sensorType)
                return new FillingRightModuleOpeningSensor();

            if (SensorType.SwitchingComPump == sensorType)
                return new SwitchingComPumpSensor();

            if (SensorType.UniversalSensor == sensorType)
                return new UniversalSensor();

            if (SensorType.Ladder == sensorType)
                return new LadderSensor();

            if (SensorType.TankChamberTrailer == sensorType)
                return new TankChamberTrailerSensor();

            if (SensorType.TankChamberTza == sensorType)
                return new TankChamberTzaSensor();

            if (SensorType.AgricultureSensor == sensorType)
                return new AgricultureSensor();

            if (sensorType == SensorType.Mobileye)
                return new MobileyeSensor();

            if (sensorType == SensorType.BadRoad)
                return new BadRoadSensor();

            if (sensorType == SensorType.SeatBeltLoaders)
                return new SeatBeltLoadersSensor();

            if (sensorType == SensorType.BodyBlow)
                return new BodyBlowSensor();

            if (sensorType == SensorType.AccelBrake)
                return new AccelBrakeSensor();

            if (sensorType == SensorType.AccelToSide)
                return new AccelToSideSensor();

            // ErrorMT builds ErrorSensor and ErrorDUT builds ErrorDutSensor; they are distinct
            // types with distinct catalogue entries.
            if (sensorType == SensorType.ErrorMT)
                return new ErrorSensor();

            if (sensorType == SensorType.ErrorDUT)
                return new ErrorDutSensor();

            if (sensorType == SensorType.AxleLoadTrips)
                return new AxleLoadTripsSensor();

            // Reached for any SensorType without a branch above; the public overload passes this
            // null straight back to its caller.
            return null;
        }

        /// <summary>
        /// Проверка того, подходит ли датчик для комманд с фиксацией текущего значения
        /// </summary>
        public bool CheckSensorIsAnalog(DeviceSensorDataType? dataSourceType)
        {
            // A missing data source type counts as analog here, while the other Check methods
            // answer false for null. A sensor with no known source therefore passes this check.
            if(!dataSourceType.HasValue)
            {
                return true;
            }

            // Voltage and FuelLevel give true. DInput gives false because it is only in the masked
            // set.
            return _analogSensorTypes.Contains(dataSourceType.Value);
        }

        /// <summary>
        /// Проверка того, подходит ли датчик для комманд с частотой появления
        /// </summary>
        public bool CheckSensorIsDiscrete(DeviceSensorDataType? dataSourceType)
        {
            // Null gives false. Only the plain discrete set is tested, so DInput, which is masked,
            // gives false here and true in CheckSensorIsDiscreteMasked.
            if (!dataSourceType.HasValue)
            {
                return false;
            }

            return _discreteSensorTypes.Contains(dataSourceType.Value);
        }

        /// <summary>
        /// Проверка того, подходит ли датчик для комманд с частотой появления
        /// </summary>
        public bool CheckSensorIsDiscreteMasked(DeviceSensorDataType? dataSourceType)
        {
            if (!dataSourceType.HasValue)
            {
                return false;
            }

            // True only for DInput, the single member of the masked set.
            return _discreteMaskedSensorTypes.Contains(dataSourceType.Value);
        }

        /// <summary>
        /// Проверка того, подходит ли датчик для комманд с длиной импульса
        /// </summary>
        public bool CheckSensorIsDigital(DeviceSensorDataType? dataSourceType)
        {
            if (!dataSourceType.HasValue)
            {
                return false;
            }

            // Null gives false. SecuredBinary gives true, and so do DriverId, DriverId2 and
            // DriverId3, which also give true in CheckSensorIsIdSensor.
            return _digitalSensorTypes.Contains(dataSourceType.Value);
        }

        /// <summary>
        /// Проверка того, подходит ли датчик для сохраняения id
        /// </summary>
        public bool CheckSensorIsIdSensor(DeviceSensorDataType? dataSourceType)
        {
            if (!dataSourceType.HasValue)
            {
                return false;
            }

            // True only for DriverId, DriverId2 and DriverId3.
            return _idSensorTypes.Contains(dataSourceType.Value);
        }

        /// <summary>
        /// Проверяет, нужно ли для этого устройства отображать датчик другого типа
        /// </summary>
        public bool NeedScoutDevicePortMapping(Guid deviceType)
        {
            // The answer rests entirely on ScoutDevices.IsMt600ProtocolFamily. CheckSensorDataPort
            // calls this before trying any port translation, so ports are translated there only
            // for device types for which it returns true.
            return ScoutDevices.IsMt600ProtocolFamily(deviceType);
        }

        /// <summary>
        /// Проверяет, соответствует ли датчик контроллера ожидаемому датчику для этого контроллера
        /// </summary>
        /// <param name="deviceType">Тип устройства</param>
        /// <param name="expectedSensor">Ожидаемый датчик</param>
        /// <param name="receivedSensor">Полученный датчик</param>
        public bool CheckSensorInfo(Guid deviceType, DeviceSensorInfo expectedSensor, DeviceSensorInfo receivedSensor)
        {
            // Both checks return a three-valued answer: true for a match, false for a mismatch and
            // null when one side lacks the value. Any false ends the comparison at once. Because
            // SensorPort and DataSourceType are read directly, a null expectedSensor or
            // receivedSensor throws NullReferenceException.
            bool? sensorDataPortIdentical = CheckSensorDataPort(deviceType, expectedSensor.SensorPort, receivedSensor.SensorPort);
            if (sensorDataPortIdentical == false)
            {
                return false;
            }

            bool? dataSourceTypesIdentical = CheckDataSourceType(expectedSensor.DataSourceType, receivedSensor.DataSourceType);
            if (dataSourceTypesIdentical == false)
            {
                return false;
            }

            // Reaching this line means neither check returned false, so each result is true or
            // null, and the sensors match when at least one is true. Example: expected port 5 with
            // no received port gives null, and expected Voltage with received VoltageEx gives
            // true, so the result is true. If one side lacks both port and type, both checks give
            // null and the result is false. If both sides lack both, each check sees two equal
            // nulls and returns true.
            return sensorDataPortIdentical != null || dataSourceTypesIdentical != null;
        }

        /// <summary>
        /// Проверяет, соответствуют ли идентификаторы датчиков
        /// </summary>
        /// <param name="deviceType">Тип устройства</param>
        /// <param name="expectedDataPort">Ожидаемый идентификатор</param>
        /// <param name="receivedDataPort">Полученный идентификатор</param>
        private bool? CheckSensorDataPort(Guid deviceType, ushort? expectedDataPort, ushort? receivedDataPort)
        {
            // Both values are widened to int? before the comparison. Lifted equality treats two
            // nulls as equal and a null against a value as unequal, so two missing ports count as
            // a match.
            int? expectedDataPortAsInt = expectedDataPort;
            int? receivedDataPortAsInt = receivedDataPort;
            if (expectedDataPortAsInt == receivedDataPortAsInt)
            {
                return true;
            }

            // Equal values returned above, so only one side can be missing here. That case is
            // reported as unknown rather than as a mismatch.
            if (expectedDataPort == null || receivedDataPort == null)
            {
                return null;
            }

            // Different port numbers on a device for which no translation applies are a plain
            // mismatch.
            if (!NeedScoutDevicePortMapping(deviceType))
            {
                return false;
            }

            // Translation is tried in both directions because either side may hold the packed
            // channel form while the other holds the translated number. Example for a device
            // routed to Mt600PortMapping: expected 0x8091 translates to 9, so a received 9
            // matches. For a device type with no table, ScoutDataDevicePortMapping returns the
            // channel unchanged, so both comparisons repeat the equality that already failed and
            // the result is false.
            if (ScoutDataDevicePortMapping(expectedDataPort.Value, deviceType) == receivedDataPort.Value)
            {
                return true;
            }

            // This is the reverse direction: the received value is translated and compared with
            // the raw expected value. Every untranslatable channel gives 16, so a raw 16 on one
            // side matches any such channel on the other. Two raw channels that translate to the
            // same number do not match each other here unless one of them equals the other's
            // translation.
            return ScoutDataDevicePortMapping(receivedDataPort.Value, deviceType) == expectedDataPort.Value;
        }

        /// <summary>
        /// Проверяет, соответствуют ли типы данных датчиков
        /// </summary>
        /// <param name="expectedDataType">Ожидаемый тип данных</param>
        /// <param name="receivedDataType">Полученный тип данных</param>
        private bool? CheckDataSourceType(DeviceSensorDataType? expectedDataType, DeviceSensorDataType? receivedDataType)
        {
            // Lifted equality: equal values, or two nulls, count as a match.
            if (expectedDataType == receivedDataType)
            {
                return true;
            }

            // One side missing gives an unknown result, not a mismatch.
            if (!expectedDataType.HasValue || !receivedDataType.HasValue)
            {
                return null;
            }

            // The lookup is keyed on the expected type only, so compatibility runs in one
            // direction. An expected type with no entry accepts nothing beyond equality; for
            // example, expected Temperature against received TemperatureExt gives false.
            if (!_allowedSensorDataTypesMap.TryGetValue(expectedDataType.Value, out var allowedDataTypes) || allowedDataTypes == null)
            {
                return false;
            }

            // Expected SecuredBinary with received DriverId gives true, because DriverId belongs
            // to none of the excluded sets. Expected RetranslatedDiscrete with received DInput
            // gives true. Expected Count with received Frequency gives false.
            return allowedDataTypes.Contains(receivedDataType.Value);
        }

        /// <summary>
        /// Маппинг со входов 4-х контроллерных устройств на входы устройств SCOUT
        /// </summary>
        /// <param name="deviceType">Тип устройства</param>
        public ushort ScoutDataDevicePortMapping(ushort channelNumber, Guid deviceType)
        {
            // Chooses a translation table by device type GUID. The three tables accept different
            // port numbers and return different results, so moving a device to another table
            // changes which channels match. The byte results widen to ushort.
            if (deviceType == ScoutDevices.ScoutMt700_285)
            {
                return Mt700_285PortMapping(channelNumber);
            }

            // ScoutMt600 and ScoutNavigator share the Mt600 table.
            if (deviceType == ScoutDevices.ScoutMt600 || deviceType == ScoutDevices.ScoutNavigator)
            {
                return Mt600PortMapping(channelNumber);
            }

            // These four device types share the Mt700 table.
            if (deviceType == ScoutDevices.ScoutAt100 || deviceType == ScoutDevices.ScoutMt700 || deviceType == ScoutDevices.ScoutMt700_Dvr || deviceType == ScoutDevices.ScoutMt850_860)
            {
                return Mt700PortMapping(channelNumber);
            }

            // Any other device type gets the channel back unchanged, so a comparison through this
            // method reduces to plain equality.
            return channelNumber;
        }

        /// <summary>
        /// Маппинг со входов 4-х контроллерных устройств на входы MT-600 devices
        /// </summary>
        public static byte Mt600PortMapping(ushort channelNumber)
        {
            // The 16-bit channel is read as three fields: bits 12 to 15 hold a type nibble, bits 4
            // to 11 a port number and bits 0 to 3 a subport. For example, 0x8032 gives type 8,
            // port 3 and subport 2. Casting the shifted value to byte drops the type nibble, so
            // the port is always in 0 to 255.
            byte type = (byte)((channelNumber >> 12) & 0x0f);
            byte portNumber = (byte)(channelNumber >> 4);
            byte subportNumber = (byte)(channelNumber & 0x0f);

            // Only type 8 is translated. Any other type nibble yields the fallback 16; this
            // includes a small raw value such as 5, whose top nibble is 0.
            if (type != 8)
            {
                return 16;
            }

            // Most ports map regardless of subport, so 0x8035 and 0x8030 both give 3. Ports 9 and
            // 10 instead use the subport to pick one of three results, and any other subport on
            // them falls back to 16.
            switch (portNumber)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                // Ports 13, 14 and 15 pass through unchanged, as ports 0 to 7 do.
                case 13:
                case 14:
                case 15:
                    return portNumber;
                // Port 16 covers channels 0x8100 to 0x810F and translates to 14, the same result
                // as port 14, so both match a received 14.
                case 16:
                    return 14;
                // Port 9 subports 0, 1 and 2 give 8, 9 and 10; for example, 0x8092 gives 10.
                case 9:
                    switch (subportNumber)
                    {
                        case 0: return 8;
                        case 1: return 9;
                        case 2: return 10;
                        default: return 16;
                    }
                // Port 10 subports 0, 1 and 2 give 11, 12 and 13, so 0x80A2 and a port 13 channel
                // such as 0x80D0 both give 13.
                case 10:
                    switch (subportNumber)
                    {
                        case 0: return 11;
                        case 1: return 12;
                        case 2: return 13;
                        default: return 16;
                    }
                // Port 17 covers channels 0x8110 to 0x811F and passes through as 17, the only
                // result above 16 that this table produces.
                case 17:
                    return 17;
                // Ports 8, 11 and 12, and ports 18 and above, fall back to 16.
                default:
                    return 16;
            }
        }

        /// <summary>
        /// Маппинг со входов 4-х контроллерных устройств на входы MT-700 devices
        /// </summary>
        public static byte Mt700PortMapping(ushort channelNumber)
        {
            // Uses the same field split as Mt600PortMapping: type nibble in bits 12 to 15, port in
            // bits 4 to 11 and subport in bits 0 to 3. A type other than 8 gives 16.
            byte type = (byte)((channelNumber >> 12) & 0x0f);
            byte portNumber = (byte)(channelNumber >> 4);
            byte subportNumber = (byte)(channelNumber & 0x0f);

            if (type != 8)
            {
                return 16;
            }

            // Unlike the Mt600 table, this one does not map ports 9, 10 and 15, and port 8 is the
            // subport-based port. The same channel can therefore translate differently by device:
            // 0x8091 gives 9 through the Mt600 table but 16 here.
            switch (portNumber)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    return portNumber;
                // Port 8 subports 0, 1 and 2 give 8, 9 and 10; for example, 0x8081 gives 9.
                case 8:
                    switch (subportNumber)
                    {
                        case 0: return 8;
                        case 1: return 9;
                        case 2: return 10;
                        default: return 16;
                    }
                // Port 14 gives 13, one lower than its own number.
                case 14:
                    return 13;

                // Ports 11 and 13 both give 14, so channels 0x80B0 and 0x80D0 translate alike.
                case 11:
                    return 14;

                case 13:
                    return 14;

                // Port 12 gives 15 whatever the subport; for example, 0x80C3 gives 15.
                case 12:
                    return 15;
                // Ports 9, 10 and 15, and ports 16 and above, fall back to 16, so no result from
                // this table exceeds 16.
                default:
                    return 16;
            }
        }

        /// <summary>
        /// Маппинг со входов 4-х контроллерных устройств на входы MT-700_285 devices
        /// </summary>
        public static byte Mt700_285PortMapping(ushort channelNumber)
        {
            // Uses the same field split and the same type 8 requirement as the other two tables.
            byte type = (byte)((channelNumber >> 12) & 0x0f);
            byte portNumber = (byte)(channelNumber >> 4);
            byte subportNumber = (byte)(channelNumber & 0x0f);

            if (type != 8)
            {
                return 16;
            }

            // This table gives ports 8, 9 and 10 only two subports each and adds a subport-based
            // port 15, so its numbering for ports 8 to 16 differs from both other tables.
            switch (portNumber)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    return portNumber;
                // Port 8 subports 0 and 1 give 8 and 9. Subport 2, which the Mt700 table maps to
                // 10, gives 16 here.
                case 8:
                    switch (subportNumber)
                    {
                        case 0: return 8;
                        case 1: return 9;
                        default: return 16;
                    }
                // Port 9 subports 0 and 1 give 10 and 11; for example, 0x8091 gives 11, where the
                // Mt600 table gives 9.
                case 9:
                    switch (subportNumber)
                    {
                        case 0: return 10;
                        case 1: return 11;
                        default: return 16;
                    }
                // Port 10 subports 0 and 1 give 12 and 13.
                case 10:
                    switch (subportNumber)
                    {
                        case 0: return 12;
                        case 1: return 13;
                        default: return 16;
                    }

                // Ports 13 and 14 shift up by one, to 14 and 15.
                case 13:
                    return 14;

                case 14:
                    return 15;

                // Port 16 covers channels 0x8100 to 0x810F and gives 13, the same as port 10
                // subport 1.
                case 16:
                    return 13;

                // Port 15 subport 0 gives 14 and subport 1 gives 15, the same results as ports 13
                // and 14.
                case 15:
                    switch (subportNumber)
                    {
                        case 0:
                            return 14;
                        case 1:
                            return 15;
                    }

                    // Any other port 15 subport leaves the inner switch without returning. The
                    // break then exits the outer switch, and the method ends at the final return
                    // of 16.
                    break;
                // Ports 11 and 12, and ports 17 and above, give 16.
                default:
                    return 16;
            }

            // Reached only through the port 15 break; every other case returns inside the switch.
            return 16;
        }

        #endregion
    }
}
