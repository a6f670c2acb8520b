/*
 * Builds the editor for one logical sensor of a unit in two steps. A sensor wrapper is matched by
 * the runtime type of its inner sensor object to a typed view model, and that view model is then
 * matched by its own type to a WPF view whose Model property receives it. The three-argument
 * CreateSensorView runs both steps in order, while callers holding a view model already can use
 * the one-argument overload alone. Both matchers are flat runs of independent type tests with no
 * else, so every test runs and the last one that matches decides the result. Input that matches
 * nothing yields null rather than an exception, and no state is kept between calls.
 */
using Scout.Explorer.Modules.Units.Sensors.Logical.AccelBrake;
using Scout.Explorer.Modules.Units.Sensors.Logical.Accidents;
using Scout.Explorer.Modules.Units.Sensors.Logical.Acceleration;
using Scout.Explorer.Modules.Units.Sensors.Logical.AccelToSide;
using Scout.Explorer.Modules.Units.Sensors.Logical.Accuracy;
using Scout.Explorer.Modules.Units.Sensors.Logical.ActiveWork;
using Scout.Explorer.Modules.Units.Sensors.Logical.Agriculture;
using Scout.Explorer.Modules.Units.Sensors.Logical.AlertButton;
using Scout.Explorer.Modules.Units.Sensors.Logical.AdditionalFuel;
using Scout.Explorer.Modules.Units.Sensors.Logical.AxleLoad;
using Scout.Explorer.Modules.Units.Sensors.Logical.AxleLoadTrips;
using Scout.Explorer.Modules.Units.Sensors.Logical.BackupPower;
using Scout.Explorer.Modules.Units.Sensors.Logical.BadRoad;
using Scout.Explorer.Modules.Units.Sensors.Logical.BarrelRotation;
using Scout.Explorer.Modules.Units.Sensors.Logical.BatteryCharging;
using Scout.Explorer.Modules.Units.Sensors.Logical.BatteryLevel;
using Scout.Explorer.Modules.Units.Sensors.Logical.BodyBlow;
using Scout.Explorer.Modules.Units.Sensors.Logical.BreakSystem;
using Scout.Explorer.Modules.Units.Sensors.Logical.CheckEngine;
using Scout.Explorer.Modules.Units.Sensors.Logical.CleaningEquipment;
using Scout.Explorer.Modules.Units.Sensors.Logical.DippedBeam;
using Scout.Explorer.Modules.Units.Sensors.Logical.DrivingSafety;
using Scout.Explorer.Modules.Units.Sensors.Logical.Pressure;
using Scout.Explorer.Modules.Units.Sensors.Logical.EmergencyLighting;
using Scout.Explorer.Modules.Units.Sensors.Logical.EngineCoolantTemperature;
using Scout.Explorer.Modules.Units.Sensors.Logical.EngineHours;
using Scout.Explorer.Modules.Units.Sensors.Logical.EngineSpeed;
using Scout.Explorer.Modules.Units.Sensors.Logical.EngineTemperature;
using Scout.Explorer.Modules.Units.Sensors.Logical.Error;
using Scout.Explorer.Modules.Units.Sensors.Logical.ExternalPower;
using Scout.Explorer.Modules.Units.Sensors.Logical.FillingModuleOpening;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelCounting;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelerDut;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelerId;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelerSect;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelerSot;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelFlow;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel;
using Scout.Explorer.Modules.Units.Sensors.Logical.GsmLevel;
using Scout.Explorer.Modules.Units.Sensors.Logical.Ignition;
using Scout.Explorer.Modules.Units.Sensors.Logical.Ladder;
using Scout.Explorer.Modules.Units.Sensors.Logical.MainBeam;
using Scout.Explorer.Modules.Units.Sensors.Logical.MainPower;
using Scout.Explorer.Modules.Units.Sensors.Logical.Mobileye;
using Scout.Explorer.Modules.Units.Sensors.Logical.Movement;
using Scout.Explorer.Modules.Units.Sensors.Logical.Odometer;
using Scout.Explorer.Modules.Units.Sensors.Logical.OpenCover;
using Scout.Explorer.Modules.Units.Sensors.Logical.ParkingLights;
using Scout.Explorer.Modules.Units.Sensors.Logical.Passenger;
using Scout.Explorer.Modules.Units.Sensors.Logical.Power;
using Scout.Explorer.Modules.Units.Sensors.Logical.SafetySystem;
using Scout.Explorer.Modules.Units.Sensors.Logical.SeatBelt;
using Scout.Explorer.Modules.Units.Sensors.Logical.SeatBeltLoaders;
using Scout.Explorer.Modules.Units.Sensors.Logical.Stop;
using Scout.Explorer.Modules.Units.Sensors.Logical.SwitchingComPump;
using Scout.Explorer.Modules.Units.Sensors.Logical.Temperature;
using Scout.Explorer.Modules.Units.Sensors.Logical.TankChamberTrailer;
using Scout.Explorer.Modules.Units.Sensors.Logical.TankChamberTza;
using Scout.Explorer.Modules.Units.Sensors.Logical.Truck;
using Scout.Explorer.Modules.Units.Sensors.Logical.TotalFuelConsumption;
using Scout.Explorer.Modules.Units.Sensors.Logical.TotalMileage;
using Scout.Explorer.Modules.Units.Sensors.Logical.Universal;
using Scout.Explorer.Modules.Units.Sensors.Logical.VirtualOdometer;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.TerminalProfiles;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Scout.Explorer.Modules.Units.Sensors.Logical
{
	/// <summary>
	/// Has no fields, so calls share nothing: every call allocates new view model and view objects,
	/// and two calls for the same sensor return distinct instances that do not see each other's
	/// edits.
	/// </summary>
	public static class SensorEditorFactory
	{
		/// <summary>
		/// NoInlining tells the JIT never to inline this method into its callers, so it always
		/// keeps its own stack frame; the same attribute sits on all three methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FrameworkElement CreateSensorView(UnitViewModel unit, TerminalProfileDto terminalProfile, SensorViewModel sensor)
		{
			// The view model is built first from unit, profile and sensor, then handed to the view
			// matcher. If the inner sensor type is not recognised, or the inner sensor is null,
			// the view model is null; every is test below is false for null, so the result is null
			// as well. A null sensor argument instead throws NullReferenceException when its
			// Sensor property is read.
			return SensorEditorFactory.CreateSensorView(SensorEditorFactory.CreateSensorViewModel(unit, terminalProfile, sensor));
		}

		/// <summary>
		/// Takes any LogicalSensorViewModel, so a view model built or changed elsewhere can get a
		/// view without the unit and profile being passed again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FrameworkElement CreateSensorView(LogicalSensorViewModel viewModel)
		{
			// Stays null unless a branch matches, so callers must handle a null element for view
			// model types missing from this list. Every view model type that CreateSensorViewModel
			// constructs has a branch here, so adding a sensor type means adding a branch to both
			// methods.
			FrameworkElement frameworkElement = null;
            // The tests are separate ifs rather than else-if, so each remaining test still runs
            // after a match. If one tested view model class ever derived from another tested
            // class, both tests would pass and the branch written later would replace the view
            // built earlier.
            if (viewModel is ActiveWorkSensorViewModel)
            {
                // In an object initializer the view's constructor finishes before Model is
                // assigned, so anything the constructor does cannot read the model yet; it is only
                // available once the initializer completes.
                frameworkElement = new ActiveWorkSensorView()
                {
                    Model = viewModel as ActiveWorkSensorViewModel
                };
            }
            // Ignition view models are built from the profile and the sensor only, without the
            // unit, so the Model this view receives carries no unit reference passed in by this
            // factory.
            if (viewModel is IgnitionSensorViewModel)
            {
                frameworkElement = new IgnitionSensorView()
                {
                    Model = viewModel as IgnitionSensorViewModel
                };
            }
            // Fuel level is one of the view models built with the unit, the profile and the typed
            // sensor, which is the argument pattern most branches of CreateSensorViewModel follow.
            if (viewModel is FuelLevelSensorViewModel)
            {
                frameworkElement = new FuelLevelSensorView()
                {
                    Model = viewModel as FuelLevelSensorViewModel
                };
            }
            // FuelCounting is tested before FuelerId here, whereas CreateSensorViewModel tests
            // FuelerId first; the order only changes the result when one object passes both tests.
            if (viewModel is FuelCountingSensorViewModel)
            {
                frameworkElement = new FuelCountingSensorView()
                {
                    Model = viewModel as FuelCountingSensorViewModel
                };
            }
            if (viewModel is FuelerIdSensorViewModel)
            {
                frameworkElement = new FuelerIdSensorView()
                {
                    Model = viewModel as FuelerIdSensorViewModel
                };
            }
            
			// Branches from here on follow the same shape: one type test, one view type, Model set
			// to the same instance that was tested.
			if (viewModel is BarrelRotationSensorViewModel)
			{
                frameworkElement = new BarrelRotationSensorView()
                {
                    Model = viewModel as BarrelRotationSensorViewModel
                };
			}
			if (viewModel is EngineSpeedSensorViewModel)
			{
                frameworkElement = new EngineSpeedSensorView()
                {
                    Model = viewModel as EngineSpeedSensorViewModel
                };
			}
			if (viewModel is TemperatureSensorViewModel)
			{
                frameworkElement = new TemperatureSensorView()
                {
                    Model = viewModel as TemperatureSensorViewModel
                };
			}
			if (viewModel is FuelFlowSensorViewModel)
			{
                frameworkElement = new FuelFlowSensorView()
                {
                    Model = viewModel as FuelFlowSensorViewModel
                };
			}
            // The view type for open cover is OpenCoverView, without the SensorView suffix most
            // other views here use, so a search for OpenCoverSensorView will not find it.
            if (viewModel is OpenCoverSensorViewModel)
            {
                frameworkElement = new OpenCoverView()
                {
                    Model = viewModel as OpenCoverSensorViewModel
                };
            }
			if (viewModel is AlertButtonSensorViewModel)
			{
                frameworkElement = new AlertButtonSensorView()
                {
                    Model = viewModel as AlertButtonSensorViewModel
                };
			}
			if (viewModel is PassengerSensorViewModel)
			{
                frameworkElement = new PassengerSensorView()
                {
                    Model = viewModel as PassengerSensorViewModel
                };
			}
			if (viewModel is TruckSensorViewModel)
			{
                frameworkElement = new TruckSensorView()
                {
                    Model = viewModel as TruckSensorViewModel
                };
			}
			if (viewModel is AdditionalFuelSensorViewModel)
			{
                frameworkElement = new AdditionalFuelSensorView()
                {
                    Model = viewModel as AdditionalFuelSensorViewModel
                };
			}
			if (viewModel is CleaningEquipmentSensorViewModel)
			{
                frameworkElement = new CleaningEquipmentSensorView()
                {
                    Model = viewModel as CleaningEquipmentSensorViewModel
                };
			}
			if (viewModel is DrivingSafetySensorViewModel)
			{
                frameworkElement = new DrivingSafetySensorView()
                {
                    Model = viewModel as DrivingSafetySensorViewModel
                };
			}
			// Accidents, Acceleration, MainPower and BackupPower each pair one view model type
			// with one view type; the view does not depend on which sensor object the view model
			// was built from.
			if (viewModel is AccidentsSensorViewModel)
			{
                frameworkElement = new AccidentsSensorView()
                {
                    Model = viewModel as AccidentsSensorViewModel
                };
			}
			if (viewModel is AccelerationSensorViewModel)
			{
                frameworkElement = new AccelerationSensorView()
                {
                    Model = viewModel as AccelerationSensorViewModel
                };
			}
			if (viewModel is MainPowerSensorViewModel)
			{
                frameworkElement = new MainPowerSensorView()
                {
                    Model = viewModel as MainPowerSensorViewModel
                };
			}
			if (viewModel is BackupPowerSensorViewModel)
			{
                frameworkElement = new BackupPowerSensorView()
                {
                    Model = viewModel as BackupPowerSensorViewModel
                };
			}
			// The three Fueler view models below (Dut, Sect, Sot) are built from the profile and
			// sensor alone, without the unit.
			if (viewModel is FuelerDutSensorViewModel)
			{
                frameworkElement = new FuelerDutSensorView()
                {
                    Model = viewModel as FuelerDutSensorViewModel
                };
			}
			if (viewModel is FuelerSectSensorViewModel)
			{
                frameworkElement = new FuelerSectSensorView()
                {
                    Model = viewModel as FuelerSectSensorViewModel
                };
			}
			if (viewModel is FuelerSotSensorViewModel)
			{
                frameworkElement = new FuelerSotSensorView()
                {
                    Model = viewModel as FuelerSotSensorViewModel
                };
			}
			// Odometer and VirtualOdometer are separate view model types with separate views, so
			// each can change without touching the other.
			if (viewModel is OdometerSensorViewModel)
			{
                frameworkElement = new OdometerSensorView()
                {
                    Model = viewModel as OdometerSensorViewModel
                };
			}
			if (viewModel is VirtualOdometerSensorViewModel)
			{
                frameworkElement = new VirtualOdometerSensorView()
                {
                    Model = viewModel as VirtualOdometerSensorViewModel
                };
			}
			if (viewModel is ParkingLightsSensorViewModel)
			{
                frameworkElement = new ParkingLightsSensorView()
                {
                    Model = viewModel as ParkingLightsSensorViewModel
                };
			}
			// The total fuel consumption view is named TotalFuelConsumptionView, while its view
			// model keeps the SensorViewModel suffix.
			if (viewModel is TotalFuelConsumptionSensorViewModel)
			{
                frameworkElement = new TotalFuelConsumptionView()
                {
                    Model = viewModel as TotalFuelConsumptionSensorViewModel
                };
			}
			if (viewModel is EngineHoursSensorViewModel)
			{
                frameworkElement = new EngineHoursSensorView()
                {
                    Model = viewModel as EngineHoursSensorViewModel
                };
			}
			// The view model matched here is the one CreateSensorViewModel builds from an
			// AxleWeightSensor.
			if (viewModel is AxleWeightSensorViewModel)
			{
                frameworkElement = new AxleWeightSensorView()
                {
                    Model = viewModel as AxleWeightSensorViewModel
                };
			}
			if (viewModel is TotalMileageSensorViewModel)
			{
                frameworkElement = new TotalMileageSensorView()
                {
                    Model = viewModel as TotalMileageSensorViewModel
                };
			}
			if (viewModel is DippedBeamSensorViewModel)
			{
                frameworkElement = new DippedBeamSensorView()
                {
                    Model = viewModel as DippedBeamSensorViewModel
                };
			}
			if (viewModel is MainBeamSensorViewModel)
			{
                frameworkElement = new MainBeamSensorView()
                {
                    Model = viewModel as MainBeamSensorViewModel
                };
			}
			if (viewModel is SeatBeltSensorViewModel)
			{
                frameworkElement = new SeatBeltSensorView()
                {
                    Model = viewModel as SeatBeltSensorViewModel
                };
			}
			if (viewModel is CheckEngineSensorViewModel)
			{
                frameworkElement = new CheckEngineSensorView()
                {
                    Model = viewModel as CheckEngineSensorViewModel
                };
			}
			if (viewModel is StopSensorViewModel)
			{
                frameworkElement = new StopSensorView()
                {
                    Model = viewModel as StopSensorViewModel
                };
			}
			if (viewModel is BreakSystemSensorViewModel)
			{
                frameworkElement = new BreakSystemSensorView()
                {
                    Model = viewModel as BreakSystemSensorViewModel
                };
			}
			// The view model class is BatteryChargingSensorViewModel, while the plugin sensor type
			// it is built from is BatteryCharingSensor, as spelled in CreateSensorViewModel.
			if (viewModel is BatteryChargingSensorViewModel)
			{
                frameworkElement = new BatteryChargingSensorView()
                {
                    Model = viewModel as BatteryChargingSensorViewModel
                };
			}
			if (viewModel is SafetySystemSensorViewModel)
			{
                frameworkElement = new SafetySystemSensorView()
                {
                    Model = viewModel as SafetySystemSensorViewModel
                };
			}
			if (viewModel is EngineTemperatureSensorViewModel)
			{
                frameworkElement = new EngineTemperatureSensorView()
                {
                    Model = viewModel as EngineTemperatureSensorViewModel
                };
			}
			if (viewModel is EngineCoolantTemperatureSensorViewModel)
			{
                frameworkElement = new EngineCoolantTemperatureSensorView()
                {
                    Model = viewModel as EngineCoolantTemperatureSensorViewModel
                };
			}
			if (viewModel is PressureSensorViewModel)
			{
                frameworkElement = new PressureSensorView()
                {
                    Model = viewModel as PressureSensorViewModel
                };
			}
			if (viewModel is GsmLevelSensorViewModel)
			{
                frameworkElement = new GsmLevelSensorView()
                {
                    Model = viewModel as GsmLevelSensorViewModel
                };
			}
			if (viewModel is AccuracySensorViewModel)
			{
                frameworkElement = new AccuracySensorView()
                {
                    Model = viewModel as AccuracySensorViewModel
                };
			}
			if (viewModel is BatteryLevelSensorViewModel)
			{
                frameworkElement = new BatteryLevelSensorView()
                {
                    Model = viewModel as BatteryLevelSensorViewModel
                };
			}
			if (viewModel is ExternalPowerSensorViewModel)
			{
                frameworkElement = new ExternalPowerSensorView()
                {
                    Model = viewModel as ExternalPowerSensorViewModel
                };
			}
			if (viewModel is MovementSensorViewModel)
			{
                frameworkElement = new MovementSensorView()
                {
                    Model = viewModel as MovementSensorViewModel
                };
			}
			if (viewModel is EmergencyLightingSensorViewModel)
			{
                frameworkElement = new EmergencyLightingSensorView()
                {
                    Model = viewModel as EmergencyLightingSensorViewModel
                };
			}
			// Left and right filling module openings use two distinct view model types and two
			// distinct views, one branch each, so a left view model always gets the left view and
			// a right one the right view.
			if (viewModel is LeftFillingModuleOpeningSensorViewModel)
			{
                frameworkElement = new LeftFillingModuleOpeningSensorView()
                {
                    Model = viewModel as LeftFillingModuleOpeningSensorViewModel
                };
			}
			if (viewModel is RightFillingModuleOpeningSensorViewModel)
			{
                frameworkElement = new RightFillingModuleOpeningSensorView()
                {
                    Model = viewModel as RightFillingModuleOpeningSensorViewModel
                };
			}
			if (viewModel is SwitchingComPumpSensorViewModel)
			{
                frameworkElement = new SwitchingComPumpSensorView()
                {
                    Model = viewModel as SwitchingComPumpSensorViewModel
                };
			}
			// The universal view model is built without the unit, like the Fueler, Agriculture,
			// Mobileye and AxleLoadTrips ones.
			if (viewModel is UniversalSensorViewModel)
			{
                frameworkElement = new UniversalSensorView()
                {
                    Model = viewModel as UniversalSensorViewModel
                };
			}
			if (viewModel is LadderSensorViewModel)
			{
                frameworkElement = new LadderSensorView()
                {
                    Model = viewModel as LadderSensorViewModel
                };
			}
			if (viewModel is TankChamberTrailerSensorViewModel)
			{
                frameworkElement = new TankChamberTrailerSensorView()
                {
                    Model = viewModel as TankChamberTrailerSensorViewModel
                };
			}
			if (viewModel is TankChamberTzaSensorViewModel)
			{
                frameworkElement = new TankChamberTzaSensorView()
                {
                    Model = viewModel as TankChamberTzaSensorViewModel
                };
			}
			if (viewModel is AgricultureSensorViewModel)
			{
                frameworkElement = new AgricultureSensorView()
                {
                    Model = viewModel as AgricultureSensorViewModel
                };
			}
			if (viewModel is MobileyeSensorViewModel)
			{
                frameworkElement = new MobileyeSensorView()
                {
                    Model = viewModel as MobileyeSensorViewModel
                };
			}
			if (viewModel is BadRoadSensorViewModel)
			{
                frameworkElement = new BadRoadSensorView()
                {
                    Model = viewModel as BadRoadSensorViewModel
                };
			}
			// BodyBlow is tested before SeatBeltLoaders here but after it in
			// CreateSensorViewModel; as with the other order differences, this only matters if one
			// object passes both tests.
			if (viewModel is BodyBlowSensorViewModel)
			{
                frameworkElement = new BodyBlowSensorView()
                {
                    Model = viewModel as BodyBlowSensorViewModel
                };
			}
			if (viewModel is SeatBeltLoadersSensorViewModel)
			{
                frameworkElement = new SeatBeltLoadersSensorView()
                {
                    Model = viewModel as SeatBeltLoadersSensorViewModel
                };
			}
			if (viewModel is AccelBrakeSensorViewModel)
			{
                frameworkElement = new AccelBrakeSensorView()
                {
                    Model = viewModel as AccelBrakeSensorViewModel
                };
			}
			if (viewModel is AccelToSideSensorViewModel)
			{
                frameworkElement = new AccelToSideSensorView()
                {
                    Model = viewModel as AccelToSideSensorViewModel
                };
			}
			// Error and ErrorDut have their own branches; ErrorDut is tested later, so if its view
			// model type ever derived from ErrorSensorViewModel, the ErrorDut view would replace
			// the Error view.
			if (viewModel is ErrorSensorViewModel)
			{
                frameworkElement = new ErrorSensorView()
                {
                    Model = viewModel as ErrorSensorViewModel
                };
			}
			if (viewModel is ErrorDutSensorViewModel)
			{
                frameworkElement = new ErrorDutSensorView()
                {
                    Model = viewModel as ErrorDutSensorViewModel
                };
			}
			if (viewModel is AxleLoadTripsSensorViewModel)
			{
                frameworkElement = new AxleLoadTripsSensorView()
                {
                    Model = viewModel as AxleLoadTripsSensorViewModel
                };
			}
            // Power is the last test, so for a view model that matches it, nothing tested before
            // it can decide the result.
            if (viewModel is PowerSensorViewModel)
            {
                frameworkElement = new PowerSensorView() { 
                    Model = viewModel as PowerSensorViewModel
                };
            }
			// Returns the view from the last matching branch, or null when the view model is null
			// or of a type no branch names.
			return frameworkElement;
		}

		/// <summary>
		/// Chooses a view model by the runtime type of sensor.Sensor, forwarding unit and
		/// terminalProfile unchanged; it does not check them for null itself.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static LogicalSensorViewModel CreateSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, SensorViewModel sensor)
		{
			// Remains null when sensor.Sensor is null or of a type not listed, because every is
			// test below is false in both cases.
			LogicalSensorViewModel logicalSensorViewModel = null;
            // This is the only branch that passes the SensorViewModel wrapper itself rather than
            // the cast inner sensor, and it also omits the unit.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.ActiveWork.ActiveWorkSensor)
            {
                logicalSensorViewModel = new ActiveWorkSensorViewModel(terminalProfile, sensor);
            }
            // The plugin sensor types have no using directive in this file, so each is written
            // with its full namespace in both the test and the cast.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Ignition.IgnitionSensor)
            {
                // The cast repeats the type just tested, so the constructor always receives a
                // non-null typed sensor of that exact type.
                logicalSensorViewModel = new IgnitionSensorViewModel(terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Ignition.IgnitionSensor);
            }
            // Unit, profile and the typed sensor in that order is the argument pattern most
            // branches below use.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel.FuelLevelSensor)
            {
                logicalSensorViewModel = new FuelLevelSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel.FuelLevelSensor);
            }
            // FuelerId is tested before FuelCounting here; the view matcher tests them the other
            // way round.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId.FuelerIdSensor)
            {
                logicalSensorViewModel = new FuelerIdSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId.FuelerIdSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FuelCounting.FuelCountingSensor)
            {
                logicalSensorViewModel = new FuelCountingSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FuelCounting.FuelCountingSensor);
            }

            // Each branch below constructs a new view model whenever its test passes, even if an
            // earlier branch already assigned one, so the last passing test decides the returned
            // object.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.BarrelRotation.BarrelRotationSensor)
            {
                logicalSensorViewModel = new BarrelRotationSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.BarrelRotation.BarrelRotationSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.EngineSpeed.EngineSpeedSensor)
            {
                logicalSensorViewModel = new EngineSpeedSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.EngineSpeed.EngineSpeedSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Temperature.TemperatureSensor)
            {
                logicalSensorViewModel = new TemperatureSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Temperature.TemperatureSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlow.FuelFlowSensor)
            {
                logicalSensorViewModel = new FuelFlowSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlow.FuelFlowSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.OpenCover.OpenCoverSensor)
            {
                logicalSensorViewModel = new OpenCoverSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.OpenCover.OpenCoverSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.AlertButton.AlertButtonSensor)
            {
                logicalSensorViewModel = new AlertButtonSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.AlertButton.AlertButtonSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Passenger.PassengerSensor)
            {
                logicalSensorViewModel = new PassengerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Passenger.PassengerSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Truck.TruckSensor)
            {
                logicalSensorViewModel = new TruckSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Truck.TruckSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.AdditionalFuel.AdditionalFuelSensor)
            {
                logicalSensorViewModel = new AdditionalFuelSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.AdditionalFuel.AdditionalFuelSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.CleaningEquipment.CleaningEquipmentSensor)
            {
                logicalSensorViewModel = new CleaningEquipmentSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.CleaningEquipment.CleaningEquipmentSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.DrivingSafety.DrivingSafetySensor)
            {
                logicalSensorViewModel = new DrivingSafetySensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.DrivingSafety.DrivingSafetySensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Accidents.AccidentsSensor)
            {
                logicalSensorViewModel = new AccidentsSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Accidents.AccidentsSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration.AccelerationSensor)
            {
                logicalSensorViewModel = new AccelerationSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration.AccelerationSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.MainPower.MainPowerSensor)
            {
                logicalSensorViewModel = new MainPowerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.MainPower.MainPowerSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.BackupPower.BackupPowerSensor)
            {
                logicalSensorViewModel = new BackupPowerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.BackupPower.BackupPowerSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Accidents.AccidentsSensor)
            {
                logicalSensorViewModel = new AccidentsSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Accidents.AccidentsSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.MainPower.MainPowerSensor)
            {
                logicalSensorViewModel = new MainPowerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.MainPower.MainPowerSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.BackupPower.BackupPowerSensor)
            {
                logicalSensorViewModel = new BackupPowerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.BackupPower.BackupPowerSensor);
            }
            // FuelerDut, FuelerSect and FuelerSot are built from the profile and typed sensor
            // only, without the unit.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FuelerDUT.FuelerDutSensor)
            {
                logicalSensorViewModel = new FuelerDutSensorViewModel(terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FuelerDUT.FuelerDutSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect.FuelerSectSensor)
            {
                logicalSensorViewModel = new FuelerSectSensorViewModel(terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect.FuelerSectSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSOT.FuelerSotSensor)
            {
                logicalSensorViewModel = new FuelerSotSensorViewModel(terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSOT.FuelerSotSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Odometer.OdometerSensor)
            {
                logicalSensorViewModel = new OdometerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Odometer.OdometerSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.VirtualOdometer.VirtualOdometerSensor)
            {
                logicalSensorViewModel = new VirtualOdometerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.VirtualOdometer.VirtualOdometerSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.ParkingLights.ParkingLightsSensor)
            {
                logicalSensorViewModel = new ParkingLightsSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.ParkingLights.ParkingLightsSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.TotalFuelConsumption.TotalFuelConsumptionSensor)
            {
                logicalSensorViewModel = new TotalFuelConsumptionSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.TotalFuelConsumption.TotalFuelConsumptionSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.EngineHours.EngineHoursSensor)
            {
                logicalSensorViewModel = new EngineHoursSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.EngineHours.EngineHoursSensor);
            }
            // An AxleWeightSensor yields an AxleWeightSensorViewModel, the type the view matcher
            // pairs with AxleWeightSensorView.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.AxleWeight.AxleWeightSensor)
            {
                logicalSensorViewModel = new AxleWeightSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.AxleWeight.AxleWeightSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.TotalMileage.TotalMileageSensor)
            {
                logicalSensorViewModel = new TotalMileageSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.TotalMileage.TotalMileageSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.DippedBeam.DippedBeamSensor)
            {
                logicalSensorViewModel = new DippedBeamSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.DippedBeam.DippedBeamSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.MainBeam.MainBeamSensor)
            {
                logicalSensorViewModel = new MainBeamSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.MainBeam.MainBeamSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.SeatBelt.SeatBeltSensor)
            {
                logicalSensorViewModel = new SeatBeltSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.SeatBelt.SeatBeltSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.CheckEngine.CheckEngineSensor)
            {
                logicalSensorViewModel = new CheckEngineSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.CheckEngine.CheckEngineSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Stop.StopSensor)
            {
                logicalSensorViewModel = new StopSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Stop.StopSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.BreakSystem.BreakSystemSensor)
            {
                logicalSensorViewModel = new BreakSystemSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.BreakSystem.BreakSystemSensor);
            }
            // The tested sensor type is BatteryCharingSensor as it stands, while the resulting
            // view model is BatteryChargingSensorViewModel.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.BatteryCharging.BatteryCharingSensor)
            {
                logicalSensorViewModel = new BatteryChargingSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.BatteryCharging.BatteryCharingSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.SafetySystem.SafetySystemSensor)
            {
                logicalSensorViewModel = new SafetySystemSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.SafetySystem.SafetySystemSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.EngineTemperature.EngineTemperatureSensor)
            {
                logicalSensorViewModel = new EngineTemperatureSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.EngineTemperature.EngineTemperatureSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.EngineCoolantTemperature.EngineCoolantTemperatureSensor)
            {
                logicalSensorViewModel = new EngineCoolantTemperatureSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.EngineCoolantTemperature.EngineCoolantTemperatureSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Pressure.PressureSensor)
            {
                logicalSensorViewModel = new PressureSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Pressure.PressureSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.GsmLevel.GsmLevelSensor)
            {
                logicalSensorViewModel = new GsmLevelSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.GsmLevel.GsmLevelSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Accuracy.AccuracySensor)
            {
                logicalSensorViewModel = new AccuracySensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Accuracy.AccuracySensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.BatteryLevel.BatteryLevelSensor)
            {
                logicalSensorViewModel = new BatteryLevelSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.BatteryLevel.BatteryLevelSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.ExternalPower.ExternalPowerSensor)
            {
                logicalSensorViewModel = new ExternalPowerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.ExternalPower.ExternalPowerSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Movement.MovementSensor)
            {
                logicalSensorViewModel = new MovementSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Movement.MovementSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.EmergencyLighting.EmergencyLightingSensor)
            {
                logicalSensorViewModel = new EmergencyLightingSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.EmergencyLighting.EmergencyLightingSensor);
            }
            // Left and right filling module sensors are distinct plugin types, mapped to
            // LeftFillingModuleOpeningSensorViewModel and RightFillingModuleOpeningSensorViewModel
            // respectively.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FillingModuleOpening.FillingLeftModuleOpeningSensor)
            {
                logicalSensorViewModel = new LeftFillingModuleOpeningSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FillingModuleOpening.FillingLeftModuleOpeningSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.FillingModuleOpening.FillingRightModuleOpeningSensor)
            {
                logicalSensorViewModel = new RightFillingModuleOpeningSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.FillingModuleOpening.FillingRightModuleOpeningSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.SwitchingComPump.SwitchingComPumpSensor)
            {
                logicalSensorViewModel = new SwitchingComPumpSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.SwitchingComPump.SwitchingComPumpSensor);
            }
            // The universal view model takes no unit; the profile and typed sensor are all it
            // receives from this factory.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Universal.UniversalSensor)
            {
                logicalSensorViewModel = new UniversalSensorViewModel(terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Universal.UniversalSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Ladder.LadderSensor)
            {
                logicalSensorViewModel = new LadderSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Ladder.LadderSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTrailer.TankChamberTrailerSensor)
            {
                logicalSensorViewModel = new TankChamberTrailerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTrailer.TankChamberTrailerSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTza.TankChamberTzaSensor)
            {
                logicalSensorViewModel = new TankChamberTzaSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTza.TankChamberTzaSensor);
            }
            // Agriculture and Mobileye are built from the profile and typed sensor only, without
            // the unit, like the universal sensor.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Agriculture.AgricultureSensor)
            {
                logicalSensorViewModel = new AgricultureSensorViewModel(terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Agriculture.AgricultureSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Mobileye.MobileyeSensor)
            {
                logicalSensorViewModel = new MobileyeSensorViewModel(terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Mobileye.MobileyeSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.BadRoad.BadRoadSensor)
            {
                logicalSensorViewModel = new BadRoadSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.BadRoad.BadRoadSensor);
            }
            // SeatBeltLoaders is tested before BodyBlow here, the reverse of the view matcher;
            // both branches exist in each method.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.SeatBeltLoaders.SeatBeltLoadersSensor)
            {
                logicalSensorViewModel = new SeatBeltLoadersSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.SeatBeltLoaders.SeatBeltLoadersSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.BodyBlow.BodyBlowSensor)
            {
                logicalSensorViewModel = new BodyBlowSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.BodyBlow.BodyBlowSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.AccelBrake.AccelBrakeSensor)
            {
                logicalSensorViewModel = new AccelBrakeSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.AccelBrake.AccelBrakeSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.AccelToSide.AccelToSideSensor)
            {
                logicalSensorViewModel = new AccelToSideSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.AccelToSide.AccelToSideSensor);
            }
            // Error and ErrorDut are separate plugin types with separate branches; ErrorDut is
            // tested later, so it would win for an object that passed both tests.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Error.ErrorSensor)
            {
                logicalSensorViewModel = new ErrorSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Error.ErrorSensor);
            }
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.ErrorDut.ErrorDutSensor)
            {
                logicalSensorViewModel = new ErrorDutSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.ErrorDut.ErrorDutSensor);
            }
            // AxleLoadTrips is built without the unit, from the profile and typed sensor only.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.AxleLoadTrips.AxleLoadTripsSensor)
            {
                logicalSensorViewModel = new AxleLoadTripsSensorViewModel(terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.AxleLoadTrips.AxleLoadTripsSensor);
            }
            // The plugin type is PowerLogicSensor, mapped to PowerSensorViewModel; as the last
            // test, it decides the result for any object it matches.
            if (sensor.Sensor is Scout.Plugins.Core.Sensors.LogicalSensors.Power.PowerLogicSensor)
            {
                logicalSensorViewModel = new PowerSensorViewModel(unit, terminalProfile, sensor.Sensor as Scout.Plugins.Core.Sensors.LogicalSensors.Power.PowerLogicSensor);
            }
			// Returns the view model from the last passing test, or null; the one-argument
			// CreateSensorView then maps it to a view, or passes the null through.
			return logicalSensorViewModel;
		}
	}
}
