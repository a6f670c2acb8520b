// Stands in for Telerik UI for WPF: the input controls (masked text box, numeric up-down,
// date-time picker, slider, combo box, color picker).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public enum MaskType
    {
        None,
        Standard,
        Numeric,
        DateTime,
        RegEx
    }

    /// <summary>A text box whose text is its Value; ValueChanged follows every change of the text.</summary>
    public class RadMaskedTextBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(RadMaskedTextBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty EmptyContentProperty =
            DependencyProperty.Register("EmptyContent", typeof(object), typeof(RadMaskedTextBox));

        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(RadMaskedTextBox));

        public static readonly DependencyProperty MaskTypeProperty =
            DependencyProperty.Register("MaskType", typeof(MaskType), typeof(RadMaskedTextBox));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                typeof(RadRoutedEventHandler), typeof(RadMaskedTextBox));

        public event RadRoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public object EmptyContent
        {
            get { return GetValue(EmptyContentProperty); }
            set { SetValue(EmptyContentProperty, value); }
        }

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        public MaskType MaskType
        {
            get { return (MaskType)GetValue(MaskTypeProperty); }
            set { SetValue(MaskTypeProperty, value); }
        }

        public string MaskedText
        {
            get { return Text; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!Equals(Value as string ?? Convert.ToString(Value, CultureInfo.CurrentCulture), Text))
            {
                Value = Text;
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RadMaskedTextBox)d;
            var text = Convert.ToString(e.NewValue, CultureInfo.CurrentCulture);
            if (box.Text != text)
            {
                box.Text = text;
            }
            box.RaiseEvent(new RadRoutedEventArgs(ValueChangedEvent, box));
        }
    }

    public class RadRangeBaseValueChangedEventArgs : RadRoutedEventArgs
    {
        public RadRangeBaseValueChangedEventArgs(RoutedEvent routedEvent, object source, double? oldValue, double? newValue)
            : base(routedEvent, source)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double? OldValue { get; private set; }

        public double? NewValue { get; private set; }
    }

    public delegate void RadRangeBaseValueChangedEventHandler(object sender, RadRangeBaseValueChangedEventArgs e);

    /// <summary>A text box showing a number between Minimum and Maximum.</summary>
    public class RadNumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(RadNumericUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(RadNumericUpDown), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(RadNumericUpDown), new PropertyMetadata(100.0));

        public static readonly DependencyProperty CustomUnitProperty =
            DependencyProperty.Register("CustomUnit", typeof(string), typeof(RadNumericUpDown));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                typeof(RadRangeBaseValueChangedEventHandler), typeof(RadNumericUpDown));

        public event RadRangeBaseValueChangedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public string CustomUnit
        {
            get { return (string)GetValue(CustomUnitProperty); }
            set { SetValue(CustomUnitProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double value;
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) && value != Value)
            {
                Value = value;
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (RadNumericUpDown)d;
            var newValue = (double?)e.NewValue;
            var text = newValue.HasValue ? newValue.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            if (upDown.Text != text)
            {
                upDown.Text = text;
            }
            upDown.RaiseEvent(new RadRangeBaseValueChangedEventArgs(ValueChangedEvent, upDown, (double?)e.OldValue, newValue));
        }
    }

    public class ParseDateTimeEventArgs : EventArgs
    {
        public ParseDateTimeEventArgs(string textToParse)
        {
            TextToParse = textToParse;
        }

        public string TextToParse { get; private set; }

        public DateTime? Result { get; set; }

        public bool IsParsingSuccessful { get; set; }
    }

    /// <summary>A date picker whose value is SelectedValue.</summary>
    public class RadDateTimePicker : DatePicker
    {
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(DateTime?), typeof(RadDateTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedValueChanged));

        public static readonly DependencyProperty CultureProperty =
            DependencyProperty.Register("Culture", typeof(CultureInfo), typeof(RadDateTimePicker));

        public static readonly DependencyProperty ErrorTooltipContentProperty =
            DependencyProperty.Register("ErrorTooltipContent", typeof(object), typeof(RadDateTimePicker));

        public event EventHandler<ParseDateTimeEventArgs> ParseDateTimeValue;

        public DateTime? SelectedValue
        {
            get { return (DateTime?)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        public CultureInfo Culture
        {
            get { return (CultureInfo)GetValue(CultureProperty); }
            set { SetValue(CultureProperty, value); }
        }

        public object ErrorTooltipContent
        {
            get { return GetValue(ErrorTooltipContentProperty); }
            set { SetValue(ErrorTooltipContentProperty, value); }
        }

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            if (SelectedDate != SelectedValue)
            {
                SelectedValue = SelectedDate;
            }
        }

        protected override void OnDateValidationError(DatePickerDateValidationErrorEventArgs e)
        {
            // The text the picker could not read goes to ParseDateTimeValue first.
            var args = new ParseDateTimeEventArgs(e.Text);
            ParseDateTimeValue?.Invoke(this, args);
            if (args.IsParsingSuccessful)
            {
                SelectedValue = args.Result;
                return;
            }
            base.OnDateValidationError(e);
        }

        private static void OnSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (RadDateTimePicker)d;
            if (picker.SelectedDate != (DateTime?)e.NewValue)
            {
                picker.SelectedDate = (DateTime?)e.NewValue;
            }
        }
    }

    public struct SelectionRange<T>
    {
        public SelectionRange(T start, T end)
        {
            Start = start;
            End = end;
        }

        public T Start { get; }

        public T End { get; }
    }

    /// <summary>A slider whose selected range is Selection; SelectionChanged follows it.</summary>
    public class RadSlider : Slider
    {
        public static readonly DependencyProperty SelectionProperty =
            DependencyProperty.Register("Selection", typeof(SelectionRange<double>), typeof(RadSlider),
                new FrameworkPropertyMetadata(default(SelectionRange<double>), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectionChanged));

        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble,
                typeof(RadRoutedEventHandler), typeof(RadSlider));

        public event RadRoutedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        public SelectionRange<double> Selection
        {
            get { return (SelectionRange<double>)GetValue(SelectionProperty); }
            set { SetValue(SelectionProperty, value); }
        }

        /// <summary>The length of the selected range.</summary>
        public double SelectionRange
        {
            get { return Selection.End - Selection.Start; }
        }

        private static void OnSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RadSlider)d;
            var selection = (SelectionRange<double>)e.NewValue;
            slider.SelectionStart = selection.Start;
            slider.SelectionEnd = selection.End;
            slider.RaiseEvent(new RadRoutedEventArgs(SelectionChangedEvent, slider));
        }
    }

    public class RadComboBox : ComboBox
    {
    }
}

namespace Telerik.Windows.Controls.Input
{
    public class RadColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(RadColorPicker),
                new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
    }
}
