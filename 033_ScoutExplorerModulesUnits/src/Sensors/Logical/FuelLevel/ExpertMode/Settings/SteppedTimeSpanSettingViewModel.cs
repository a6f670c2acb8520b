/*
 * Edits a time span setting that is limited to discrete steps between a lower and an upper limit
 * taken from the descriptor. The view can drive it with a slider in whole seconds, whose tick
 * marks come from Steps, or with a time picker whose DateTime is mapped to and from the span by
 * ticks. Both paths end in the Value setter, which notifies the view and fires the change
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    internal sealed class SteppedTimeSpanSettingViewModel : SettingViewModel
    {
        private readonly IReadOnlySet<TimeSpan> _steps;
        private readonly TimeSpan _maxValue;
        private readonly TimeSpan _minValue;
        private readonly DoubleCollection _stepsCollection;

        private TimeSpan _value;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SteppedTimeSpanSettingViewModel(SettingDescriptor descriptor, TimeSpan value, Action wasChanged)
            : base(descriptor, wasChanged)
        {
            // Throws InvalidCastException unless the descriptor is a
            // SteppedSettingDescriptor<TimeSpan>; the limits must likewise box TimeSpan values.
            var descriptorCast = (SteppedSettingDescriptor<TimeSpan>) descriptor;

            _minValue = (TimeSpan) Descriptor.LowerLimit;
            _maxValue = (TimeSpan) Descriptor.UpperLimit;
            _steps = descriptorCast.Steps;

            // The limits are assigned first because SliderMinValue and SliderMaxValue read them
            // here. The ticks are the step lengths in seconds plus both limits, with duplicates
            // removed by the set: steps 60 and 300 with limits 0 and 300 give ticks 0, 60 and 300.
            var asDoubles = new HashSet<double>(descriptorCast.Steps.Select(x => x.TotalSeconds))
                            {
                                SliderMinValue,
                                SliderMaxValue
                            };

            _stepsCollection = new DoubleCollection(asDoubles);
            // Set through the property, so construction fires the change callback once; this
            // initial value is neither snapped nor clamped.
            Value = value;
        }

        public double SliderMinValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return MinValue.TotalSeconds; }
        }

        public TimeSpan MinValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _minValue; }
        }

        public double SliderMaxValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return MaxValue.TotalSeconds; }
        }

        public TimeSpan MaxValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _maxValue; }
        }

        public double SliderValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return Value.TotalSeconds; }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // The cast truncates toward zero, so 90.7 becomes 90 seconds; this path does not
                // snap to a step or clamp.
                Value = TimeSpan.FromSeconds((int) value);
                RaisePropertyChanged("SliderValue");
            }
        }

        public DateTime? TimePickerValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return new DateTime(Value.Ticks); }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (value == null)
                {
                    return;
                }

                var pickedTime = TimeSpan.FromTicks(value.Value.Ticks);

                if (!_steps.Contains(pickedTime))
                {
                    // Steps must be non-empty, or Aggregate throws. This picks the step nearest in
                    // seconds, and the later one on a tie because the comparison is strict: steps
                    // 60 and 300 with a pick of 200 s give distances 140 and 100, so 300 wins.
                    pickedTime = _steps.Aggregate((x, y) => Math.Abs((x - pickedTime).TotalSeconds) < Math.Abs((y - pickedTime).TotalSeconds) ? x : y);
                }

                // Clamping comes after snapping, so a step that lies outside the limits still ends
                // at the nearer limit.
                if (pickedTime > MaxValue)
                {
                    pickedTime = MaxValue;
                }
                else if (pickedTime < MinValue)
                {
                    pickedTime = MinValue;
                }

                Value = pickedTime;
                RaisePropertyChanged("TimePickerValue");
                // SliderValue is raised too, so the slider follows a value chosen in the picker.
                RaisePropertyChanged("SliderValue");
            }
        }


        public DoubleCollection Steps
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _stepsCollection; }
        }

        public TimeSpan Value
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _value; }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
                WasChanged();
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override SettingConfiguration GetConfiguration()
        {
            return SettingConfiguration.FromTimespanValue(Id, Value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override SettingViewModel Copy()
        {
            return new SteppedTimeSpanSettingViewModel(Descriptor, _value, _wasChanged);
        }
    }
}
