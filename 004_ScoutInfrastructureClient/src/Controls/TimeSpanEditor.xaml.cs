/*
 * Edits a TimeSpan through separate hour, minute and second RadNumericUpDown fields plus one
 * shared up/down button control. SelectedTime is the public value. Its callback clamps it to
 * MinTime..MaxTime and copies its parts into the private SelectedHour, SelectedMinute and
 * SelectedSecond properties. Their callbacks rebuild SelectedTime and narrow the minute and second
 * field limits when the chosen hour or minute sits at a range edge. The MinTime and MaxTime
 * callbacks keep the range ordered, clamp SelectedTime and set the field limits. Key handlers move
 * focus between fields, and the buttons step whichever field CurrentControl holds.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Scout.Infrastructure.Client.Controls
{
    public partial class TimeSpanEditor
    {
        public TimeSpanEditor()
        {
            InitializeComponent();

            HoursNumericUpDown.KeyDown += HoursKeyDown;
            HoursNumericUpDown.KeyUp += HoursKeyUp;
            HoursNumericUpDown.GotFocus += NumericUpDownGotFocus;
            HoursNumericUpDown.DataContext = this;
            HoursNumericUpDown.CustomUnit = Properties.Resources.TimeSpanControl_HourLabel;

            MinutesNumericUpDown.KeyDown += MinutesKeyDown;
            MinutesNumericUpDown.KeyUp += MinutesKeyUp;
            MinutesNumericUpDown.GotFocus += NumericUpDownGotFocus;
            MinutesNumericUpDown.DataContext = this;
            MinutesNumericUpDown.CustomUnit = Properties.Resources.TimeSpanControl_MinuteLabel;

            SecondsNumericUpDown.KeyDown += SecondsKeyDown;
            SecondsNumericUpDown.KeyUp += SecondsKeyUp;
            SecondsNumericUpDown.GotFocus += NumericUpDownGotFocus;
            SecondsNumericUpDown.DataContext = this;
            SecondsNumericUpDown.CustomUnit = Properties.Resources.TimeSpanControl_SecondLabel;

            // The button control's own range is as wide as Int32 so it can keep stepping either
            // way. ButtonsUpDownValueChanged uses only the direction of each change and applies it
            // to CurrentControl.
            ButtonsUpDown.Minimum = Int32.MinValue;
            ButtonsUpDown.Maximum = Int32.MaxValue;
            ButtonsUpDown.ValueChanged += ButtonsUpDownValueChanged;

            SecondsSplit.DataContext = this;
            HoursSplit.DataContext = this;
        }

        #region Private properties

        /// <summary>
        /// This is the field the shared buttons step. It stays null until a field or the buttons
        /// get focus, or until the first button press fills it.
        /// </summary>
        private RadNumericUpDown CurrentControl { get; set; }

        #endregion

        #region Event Handlers

        private void NumericUpDownGotFocus(object sender, RoutedEventArgs e)
        {
            // Focus on the buttons themselves picks a default target: seconds when shown,
            // otherwise minutes.
            if (sender.Equals(ButtonsUpDown))
            {
                CurrentControl = ShowSeconds ? SecondsNumericUpDown : MinutesNumericUpDown;
            }
            else
            {
                CurrentControl = sender as RadNumericUpDown;
                if (CurrentControl != null)
                    Dispatcher.BeginInvoke(new Action(() => CurrentControl.SelectAll()));
            }
        }

        private void ButtonsUpDownValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            // the first time inside this handler the buttons are not focused, so CurrentControl is not set yet
            if (sender.Equals(ButtonsUpDown) && CurrentControl == null)
            {
                CurrentControl = ShowSeconds ? SecondsNumericUpDown : MinutesNumericUpDown;
            }

            // An increase, such as OldValue 5 to NewValue 6, steps the target field up. Any other
            // change, including one with a null side, steps it down. Each step is applied only
            // while the field is below its Maximum or above its Minimum.
            if (e.OldValue < e.NewValue && e.OldValue != null && e.NewValue != null)
            {
                if (CurrentControl.Value < CurrentControl.Maximum)
                    CurrentControl.Value = CurrentControl.Value + 1;
            }
            else if (CurrentControl.Value > CurrentControl.Minimum)
            {
                CurrentControl.Value = CurrentControl.Value - 1;
            }
        }

        /// <summary>
        /// Right and Left move focus round a ring of fields: Right goes hours, minutes, seconds,
        /// then back to hours, and Left runs the other way. Hidden hours or seconds are skipped.
        /// </summary>
        private void SecondsKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                if (ShowHours)
                {
                    HoursNumericUpDown.Focus();
                    e.Handled = true;
                }
                else
                {
                    MinutesNumericUpDown.Focus();
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Left)
            {
                MinutesNumericUpDown.Focus();
                e.Handled = true;
            }
            else if (SecondsNumericUpDown.ContentText.Length >= MaxSeconds.ToString(CultureInfo.InvariantCulture).Length && e.Key != Key.Up && e.Key != Key.Down)
            {
                // This is the auto-advance case. Once the field text is at least as long as
                // MaxSeconds written out (two characters for 59) and the key is not Up or Down,
                // focus moves on as Right would.
                if (ShowHours)
                {
                    HoursNumericUpDown.Focus();
                    e.Handled = true;
                }
                else
                {
                    MinutesNumericUpDown.Focus();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Unlike the other two handlers, these branches return only after handing focus to another
        /// field. When neither neighbour is shown, focus stays on minutes and the event falls
        /// through to the length check below.
        /// </summary>
        private void MinutesKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                if (ShowSeconds)
                {
                    SecondsNumericUpDown.Focus();
                    e.Handled = true;
                    return;
                }
                else if (ShowHours)
                {
                    HoursNumericUpDown.Focus();
                    e.Handled = true;
                    return;
                }
                else
                {
                    MinutesNumericUpDown.Focus();
                }
            }
            if (e.Key == Key.Left)
            {
                if (ShowHours)
                {
                    HoursNumericUpDown.Focus();
                    e.Handled = true;
                    return;
                }
                else if (ShowSeconds)
                {
                    SecondsNumericUpDown.Focus();
                    e.Handled = true;
                    return;
                }
                else
                {
                    MinutesNumericUpDown.Focus();
                }
            }

            // With MaxMinutes 59, typing a second digit moves on to seconds if shown, otherwise to
            // hours.
            if (MinutesNumericUpDown.ContentText.Length >= MaxMinutes.ToString(CultureInfo.InvariantCulture).Length && e.Key != Key.Up && e.Key != Key.Down)
            {
                if (ShowSeconds)
                {
                    SecondsNumericUpDown.Focus();
                    e.Handled = true;
                }
                else if (ShowHours)
                {
                    HoursNumericUpDown.Focus();
                    e.Handled = true;
                }
                else
                {
                    MinutesNumericUpDown.Focus();
                }
            }
        }

        /// <summary>
        /// Right goes straight to minutes, since minutes have no visibility flag to check.
        /// </summary>
        private void HoursKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                MinutesNumericUpDown.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Left)
            {
                if (ShowSeconds)
                {
                    SecondsNumericUpDown.Focus();
                    e.Handled = true;
                }
                else
                {
                    MinutesNumericUpDown.Focus();
                    e.Handled = true;
                }
            }
            else if (HoursNumericUpDown.ContentText.Length >= MaxHours.ToString(CultureInfo.InvariantCulture).Length && e.Key != Key.Up && e.Key != Key.Down)
            {
                // With MaxHours 99, two digits advance to minutes; MaxHours 100 needs three.
                MinutesNumericUpDown.Focus();
                e.Handled = true;
            }
        }

        private void HoursKeyDown(object sender, KeyEventArgs e)
        {
            HandleKeyDown(HoursNumericUpDown, MaxHours, e);
        }

        private void MinutesKeyDown(object sender, KeyEventArgs e)
        {
            HandleKeyDown(MinutesNumericUpDown, MaxMinutes, e);
        }

        private void SecondsKeyDown(object sender, KeyEventArgs e)
        {
            HandleKeyDown(SecondsNumericUpDown, MaxSeconds, e);
        }

        /// <summary>
        /// This runs on KeyDown for all three fields. Sign keys and Tab are marked handled
        /// outright. Otherwise a key is blocked once the inner TextBox holds as many characters as
        /// maxValue has digits and nothing is selected; Back, Delete, Up and Down still pass. For
        /// example, maxValue 59 with text "45" blocks a third digit, but selecting text first lets
        /// the key through to replace it.
        /// </summary>
        private void HandleKeyDown(RadNumericUpDown control, int maxValue, KeyEventArgs e)
        {
            if (e.Key == Key.OemMinus || e.Key == Key.OemPlus || e.Key == Key.Subtract || e.Key == Key.Tab || e.Key == Key.Add)
            {
                e.Handled = true;
            }
            else
            {
                // The editable text sits in a TextBox inside the Telerik control, found with
                // ChildrenOfType. If none is found, no length limit is applied.
                var textBox = control.ChildrenOfType<TextBox>().FirstOrDefault();

                if (textBox != null && textBox.Text.Length >= maxValue.ToString(CultureInfo.InvariantCulture).Length && textBox.SelectionLength == 0
                    && e.Key != Key.Back && e.Key != Key.Delete && e.Key != Key.Up && e.Key != Key.Down)
                    e.Handled = true;
            }
        }

        #endregion

        #region MinTime

        public TimeSpan MinTime
        {
            get { return (TimeSpan)GetValue(MinTimeProperty); }
            set { SetValue(MinTimeProperty, value); }
        }

        public static readonly DependencyProperty MinTimeProperty = DependencyProperty.Register("MinTime", typeof(TimeSpan), typeof(TimeSpanEditor), new PropertyMetadata(TimeSpan.Zero, MinTimePropertyChanged));

        /// <summary>
        /// Raising MaxTime here re-enters MaxTimePropertyChanged, which recomputes the upper field
        /// limits before this method sets the lower ones.
        /// </summary>
        private static void MinTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as TimeSpanEditor;
            if (editor == null) return;

            if (editor.MinTime > editor.MaxTime)
                editor.MaxTime = editor.MinTime;

            if (editor.SelectedTime < editor.MinTime)
                editor.SelectedTime = editor.MinTime;

            // Whole days count as 24 hours each, so MinTime 1.02:00:00 gives MinHours 26; the
            // hours field holds totals above 23.
            editor.MinHours = editor.MinTime.Days * 24 + editor.MinTime.Hours;
            // Minute and second floors are narrowed only when the whole range spans 59 units or
            // less. MinTime 0:10:00 and MaxTime 0:40:00 differ by 30 minutes, so MinMinutes is
            // Math.Min(10, 40) = 10. With MaxTime 2:00:00 the gap is 110 minutes, so MinMinutes is
            // 0.
            editor.MinMinutes = editor.MaxTime.TotalMinutes - editor.MinTime.TotalMinutes > 59d ? 0 : Math.Min(editor.MinTime.Minutes, editor.MaxTime.Minutes);
            editor.MinSeconds = editor.MaxTime.TotalSeconds - editor.MinTime.TotalSeconds > 59d ? 0 : Math.Min(editor.MinTime.Seconds, editor.MaxTime.Seconds);
        }

        #endregion

        #region MaxTime

        public TimeSpan MaxTime
        {
            get { return (TimeSpan)GetValue(MaxTimeProperty); }
            set { SetValue(MaxTimeProperty, value); }
        }

        public static readonly DependencyProperty MaxTimeProperty = DependencyProperty.Register("MaxTime", typeof(TimeSpan), typeof(TimeSpanEditor), new PropertyMetadata(TimeSpan.FromHours(99), MaxTimePropertyChanged));

        private static void MaxTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as TimeSpanEditor;
            if (editor == null) return;

            // Lowering MinTime re-enters MinTimePropertyChanged, so a MaxTime set below MinTime
            // leaves both ends equal.
            if (editor.MinTime > editor.MaxTime)
                editor.MinTime = editor.MaxTime;

            if (editor.SelectedTime > editor.MaxTime)
                editor.SelectedTime = editor.MaxTime;

            editor.MaxHours = editor.MaxTime.Days * 24 + editor.MaxTime.Hours;
            // This mirrors the floor rule: for 0:10:00..0:40:00, MaxMinutes is Math.Max(10, 40) =
            // 40, while a gap above 59 minutes opens the full 0..59.
            editor.MaxMinutes = editor.MaxTime.TotalMinutes - editor.MinTime.TotalMinutes > 59d ? 59 : Math.Max(editor.MinTime.Minutes, editor.MaxTime.Minutes);
            editor.MaxSeconds = editor.MaxTime.TotalSeconds - editor.MinTime.TotalSeconds > 59d ? 59 : Math.Max(editor.MinTime.Seconds, editor.MaxTime.Seconds);
        }

        #endregion

        #region SelectedTime

        public TimeSpan SelectedTime
        {
            get { return (TimeSpan)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }

        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register("SelectedTime", typeof(TimeSpan), typeof(TimeSpanEditor), new PropertyMetadata(new TimeSpan(0, 0, 0), SelectedTimePropertyChanged));

        /// <summary>
        /// Setting SelectedTime inside its own callback re-enters it with the clamped value, so the
        /// parts copied below already lie within MinTime..MaxTime.
        /// </summary>
        private static void SelectedTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (TimeSpanEditor)d;

            if (editor.SelectedTime > editor.MaxTime)
                editor.SelectedTime = editor.MaxTime;

            if (editor.SelectedTime < editor.MinTime)
                editor.SelectedTime = editor.MinTime;

            // Parts are copied only where they differ, so an unchanged part does not re-run its
            // field callback. The hour is the truncated total: 1.03:05:00 has TotalHours of about
            // 27.08, giving SelectedHour 27.
            if (editor.SelectedHour != (int)editor.SelectedTime.TotalHours)
                editor.SelectedHour = (int)editor.SelectedTime.TotalHours;

            if (editor.SelectedMinute != editor.SelectedTime.Minutes)
                editor.SelectedMinute = editor.SelectedTime.Minutes;

            if (editor.SelectedSecond != editor.SelectedTime.Seconds)
                editor.SelectedSecond = editor.SelectedTime.Seconds;
        }

        #endregion

        #region SelectedHour

        private int? SelectedHour
        {
            get { return (int?)GetValue(SelectedHourProperty); }
            set { SetValue(SelectedHourProperty, value); }
        }

        /// <summary>
        /// A null from a cleared hour field becomes 0. SelectedTime is then rebuilt from the hour
        /// with the current minutes and seconds, and clamped by its own callback. The minute and
        /// second limits follow the hour: at MaxHours they shrink to MaxTime's minutes and seconds,
        /// at MinHours they rise to MinTime's, and otherwise they are 0..59. For example, MaxTime
        /// 5:30:00 with hour 5 caps minutes at 30.
        /// </summary>
        private static readonly DependencyProperty SelectedHourProperty = DependencyProperty.Register("SelectedHours", typeof(int?), typeof(TimeSpanEditor), new PropertyMetadata(0, (sender, e) =>
        {
            var editor = (TimeSpanEditor)sender;

            if (e.NewValue == null)
                editor.SelectedHour = 0;

            // TimeSpan(int, int, int) accepts hours above 23, so 27 hours becomes 1.03:00:00.
            editor.SelectedTime = new TimeSpan(editor.SelectedHour ?? 0, editor.SelectedTime.Minutes, editor.SelectedTime.Seconds);

            if (editor.SelectedHour == editor.MaxHours)
            {
                editor.MaxMinutes = editor.MaxTime.Minutes;
                editor.MaxSeconds = editor.MaxTime.Seconds;
            }
            else
            {
                editor.MaxMinutes = 59;
                editor.MaxSeconds = 59;
            }

            if (editor.SelectedHour == editor.MinHours)
            {
                editor.MinMinutes = editor.MinTime.Minutes;
                editor.MinSeconds = editor.MinTime.Seconds;
            }
            else
            {
                editor.MinMinutes = 0;
                editor.MinSeconds = 0;
            }
        }));

        #endregion

        #region SelectedMinute

        private int? SelectedMinute
        {
            get { return (int?)GetValue(SelectedMinuteProperty); }
            set { SetValue(SelectedMinuteProperty, value ?? 0); }
        }

        /// <summary>
        /// This rebuilds SelectedTime with the new minutes, keeping its truncated total hours and
        /// its seconds; a cleared field counts as 0.
        /// </summary>
        private static readonly DependencyProperty SelectedMinuteProperty = DependencyProperty.Register("SelectedMinutes", typeof(int?), typeof(TimeSpanEditor), new PropertyMetadata(0, (sender, e) =>
        {
            var editor = (TimeSpanEditor)sender;

            if (e.NewValue == null)
                editor.SelectedMinute = 0;

            editor.SelectedTime = new TimeSpan((int)editor.SelectedTime.TotalHours, editor.SelectedMinute ?? 0, editor.SelectedTime.Seconds);

            // The seconds cap applies only at the highest hour and the minute that matches MaxMinutes.
            if (editor.SelectedHour == editor.MaxHours && editor.SelectedMinute == editor.MaxMinutes)
            {
                editor.MaxSeconds = editor.MaxTime.Seconds;
            }
            else
            {
                editor.MaxSeconds = 59;
            }

            // The seconds floor mirrors the cap above. With MinTime 1:20:15, MinMinutes 20, hour 1
            // and minute 20, MinSeconds is 15; any other hour or minute gives 0.
            if (editor.SelectedHour == editor.MinHours && editor.SelectedMinute == editor.MinMinutes)
            {
                editor.MinSeconds = editor.MinTime.Seconds;
            }
            else
            {
                editor.MinSeconds = 0;
            }
        }));

        #endregion

        #region SelectedSecond

        private int? SelectedSecond
        {
            get { return (int?)GetValue(SelectedSecondProperty); }
            set { SetValue(SelectedSecondProperty, value ?? 0); }
        }

        private static readonly DependencyProperty SelectedSecondProperty = DependencyProperty.Register("SelectedSeconds", typeof(int?), typeof(TimeSpanEditor), new PropertyMetadata(0, (sender, e) =>
        {
            var editor = (TimeSpanEditor)sender;

            if (e.NewValue == null)
                editor.SelectedSecond = 0;

            // Seconds only feed back into SelectedTime; no field limit depends on the selected
            // second.
            editor.SelectedTime = new TimeSpan((int)editor.SelectedTime.TotalHours, editor.SelectedTime.Minutes, editor.SelectedSecond ?? 0);
        }));

        #endregion

        #region ShowSeconds

        /// <summary>
        /// The button and key handlers read this to choose where focus and button steps go. It
        /// defaults to true.
        /// </summary>
        public bool ShowSeconds
        {
            get { return (bool)GetValue(ShowSecondsProperty); }
            set { SetValue(ShowSecondsProperty, value); }
        }

        private static readonly DependencyProperty ShowSecondsProperty = DependencyProperty.Register("ShowSeconds", typeof(bool), typeof(TimeSpanEditor), new PropertyMetadata(true));

        #endregion

        #region ShowHours

        public bool ShowHours
        {
            get { return (bool)GetValue(ShowHoursProperty); }
            set { SetValue(ShowHoursProperty, value); }
        }

        /// <summary>
        /// Only the key handlers read this, to skip the hours field. It defaults to true.
        /// </summary>
        public static readonly DependencyProperty ShowHoursProperty = DependencyProperty.Register("ShowHours", typeof(bool), typeof(TimeSpanEditor), new PropertyMetadata(true));

        #endregion

        #region Hours

        /// <summary>
        /// Hour limits are stored on the hours field itself and read back truncated to int. They
        /// bound the field's value, and their digit count sets how many characters may be typed.
        /// </summary>
        internal int MaxHours { get { return (int)HoursNumericUpDown.Maximum; } set { HoursNumericUpDown.Maximum = value; } }

        internal int MinHours { get { return (int)HoursNumericUpDown.Minimum; } set { HoursNumericUpDown.Minimum = value; } }

        #endregion

        #region Minutes

        /// <summary>
        /// Minute limits likewise live on the minutes field and are reset by the MinTime, MaxTime
        /// and SelectedHour callbacks.
        /// </summary>
        internal int MaxMinutes { get { return (int)MinutesNumericUpDown.Maximum; } set { MinutesNumericUpDown.Maximum = value; } }

        internal int MinMinutes { get { return (int)MinutesNumericUpDown.Minimum; } set { MinutesNumericUpDown.Minimum = value; } }

        #endregion
        #region Seconds

        /// <summary>
        /// Second limits live on the seconds field and are reset by the MinTime, MaxTime,
        /// SelectedHour and SelectedMinute callbacks.
        /// </summary>
        internal int MaxSeconds { get { return (int)SecondsNumericUpDown.Maximum; } set { SecondsNumericUpDown.Maximum = value; } }

        internal int MinSeconds { get { return (int)SecondsNumericUpDown.Minimum; } set { SecondsNumericUpDown.Minimum = value; } }

        #endregion

    }
}
