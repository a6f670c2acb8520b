/*
 * Edits the navigation-filter settings in a terminal profile for one unit, and can send the same
 * settings to many terminals at once. Each nullable property mirrors one field of
 * TerminalProfile.FilterOptions. Its setter stores a new non-null value, writes it into the
 * options (converting metres to kilometres where needed), sets IsChanged and raises a
 * notification. FillFromTerminalProfile reads every field back through those setters, and the
 * string indexer reports range errors for binding validation. ApplyForGroup loads unit groups,
 * lets the user pick targets in a dialog, sends the current options for their terminals, and shows
 * how many succeeded and failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Plugins.Core;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Platform.Library.Collections;

namespace Scout.Explorer.Modules.Units.Filtration
{
	/// <summary>
	/// Edits go straight into the object returned by TerminalProfile.FilterOptions as each property
	/// changes. No separate copy is kept, so there is nothing to commit or roll back here.
	/// </summary>
	public class FiltrationViewModel : ViewModelBase
	{
		/// <summary>
		/// Called once per mass-apply response with the unit ids of every chosen target that had a
		/// terminal, whether or not that terminal's update succeeded; may be null.
		/// </summary>
		private readonly Action<int[]> _onMassProfileApplyCallback;
		private TerminalProfileDto _terminalProfile;
		/// <summary>
		/// These fields are nullable so a cleared editor can be represented. The setters never
		/// store null, so once filled a field keeps its last non-null value.
		/// </summary>
		private bool? _useEngineFilter;
		private double? _minTralMileageM;
		private double? _minSatteliteCount;
		private double? _minMoveMileageM;
		private double? _minMoveSpeed;
		private double? _maxMoveSpeed;
		private TimeSpan? _minBreakTime;
		private TimeSpan? _minStopTime;
		private double? _smoothingVelocityThresholdKmh;
		private double? _smoothingAccelerationThresholdKmhs;
		private bool? _useAltitude;
		private bool _canEdit;

		/// <summary>
		/// May be null, or wrap a null Unit; in that case CanEdit is false and CanApplyForGroup
		/// returns false.
		/// </summary>
		public UnitViewModel Unit { get; private set; }

		public TerminalProfileDto TerminalProfile
		{
			get { return _terminalProfile; }
			// Setting the profile repopulates every field from it. The setters write the values
			// back into the same profile, and IsChanged keeps the value it had before.
			set { _terminalProfile = value; FillFromTerminalProfile(); }
		}

		/// <summary>
		/// Assigning TerminalProfile already runs FillFromTerminalProfile. The explicit second call
		/// reads the same values, so each setter returns early on equality. Editing is allowed only
		/// for roles ranked above PositionRole.User.
		/// </summary>
		public FiltrationViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, Action<int[]> onMassProfileApplyCallback)
		{
			_onMassProfileApplyCallback = onMassProfileApplyCallback;
			Unit = unit;
			TerminalProfile = terminalProfile;
			FillFromTerminalProfile();
			if (unit == null || unit.Unit == null)
				CanEdit = false;
			else
				CanEdit = unit.Unit.Role > PositionRole.User;
			DefaultCommand = new DelegateCommand(SetDefault);
			// CanApplyForGroup doubles as the command's can-execute check, and ApplyForGroup
			// checks it again before doing anything.
			ApplyForGroupCommand = new DelegateCommand(ApplyForGroup, CanApplyForGroup);
		}

		#region Filtration props

		#region UseEngineFilter

		public bool? UseEngineFilter
		{
			get { return _useEngineFilter; }
			set
			{
				// Lifted nullable equality: null == null is true, so clearing an already-empty
				// field does nothing. Setting null over a stored value is not equal, so the value
				// is not stored but the notification still fires, and the view re-reads the old
				// value. Every setter below follows this pattern.
				if (_useEngineFilter == value) return;
				if (value.HasValue)
				{
					_useEngineFilter = value;
					// A non-null bool is always valid, so any real value is copied into the
					// profile.
					if (UseEngineFilterIsValid) TerminalProfile.FilterOptions.MotorSensorAdjustment = _useEngineFilter.Value;
					IsChanged = true;
				}
				RaisePropertyChanged("UseEngineFilter");
			}
		}

		public bool UseEngineFilterIsValid
		{
			get { return _useEngineFilter.HasValue; }
		}

		public string UseEngineFilterInvalidText { get { return null; } }

		#endregion

		#region MinTralMileageM

		public double? MinTralMileageM
		{
			get { return _minTralMileageM; }
			set
			{
				if (_minTralMileageM == value) return;
				if (value.HasValue)
				{
					_minTralMileageM = value;
					// Metres become kilometres: 500 m is stored as 0.5 km. Out-of-range input is
					// clamped in the profile only. With 0.5 m the profile gets 1/1000 = 0.001 km,
					// while the field keeps 0.5 so the view shows it and validation reports it.
					if (MinTralMileageIsValid) TerminalProfile.FilterOptions.MinTralMileageKm = _minTralMileageM.Value/1000;
					else if (!_minTralMileageM.HasValue || _minTralMileageM < MinTralMileageMMinValue) TerminalProfile.FilterOptions.MinTralMileageKm = MinTralMileageMMinValue/1000;
					else TerminalProfile.FilterOptions.MinTralMileageKm = MinTralMileageMMaxValue/1000;
					IsChanged = true;
				}
				RaisePropertyChanged("MinTralMileageM");
			}
		}

		public double MinTralMileageMMaxValue
		{
			get { return 999999999; }
		}

		public double MinTralMileageMMinValue
		{
			get { return 1; }
		}

		/// <summary>
		/// Null counts as invalid, so the indexer returns MinTralMileageInvalidText for an empty
		/// field.
		/// </summary>
		public bool MinTralMileageIsValid
		{
			get
			{
				if (!_minTralMileageM.HasValue) return false;
				return (MinTralMileageMMinValue <= _minTralMileageM) && (_minTralMileageM <= MinMoveMileageMMaxValue);
			}
		}

		public string MinTralMileageInvalidText
		{
			get
			{
				// Builds the bound message: empty gives the range as "(min..max)", too small gives
				// the minimum, too large gives the maximum, and an in-range value gives null.
				if (!_minTralMileageM.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, MinTralMileageMMinValue, MinTralMileageMMaxValue);
				if (_minTralMileageM < MinTralMileageMMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, MinTralMileageMMinValue);
				if (_minTralMileageM > MinTralMileageMMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, MinTralMileageMMaxValue);
				return null;
			}
		}

		#endregion

		#region MinSatteliteCount

		public double? MinSatteliteCount
		{
			get { return _minSatteliteCount; }
			set
			{
				if (_minSatteliteCount == value) return;
				if (value.HasValue)
				{
					_minSatteliteCount = value;
					// The cast truncates, so 7.9 satellites is stored as 7. Values outside 0..12
					// are clamped: -1 becomes 0 and 15 becomes 12.
					if (MinSatteliteCountIsValid) TerminalProfile.FilterOptions.MinSatelliteCount = (int)_minSatteliteCount.Value;
					else if (!_minSatteliteCount.HasValue || _minSatteliteCount < MinSatteliteCountMinValue) TerminalProfile.FilterOptions.MinSatelliteCount = (int)MinSatteliteCountMinValue;
					else TerminalProfile.FilterOptions.MinSatelliteCount = (int)MinSatteliteCountMaxValue;
					IsChanged = true;
				}
				RaisePropertyChanged("MinSatteliteCount");
			}
		}

		public double MinSatteliteCountMaxValue
		{
			get { return 12; }
		}

		public double MinSatteliteCountMinValue
		{
			get { return 0; }
		}

		public bool MinSatteliteCountIsValid
		{
			get
			{
				if (!_minSatteliteCount.HasValue) return false;
				return (MinSatteliteCountMinValue <= _minSatteliteCount) && (_minSatteliteCount <= MinSatteliteCountMaxValue);
			}
		}

		public string MinSatteliteCountInvalidText
		{
			get
			{
				if (!_minSatteliteCount.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, MinSatteliteCountMinValue, MinSatteliteCountMaxValue);
				if (_minSatteliteCount < MinSatteliteCountMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, MinSatteliteCountMinValue);
				if (_minSatteliteCount > MinSatteliteCountMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, MinSatteliteCountMaxValue);
				return null;
			}
		}

		#endregion

		#region MinMoveMileageM

		public double? MinMoveMileageM
		{
			get { return _minMoveMileageM; }
			set
			{
				if (_minMoveMileageM == value) return;
				if (value.HasValue)
				{
					_minMoveMileageM = value;
					// Same conversion and clamping as MinTralMileageM but with a 20 m floor.
					// Entering 15 m writes 20/1000 = 0.02 km to the profile, while the field stays
					// at 15.
					if (MinMoveMileageIsValid) TerminalProfile.FilterOptions.MinMovementMileageKm = _minMoveMileageM.Value/1000;
					else if (!_minMoveMileageM.HasValue || _minMoveMileageM < MinMoveMileageMMinValue) TerminalProfile.FilterOptions.MinMovementMileageKm = MinMoveMileageMMinValue/1000;
					else TerminalProfile.FilterOptions.MinMovementMileageKm = MinMoveMileageMMaxValue/1000;
					IsChanged = true;
				}
				RaisePropertyChanged("MinMoveMileageM");
			}
		}

		public double MinMoveMileageMMaxValue
		{
			get { return 999999999; }
		}

		public double MinMoveMileageMMinValue
		{
			// Lower bound in metres; FillFromTerminalProfile multiplies the profile's kilometres
			// by 1000 before comparing against it.
			get { return 20; }
		}

		public bool MinMoveMileageIsValid
		{
			get
			{
				if (!_minMoveMileageM.HasValue) return false;
				return (MinMoveMileageMMinValue <= _minMoveMileageM) && (_minMoveMileageM <= MinMoveMileageMMaxValue);
			}
		}

		public string MinMoveMileageInvalidText
		{
			get
			{
				if (!_minMoveMileageM.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, MinMoveMileageMMinValue, MinMoveMileageMMaxValue);
				if (_minMoveMileageM < MinMoveMileageMMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, MinMoveMileageMMinValue);
				if (_minMoveMileageM > MinMoveMileageMMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, MinMoveMileageMMaxValue);
				return null;
			}
		}

		#endregion

		#region MinMoveSpeed

		public double? MinMoveSpeed
		{
			get { return _minMoveSpeed; }
			set
			{
				if (_minMoveSpeed == value) return;
				if (value.HasValue)
				{
					_minMoveSpeed = value;
					// Unlike the mileage setters, there is no clamping. An out-of-range speed such
					// as 20 leaves the profile's previous value in place, while the field holds 20
					// and validation reports it.
					if (MinMoveSpeedIsValid) TerminalProfile.FilterOptions.MinMovementSpeedKmh = _minMoveSpeed.Value;
					IsChanged = true;
				}
				RaisePropertyChanged("MinMoveSpeed");
			}
		}

		public double MinMoveSpeedMaxValue
		{
			get { return 15; }
		}

		public double MinMoveSpeedMinValue
		{
			get { return 0; }
		}

		public bool MinMoveSpeedIsValid
		{
			get
			{
				if (!_minMoveSpeed.HasValue) return false;
				return (MinMoveSpeedMinValue <= _minMoveSpeed) && (_minMoveSpeed <= MinMoveSpeedMaxValue);
			}
		}

		public string MinMoveSpeedInvalidText
		{
			get
			{
				if (!_minMoveSpeed.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, MinMoveSpeedMinValue, MinMoveSpeedMaxValue);
				if (_minMoveSpeed < MinMoveSpeedMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, MinMoveSpeedMinValue);
				if (_minMoveSpeed > MinMoveSpeedMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, MinMoveSpeedMaxValue);
				return null;
			}
		}

		#endregion

		#region MaxMoveSpeed

		public double? MaxMoveSpeed
		{
			get { return _maxMoveSpeed; }
			set
			{
				if (_maxMoveSpeed == value) return;
				if (value.HasValue)
				{
					_maxMoveSpeed = value;
					// Written only when within 0..350. Otherwise the profile keeps its previous
					// maximum, as with MinMoveSpeed.
					if (MaxMoveSpeedIsValid) TerminalProfile.FilterOptions.MaxMovementSpeedKmh = _maxMoveSpeed.Value;
					IsChanged = true;
				}
				RaisePropertyChanged("MaxMoveSpeed");
			}
		}

		public double MaxMoveSpeedMaxValue
		{
			get { return 350; }
		}

		public double MaxMoveSpeedMinValue
		{
			get { return 0; }
		}

		public bool MaxMoveSpeedIsValid
		{
			get
			{
				if (!_maxMoveSpeed.HasValue) return false;
				return (MaxMoveSpeedMinValue <= _maxMoveSpeed) && (_maxMoveSpeed <= MaxMoveSpeedMaxValue);
			}
		}

		public string MaxMoveSpeedInvalidText
		{
			get
			{
				if (!_maxMoveSpeed.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, MaxMoveSpeedMinValue, MaxMoveSpeedMaxValue);
				if (_maxMoveSpeed < MaxMoveSpeedMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, MaxMoveSpeedMinValue);
				if (_maxMoveSpeed > MaxMoveSpeedMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, MaxMoveSpeedMaxValue);
				return null;
			}
		}

		#endregion

		#region MinBreakTime

		public TimeSpan? MinBreakTime
		{
			get { return _minBreakTime; }
			set
			{
				if (_minBreakTime == value) return;
				if (value.HasValue)
				{
					_minBreakTime = value;
					// Lifted TimeSpan comparisons: 3 minutes is below the 5-minute minimum, so the
					// profile keeps its previous break duration.
					if (MinBreakTimeIsValid) TerminalProfile.FilterOptions.MinBreakDuration = _minBreakTime.Value;
					IsChanged = true;
				}
				RaisePropertyChanged("MinBreakTime");
			}
		}

		public TimeSpan? MinBreakTimeMaxValue
		{
			get { return new TimeSpan(23, 59, 59); }
		}

		public TimeSpan? MinBreakTimeMinValue
		{
			get { return TimeSpan.FromMinutes(5); }
		}

		/// <summary>
		/// Compares against the nullable bounds; a comparison involving null is false, which is why
		/// the HasValue check comes first.
		/// </summary>
		public bool MinBreakTimeIsValid
		{
			get
			{
				if (!_minBreakTime.HasValue) return false;
				return (MinBreakTimeMinValue <= _minBreakTime) && (_minBreakTime <= MinBreakTimeMaxValue);
			}
		}

		public string MinBreakTimeInvalidText
		{
			get
			{
				if (!_minBreakTime.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, MinBreakTimeMinValue, MinBreakTimeMaxValue);
				if (_minBreakTime < MinBreakTimeMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, MinBreakTimeMinValue);
				if (_minBreakTime > MinBreakTimeMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, MinBreakTimeMaxValue);
				return null;
			}
		}

		#endregion

		#region MinStopTime

		public TimeSpan? MinStopTime
		{
			get { return _minStopTime; }
			set
			{
				if (_minStopTime == value) return;
				if (value.HasValue)
				{
					_minStopTime = value;
					// Any duration from zero to 23:59:59 is copied to the profile's parking
					// duration; other values leave it unchanged.
					if (MinStopTimeIsValid) TerminalProfile.FilterOptions.MinParkingDuration = _minStopTime.Value;
					IsChanged = true;
				}
				RaisePropertyChanged("MinStopTime");
			}
		}

		public TimeSpan? MinStopTimeMaxValue
		{
			get { return new TimeSpan(23, 59, 59); }
		}

		public TimeSpan? MinStopTimeMinValue
		{
			get { return TimeSpan.Zero; }
		}

		public bool MinStopTimeIsValid
		{
			get
			{
				if (!_minStopTime.HasValue) return false;
				return (MinStopTimeMinValue <= _minStopTime) && (_minStopTime <= MinStopTimeMaxValue);
			}
		}

		public string MinStopTimeInvalidText
		{
			get
			{
				if (!_minStopTime.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, MinStopTimeMinValue, MinStopTimeMaxValue);
				if (_minStopTime < MinStopTimeMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, MinStopTimeMinValue);
				if (_minStopTime > MinStopTimeMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, MinStopTimeMaxValue);
				return null;
			}
		}

		#endregion

		#region SmoothingVelocityThresholdKmh

		public double? SmoothingVelocityThresholdKmh
		{
			get { return _smoothingVelocityThresholdKmh; }
			set
			{
				if (_smoothingVelocityThresholdKmh == value) return;
				if (value.HasValue)
				{
					_smoothingVelocityThresholdKmh = value;
					// The upper bound is double.MaxValue, so in practice any non-negative finite
					// value is accepted. NaN fails both comparisons and positive infinity exceeds
					// the maximum, so neither is written.
					if (SmoothingVelocityThresholdIsValid) TerminalProfile.FilterOptions.SmoothingVelocityThresholdKmh = _smoothingVelocityThresholdKmh.Value;
					IsChanged = true;
				}
				RaisePropertyChanged("SmoothingVelocityThresholdKmh");
			}
		}

		public double SmoothingVelocityThresholdKmhMaxValue
		{
			get { return double.MaxValue; }
		}

		public double SmoothingVelocityThresholdKmhMinValue
		{
			get { return 0; }
		}

		public bool SmoothingVelocityThresholdIsValid
		{
			get
			{
				if (!_smoothingVelocityThresholdKmh.HasValue) return false;
				// Returns false for NaN, since every comparison with NaN is false.
				return (SmoothingVelocityThresholdKmhMinValue <= _smoothingVelocityThresholdKmh) && (_smoothingVelocityThresholdKmh <= SmoothingVelocityThresholdKmhMaxValue);
			}
		}

		public string SmoothingVelocityThresholdInvalidText
		{
			get
			{
				if (!_smoothingVelocityThresholdKmh.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, SmoothingVelocityThresholdKmhMinValue, SmoothingVelocityThresholdKmhMaxValue);
				if (_smoothingVelocityThresholdKmh < SmoothingVelocityThresholdKmhMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, SmoothingVelocityThresholdKmhMinValue);
				if (_smoothingVelocityThresholdKmh > SmoothingVelocityThresholdKmhMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, SmoothingVelocityThresholdKmhMaxValue);
				return null;
			}
		}

		#endregion

		#region SmoothingAccelerationThresholdKmhs

		public double? SmoothingAccelerationThresholdKmhs
		{
			get { return _smoothingAccelerationThresholdKmhs; }
			set
			{
				if (_smoothingAccelerationThresholdKmhs == value) return;
				if (value.HasValue)
				{
					_smoothingAccelerationThresholdKmhs = value;
					if (SmoothingAccelerationThresholdIsValid) TerminalProfile.FilterOptions.SmoothingAccelerationThresholdKmhs = _smoothingAccelerationThresholdKmhs.Value;
					IsChanged = true;
				}
				RaisePropertyChanged("SmoothingAccelerationThresholdKmhs");
			}
		}

		public double SmoothingAccelerationThresholdKmhsMaxValue
		{
			get { return double.MaxValue; }
		}

		public double SmoothingAccelerationThresholdKmhsMinValue
		{
			get { return 0; }
		}

		public bool SmoothingAccelerationThresholdIsValid
		{
			get
			{
				if (!_smoothingAccelerationThresholdKmhs.HasValue) return false;
				// Same acceptance rule as the velocity threshold: non-negative, finite and not
				// NaN.
				return (SmoothingAccelerationThresholdKmhsMinValue <= _smoothingAccelerationThresholdKmhs) && (_smoothingAccelerationThresholdKmhs <= SmoothingAccelerationThresholdKmhsMaxValue);
			}
		}

		public string SmoothingAccelerationThresholdInvalidText
		{
			get
			{
				if (!_smoothingAccelerationThresholdKmhs.HasValue) return string.Format("{0} ({1}..{2})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty, SmoothingAccelerationThresholdKmhsMinValue, SmoothingAccelerationThresholdKmhsMaxValue);
				if (_smoothingAccelerationThresholdKmhs < SmoothingAccelerationThresholdKmhsMinValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall, SmoothingAccelerationThresholdKmhsMinValue);
				if (_smoothingAccelerationThresholdKmhs > SmoothingAccelerationThresholdKmhsMaxValue) return string.Format("{0} ({1})", Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge, SmoothingAccelerationThresholdKmhsMaxValue);
				return null;
			}
		}

		#endregion

		#region UseAltitude

		public bool? UseAltitude
		{
			get { return _useAltitude; }
			set
			{
				if (_useAltitude == value) return;
				if (value.HasValue)
				{
					_useAltitude = value;
					// Like UseEngineFilter, any non-null value is valid and is written straight
					// through.
					if (UseAltitudeIsValid) TerminalProfile.FilterOptions.MileageUseAltitude = _useAltitude.Value;
					IsChanged = true;
				}
				RaisePropertyChanged("UseAltitude");
			}
		}

		public bool UseAltitudeIsValid
		{
			get { return _useAltitude.HasValue; }
		}

		/// <summary>
		/// Always null, so this field never contributes an error message to the indexer.
		/// </summary>
		public string UseAltitudeInvalidText { get { return null; } }

		#endregion

		#endregion

		public DelegateCommand DefaultCommand { get; private set; }

		public DelegateCommand ApplyForGroupCommand { get; private set; }

		/// <summary>
		/// Reads Unit.Role, whereas the constructor's CanEdit reads Unit.Unit.Role. Both require a
		/// role above PositionRole.User.
		/// </summary>
		private bool CanApplyForGroup()
		{
			if (Unit == null || Unit.Unit == null) return false;
			return Unit.Role > PositionRole.User;
		}

		/// <summary>
		/// Sequence: set IsBusy, fetch unit groups, show the target-picking dialog on the UI
		/// thread, send the current options for the chosen terminals, then report the result.
		/// IsBusy is cleared either when the dialog is cancelled or when the update response
		/// arrives.
		/// </summary>
		private void ApplyForGroup()
		{
			if (!CanApplyForGroup()) return;
			IsBusy = true;
			// The group list arrives in a callback; the tree and dialog are built inside
			// BeginInvokeInUiThread because they are UI objects.
			UnitsModel.Instance.GetUnitGroups(units => ThreadExtensions.BeginInvokeInUiThread(() =>
			{
				// propose first default - item of unity unit
				int[] selectedUnits = null;
				// Only the current unit is preselected, and only for Operator or higher. For lower
				// roles selectedUnits stays null and nothing is pre-checked.
				if (Unit != null && Unit.Role >= PositionRole.Operator) selectedUnits = new[] { Unit.UnitId };
				var baseItems = FilterSettingsCheckableTreeHelper.BuildUnitsTreeWithExpanding(units, selectedUnits, new Guid[0], PositionRole.Operator);
				// The items checked in the freshly built tree become the dialog's initial
				// selection.
				var selectedItems = FilterSettingsCheckableTreeHelper.GetSelectedItems(baseItems);
				var filterApplyTargetsViewModel = new FilterApplyTargetsViewModel(baseItems, selectedItems);
				DialogHelper.ShowWindow(new FilterApplyTargetsView() { ViewModel = filterApplyTargetsViewModel }, filterApplyTargetsViewModel, dialogResult =>
				{
					// dialogResult is a nullable bool. Both false and null count as cancel and
					// release the busy state.
					if (dialogResult != true)
					{
						IsBusy = false;
						return;
					}
					var selectedTargets = filterApplyTargetsViewModel.GetSelectedTargets();
					// The capacity follows the selection size and falls back to 0 when
					// GetSelectedTargets returns null.
					var serialIds = new List<int>(selectedTargets?.Length ?? 0);
					var unitIds = new List<int>(selectedTargets?.Length ?? 0);
					if (selectedTargets != null)
					{
						foreach (var unitInfo in selectedTargets)
						{
							// Targets without a terminal are skipped in both lists together, so
							// serialIds and unitIds stay parallel: index i in each refers to the
							// same unit.
							if (unitInfo != null && unitInfo.Terminal != null)
							{
								serialIds.Add(unitInfo.Terminal.TerminalId);
								unitIds.Add(unitInfo.UnitId);
							}

						}
					}
					// Sends the profile's options object, i.e. whatever the setters last wrote.
					// That includes clamped mileages and any previous speed or duration kept
					// because the field was out of range.
					NavigationValidationOptions _currentFilterOptions = GetCurrentFilterOptions();
					UnitsModel.Instance.RequestUpdateTerminalsFiltrationFor(_currentFilterOptions, new ReadOnlyList<int>(serialIds), updateResponse =>
					{
						// A null response, or null id arrays, count as zero terminals.
						int succeedTerminalsCount = updateResponse?.SuccessTerminalsSerialIds?.Length ?? 0;
						int failedTerminalsCount = updateResponse?.FailureTerminalsSerialIds?.Length ?? 0;
						var messageTextBuilder = new StringBuilder();
						messageTextBuilder.Append($"{Resources.FiltrationViewModel_Profiles_updated} : {succeedTerminalsCount}");
						// The failure count is appended only when non-zero, giving e.g. "updated :
						// 5; not updated : 2" in the resource wording.
						if (failedTerminalsCount > 0) messageTextBuilder.Append($"; {Resources.FiltrationViewModel_Profiles_not_updated} : {failedTerminalsCount}");
						// Invoked before the message box, with all unit ids sent, including those
						// whose terminals failed.
						_onMassProfileApplyCallback?.Invoke(unitIds.ToArray());
						DialogHelper.ShowMessage(messageTextBuilder.ToString(), Scout.Infrastructure.Client.Dialog.Message.MessageButtons.Ok, null);
						IsBusy = false;
					});
				});
			}));
		}

		private NavigationValidationOptions GetCurrentFilterOptions()
		{
			// Returns the live options object, not a snapshot, so later edits change what this
			// reference shows.
			return TerminalProfile.FilterOptions;
		}

		#region CanEdit

		/// <summary>
		/// A change also raises a notification under the name CanNotEdit, so bindings to the
		/// inverse flag refresh together with this one.
		/// </summary>
		public bool CanEdit
		{
			get { return _canEdit; }
			set
			{
				if (_canEdit == value) return;
				_canEdit = value;
				RaisePropertyChanged("CanEdit");
				RaisePropertyChanged("CanNotEdit");
			}
		}

		#endregion

		/// <summary>
		/// Order matters. SetDefaults resets the options first. The refill then pushes those values
		/// through the setters, which may clamp mileages back into the profile. IsValid is
		/// recomputed through the indexer, and a full refresh updates the validity and message
		/// properties that the individual setters never notify.
		/// </summary>
		private void SetDefault()
		{
			TerminalProfile.FilterOptions.SetDefaults();
			FillFromTerminalProfile();
			// IsChanged is set explicitly because the refill does not mark a change.
			IsChanged = true;
			UpdateIsValid();
			RaiseAllPropertiesChanged();
		}

		/// <summary>
		/// Reads each option through its public setter, so every field also writes back into the
		/// profile. A profile value of 0.005 km becomes 5 m, which is below 20 m, so the profile is
		/// rewritten to 0.02 km. IsChanged is saved and restored because every setter that stores a
		/// value sets it to true.
		/// </summary>
		private void FillFromTerminalProfile()
		{
			var isChanged = IsChanged;
			UseEngineFilter = TerminalProfile.FilterOptions.MotorSensorAdjustment;
			MinSatteliteCount = TerminalProfile.FilterOptions.MinSatelliteCount;
			// Kilometres become metres for editing: 0.02 km is shown as 20 m.
			MinMoveMileageM = TerminalProfile.FilterOptions.MinMovementMileageKm*1000;
			MinMoveSpeed = TerminalProfile.FilterOptions.MinMovementSpeedKmh;
			MaxMoveSpeed = TerminalProfile.FilterOptions.MaxMovementSpeedKmh;
			MinStopTime = TerminalProfile.FilterOptions.MinParkingDuration;
			MinBreakTime = TerminalProfile.FilterOptions.MinBreakDuration;
			SmoothingVelocityThresholdKmh = TerminalProfile.FilterOptions.SmoothingVelocityThresholdKmh;
			SmoothingAccelerationThresholdKmhs = TerminalProfile.FilterOptions.SmoothingAccelerationThresholdKmhs;
			MinTralMileageM = TerminalProfile.FilterOptions.MinTralMileageKm*1000;
			UseAltitude = TerminalProfile.FilterOptions.MileageUseAltitude;
			IsChanged = isChanged;
		}

		/// <summary>
		/// Validation indexer: a property name checks that one field, and null checks the fields in
		/// the listed order, returning the first error text found. UseEngineFilter and UseAltitude
		/// only have null messages, so they never yield an error here.
		/// </summary>
		public override string this[string columnName]
		{
			get
			{
				if (columnName == null || columnName == "UseEngineFilter") { if (!UseEngineFilterIsValid) return UseEngineFilterInvalidText; }
				if (columnName == null || columnName == "MinSatteliteCount") { if (!MinSatteliteCountIsValid) return MinSatteliteCountInvalidText; }
				if (columnName == null || columnName == "MinMoveMileageM") { if (!MinMoveMileageIsValid) return MinMoveMileageInvalidText; }
				if (columnName == null || columnName == "MinMoveSpeed") { if (!MinMoveSpeedIsValid) return MinMoveSpeedInvalidText; }
				if (columnName == null || columnName == "MaxMoveSpeed") { if (!MaxMoveSpeedIsValid) return MaxMoveSpeedInvalidText; }
				// The two durations are checked here against five minutes or zero and a full day,
				// not through their IsValid properties, and they return a generic out-of-range
				// text. A null duration passes, because lifted comparisons with null are false.
				if (columnName == null || columnName == "MinBreakTime") { if (MinBreakTime < TimeSpan.FromMinutes(5) || MinBreakTime >= TimeSpan.FromDays(1)) return Scout.Infrastructure.Client.Properties.Resources.Validation_OutOfRangeError; }
				if (columnName == null || columnName == "MinStopTime") { if (MinStopTime < TimeSpan.Zero || MinStopTime >= TimeSpan.FromDays(1)) return Scout.Infrastructure.Client.Properties.Resources.Validation_OutOfRangeError; }
				if (columnName == null || columnName == "SmoothingVelocityThresholdKmh") { if (!SmoothingVelocityThresholdIsValid) return SmoothingVelocityThresholdInvalidText; }
				if (columnName == null || columnName == "SmoothingAccelerationThresholdKmhs") { if (!SmoothingAccelerationThresholdIsValid) return SmoothingAccelerationThresholdInvalidText; }
				if (columnName == null || (columnName == "MinTralMileageM" && !MinTralMileageIsValid)) return MinTralMileageInvalidText;
				if (columnName == null || columnName == "UseAltitude") { if (!UseAltitudeIsValid) return UseAltitudeInvalidText; }
				return null;
			}
		}

		/// <summary>
		/// Runs the whole-object check (null name); IsValid is true only when no error text comes
		/// back. Within this class it is called only from SetDefault.
		/// </summary>
		private void UpdateIsValid()
		{
			IsValid = this[null] == null;
		}
	}
}
