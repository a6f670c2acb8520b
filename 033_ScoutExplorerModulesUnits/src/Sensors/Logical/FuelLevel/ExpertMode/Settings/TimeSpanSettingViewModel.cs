/*
 * Edits a time span setting bounded by the descriptor's lower and upper limits, offered both as a
 * slider in whole seconds and as a DateTime for a time picker. Each input writes Value, whose
 * setter notifies the view and fires the shared change callback; only the picker input is clamped
 * to the limits.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    internal sealed class TimeSpanSettingViewModel : SettingViewModel
    {
        private TimeSpan _minValue;
        private TimeSpan _maxValue;
        private TimeSpan _value;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public TimeSpanSettingViewModel(SettingDescriptor descriptor, TimeSpan value, Action wasChanged)
                : base(descriptor, wasChanged)
        {
            // The limits must box TimeSpan values, otherwise these casts throw
            // InvalidCastException.
            MinValue = (TimeSpan) Descriptor.LowerLimit;
            MaxValue = (TimeSpan) Descriptor.UpperLimit;
            // Set through the property, so construction fires the change callback once; the
            // initial value is not clamped.
            Value = value;
        }

        public int SliderMinValue
        {
            // Truncated to whole seconds for the slider, so a limit of 90.5 s gives 90.
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return (int) MinValue.TotalSeconds; }
        }

        public TimeSpan MinValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _minValue; }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set { _minValue = value; }
        }

        public int SliderMaxValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return (int) MaxValue.TotalSeconds; }
        }

        public TimeSpan MaxValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _maxValue; }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private set { _maxValue = value; }
        }

        public double SliderValue
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)] 
            get { return Value.TotalSeconds; }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // The slider's double is truncated toward zero, so 45.9 becomes 45 seconds.
                Value = TimeSpan.FromSeconds((int) value);
                RaisePropertyChanged("SliderValue");
            }
        }

        public DateTime? TimePickerValue
        {
            // Ticks map straight across, so 30 minutes becomes DateTime.MinValue plus 30 minutes,
            // and a span of a day or more lands on a later day.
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

                // Picks outside the limits are replaced by the nearer limit: with limits of 1 and
                // 10 minutes, a pick of 15 minutes stores 10.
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
            }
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
            // The copy shares the descriptor and the change callback, so it reports to the same
            // listener as the original.
            return new TimeSpanSettingViewModel(Descriptor, _value, _wasChanged);
        }
    }
}
