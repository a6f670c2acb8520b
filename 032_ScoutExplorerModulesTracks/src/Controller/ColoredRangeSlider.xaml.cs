/*
 * A WPF control with three draggable thumbs that split one horizontal track into four segments,
 * with one value per thumb and a label under each. Every value is snapped to Step and converted to
 * a pixel offset. UpdateTrack uses those offsets to place the thumbs, the four segment borders and
 * the labels. Dragging runs the other way: the pointer position is clamped between the
 * neighbouring thumbs, turned into a value and stored, and the change callbacks and UpdateTrack
 * then relayout the control. Layout and the tick list are rebuilt on Loaded and SizeChanged once
 * the control has a width. SelectionChanged fires on the mouse-up that ends a drag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    public partial class ColoredRangeSlider : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised once per drag, from the left-button-up handler, rather than on every drag delta;
        /// values assigned from code never raise it.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// The defaults give each of the four segments its own fill colour and a black stroke; no
        /// code in this class reads these brushes, so only bindings elsewhere use them.
        /// </summary>
        public static DependencyProperty FirstFillProperty = DependencyProperty.Register("FirstFill", typeof(System.Windows.Media.Brush), typeof(ColoredRangeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Green)));
        public static DependencyProperty FirstStrokeProperty = DependencyProperty.Register("FirstStroke", typeof(System.Windows.Media.Brush), typeof(ColoredRangeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static DependencyProperty SecondFillProperty = DependencyProperty.Register("SecondFill", typeof(System.Windows.Media.Brush), typeof(ColoredRangeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));
        public static DependencyProperty SecondStrokeProperty = DependencyProperty.Register("SecondStroke", typeof(System.Windows.Media.Brush), typeof(ColoredRangeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static DependencyProperty ThirdFillProperty = DependencyProperty.Register("ThirdFill", typeof(System.Windows.Media.Brush), typeof(ColoredRangeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Orange)));
        public static DependencyProperty ThirdStrokeProperty = DependencyProperty.Register("ThirdStroke", typeof(System.Windows.Media.Brush), typeof(ColoredRangeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static DependencyProperty FourthFillProperty = DependencyProperty.Register("FourthFill", typeof(System.Windows.Media.Brush), typeof(ColoredRangeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Red)));
        public static DependencyProperty FourthStrokeProperty = DependencyProperty.Register("FourthStroke", typeof(System.Windows.Media.Brush), typeof(ColoredRangeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// The defaults 70, 90 and 120 lie inside the default 0..200 range. No coercion keeps the
        /// three values ordered or in range; only dragging clamps them.
        /// </summary>
        public static DependencyProperty FirstValueProperty = DependencyProperty.Register("FirstValue", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(70.0, OnFirstValueChanged));
        public static DependencyProperty SecondValueProperty = DependencyProperty.Register("SecondValue", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(90.0, OnSecondValueChanged));
        public static DependencyProperty ThirdValueProperty = DependencyProperty.Register("ThirdValue", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(120.0, OnThirdValueChanged));
        public static DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(0.0));
        public static DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(200.0));
        /// <summary>
        /// Snapping granularity used by GetDiscreteValue for thumb values, positions and tick
        /// values.
        /// </summary>
        public static DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(1.0));

        /// <summary>
        /// Besides sizing the thumbs, half of ThumbWidth becomes the track panel's side margin in
        /// UpdateTrack.
        /// </summary>
        public static DependencyProperty ThumbWidthProperty = DependencyProperty.Register("ThumbWidth", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(6.0));
        public static DependencyProperty ThumbHeightProperty = DependencyProperty.Register("ThumbHeight", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(14.0));
        public static DependencyProperty TrackHeightProperty = DependencyProperty.Register("TrackHeight", typeof(double), typeof(ColoredRangeSlider), new PropertyMetadata(5.0));

        /// <summary>
        /// One tick for binding: TickMargin puts the mark exactly at the value's position, while
        /// TextMargin may shift the label sideways so neighbouring labels don't overlap.
        /// </summary>
        public class RangeSliderTick
        {
            public string Value { get; set; }
            public double TickWidth { get; set; }
            public double TickHeight { get; set; }
            public Thickness TextMargin { get; set; }
            public Thickness TickMargin { get; set; }
        }

        RangeSliderTick[] _ticks;
        /// <summary>
        /// Replaced as a whole array by UpdateTicks; the setter raises PropertyChanged so bound
        /// item lists are refreshed.
        /// </summary>
        public RangeSliderTick[] Ticks
        {
            get
            {
                return _ticks;
            }
            set
            {
                _ticks = value;
                RaisePropertyChanged("Ticks");
            }
        }

        /// <summary>
        /// The three lists are index-aligned: thumb i, value label i and value i belong together,
        /// and track i spans from thumb i-1 to thumb i. OnThumbDragDelta relies on this order to
        /// find the neighbours of a thumb.
        /// </summary>
        readonly List<Thumb> _thumbs;
        readonly List<Border> _tracks;
        readonly List<TextBlock> _valueLabels;

        public ColoredRangeSlider()
        {
            // Set before InitializeComponent so that the value texts have a format from their
            // first read.
            this._valueFormat = "0.####";
            InitializeComponent();

            _thumbs = new List<Thumb>
            {
                this._thumb1,
                this._thumb2,
                this._thumb3
            };
            _tracks = new List<Border>
            {
                this._track1,
                this._track2,
                this._track3,
                this._track4
            };
            _valueLabels = new List<TextBlock>
            {
                this._firstValueLabel,
                this._secondValueLabel,
                this._thirdValueLabel
            };

            // Both events relayout, because every pixel position depends on ActualWidth.
            this.Loaded += OnReady;
            this.SizeChanged += OnReady;

            // handledEventsToo is true because a Thumb marks the button-up that ends its drag as
            // handled, and without it SelectionChanged would never fire after a drag.
            this.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
        }

        public Brush FirstFill
        {
            get { return (Brush)this.GetValue(FirstFillProperty); }
            set { this.SetValue(FirstFillProperty, value); }
        }
        public Brush FirstStroke
        {
            get { return (Brush)this.GetValue(FirstStrokeProperty); }
            set { this.SetValue(FirstStrokeProperty, value); }
        }
        public Brush SecondFill
        {
            get { return (Brush)this.GetValue(SecondFillProperty); }
            set { this.SetValue(SecondFillProperty, value); }
        }
        public Brush SecondStroke
        {
            get { return (Brush)this.GetValue(SecondStrokeProperty); }
            set { this.SetValue(SecondStrokeProperty, value); }
        }
        public Brush ThirdFill
        {
            get { return (Brush)this.GetValue(ThirdFillProperty); }
            set { this.SetValue(ThirdFillProperty, value); }
        }
        public Brush ThirdStroke
        {
            get { return (Brush)this.GetValue(ThirdStrokeProperty); }
            set { this.SetValue(ThirdStrokeProperty, value); }
        }
        public Brush FourthFill
        {
            get { return (Brush)this.GetValue(FourthFillProperty); }
            set { this.SetValue(FourthFillProperty, value); }
        }
        public Brush FourthStroke
        {
            get { return (Brush)this.GetValue(FourthStrokeProperty); }
            set { this.SetValue(FourthStrokeProperty, value); }
        }

        public double FirstValue
        {
            get { return (double)this.GetValue(FirstValueProperty); }
            set { this.SetValue(FirstValueProperty, value); }
        }
        public double SecondValue
        {
            get { return (double)this.GetValue(SecondValueProperty); }
            set { this.SetValue(SecondValueProperty, value); }
        }
        public double ThirdValue
        {
            get { return (double)this.GetValue(ThirdValueProperty); }
            set { this.SetValue(ThirdValueProperty, value); }
        }
        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }
        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }
        public double Step
        {
            get { return (double)this.GetValue(StepProperty); }
            set { this.SetValue(StepProperty, value); }
        }

        public double ThumbWidth
        {
            get { return (double)this.GetValue(ThumbWidthProperty); }
            set { this.SetValue(ThumbWidthProperty, value); }
        }
        public double ThumbHeight
        {
            get { return (double)this.GetValue(ThumbHeightProperty); }
            set { this.SetValue(ThumbHeightProperty, value); }
        }
        public double TrackHeight
        {
            get { return (double)this.GetValue(TrackHeightProperty); }
            set { this.SetValue(TrackHeightProperty, value); }
        }

        string _valueFormat;
        /// <summary>
        /// Null falls back to the default format. All three texts are re-announced because each one
        /// depends on the format.
        /// </summary>
        public string ValueFormat
        {
            get
            {
                return _valueFormat;
            }
            set
            {
                _valueFormat = value ?? "0.####";
                RaisePropertyChanged("ValueFormat");
                RaisePropertyChanged("FirstValueText");
                RaisePropertyChanged("SecondValueText");
                RaisePropertyChanged("ThirdValueText");
            }
        }

        /// <summary>
        /// Computed on every read from the current value and format with the current culture;
        /// nothing is cached.
        /// </summary>
        public string FirstValueText
        {
            get
            {
                return FirstValue.ToString(ValueFormat);
            }
        }
        public string SecondValueText
        {
            get
            {
                return SecondValue.ToString(ValueFormat);
            }
        }
        public string ThirdValueText
        {
            get
            {
                return ThirdValue.ToString(ValueFormat);
            }
        }

        /// <summary>
        /// During InitializeComponent _thumbs is still null, and before layout the width is 0. In
        /// both cases only the text notification runs, and OnReady later does the first full
        /// layout.
        /// </summary>
        private static void OnFirstValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var @this = obj as ColoredRangeSlider;
            if (@this == null)
            {
                return;
            }

            @this.RaisePropertyChanged("FirstValueText");
            if (@this._thumbs != null && @this.ActualWidth >= 1)
            {
                @this.UpdateTrack();
            }
        }
        private static void OnSecondValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var @this = obj as ColoredRangeSlider;
            if (@this == null)
            {
                return;
            }

            @this.RaisePropertyChanged("SecondValueText");
            if (@this._thumbs != null && @this.ActualWidth >= 1)
            {
                @this.UpdateTrack();
            }
        }
        private static void OnThirdValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var @this = obj as ColoredRangeSlider;
            if (@this == null)
            {
                return;
            }

            @this.RaisePropertyChanged("ThirdValueText");
            if (@this._thumbs != null && @this.ActualWidth >= 1)
            {
                @this.UpdateTrack();
            }
        }

        /// <summary>
        /// Below 1 pixel the control hasn't been laid out yet, so the track width and every
        /// position derived from it would be meaningless.
        /// </summary>
        private void OnReady(object sender, RoutedEventArgs e)
        {
            if (this.ActualWidth < 1)
            {
                return;
            }

            UpdateTrack();
            UpdateTicks();
        }

        /// <summary>
        /// Set by each drag delta and cleared when SelectionChanged is raised, so the event fires
        /// once per drag.
        /// </summary>
        bool _selectionChanged;
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!this._selectionChanged)
            {
                return;
            }

            this._selectionChanged = false;
            var eventHandler = this.SelectionChanged;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Moves a thumb by the drag delta, keeps it between its neighbours, snaps the value and
        /// relayouts.
        /// </summary>
        private void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            if (thumb == null)
            {
                return;
            }

            var thumbIndex = this._thumbs.IndexOf(thumb);
            if (thumbIndex < 0)
            {
                return;
            }

            // The proposed left edge is the current margin plus the horizontal movement since the
            // last delta.
            var left = thumb.Margin.Left + e.HorizontalChange;
            var width = ThumbWidth;
            var halfWidth = width / 2;
            var trackWidth = GetTrackWidth();
            var trackLeft = GetTrackLeftMargin();

            // The first thumb may go until its centre meets the track start, and the last until
            // its centre meets the track end. An inner thumb must stay one thumb width clear of
            // each neighbour. With ThumbWidth 6, trackLeft 3 and track width 200, the first
            // thumb's minimum is 0 and the last thumb's maximum is 200. A middle thumb whose
            // neighbours sit at 50 and 90 is limited to 56..84.
            var minimumLeft = thumbIndex <= 0 ? trackLeft - halfWidth : (_thumbs[thumbIndex - 1].Margin.Left + width);
            var maximumLeft = thumbIndex >= this._thumbs.Count - 1 ? (trackLeft + trackWidth - halfWidth) : (_thumbs[thumbIndex + 1].Margin.Left - width);
            left = Math.Max(minimumLeft, left);
            left = Math.Min(maximumLeft, left);

            // Converts the thumb centre to an offset within the track. Because UpdateTrack then
            // places the thumb from the snapped value, the thumb jumps from step to step instead
            // of following the pointer exactly.
            var centerRelative = left + halfWidth - trackLeft;
            var value = GetValueByPosition(centerRelative);
            this.SetThumbValue(thumbIndex, value);
            this.UpdateTrack();

            this._selectionChanged = true;
        }

        /// <summary>
        /// Places thumbs, labels and segment borders from the current values.
        /// </summary>
        private void UpdateTrack()
        {
            var trackWidth = GetTrackWidth();
            var values = GetThumbValues();
            var offsets = new double[3];
            var halfThumbWidth = this.ThumbWidth / 2;
            var trackLeftMargin = GetTrackLeftMargin();
            // The half-thumb side margins let a thumb centred on either end of the track stay
            // inside the control.
            this._trackPanel.Margin = new Thickness(halfThumbWidth, 0, halfThumbWidth, 0);

            // A detached TextBlock measured with unlimited size gives each label's natural width
            // without touching the visible labels.
            var measurer = new TextBlock();
            var con = new Border { Child = measurer };
            double prevRight = 0;
            for (var i = 0; i < values.Length; i++)
            {
                var value = values[i];
                var thumb = this._thumbs[i];
                var offset = this.GetPositionByValue(value);
                offsets[i] = offset;

                thumb.Margin = new Thickness(trackLeftMargin + offset - halfThumbWidth, 0, 0, 0);

                var label = this._valueLabels[i];
                measurer.Text = label.Text;
                measurer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var labelWidth = measurer.DesiredSize.Width;
                var left = trackLeftMargin + offset - labelWidth / 2;
                // The label is centred on its thumb, clamped into the track and then pushed right
                // past the previous label. Example: track left 3, width 200, label width 20,
                // offset 195. The centred left is 188, which is clamped to 183.
                left = Math.Min((trackLeftMargin + trackWidth) - labelWidth, Math.Max(trackLeftMargin, left));
                left = Math.Max(prevRight, left);
                prevRight = left + labelWidth;
                label.Margin = new Thickness(left, 0, 0, 0);
            }
            con.Child = null;

            // Segment i runs from the previous thumb's offset to its own; the first starts at 0
            // and the last ends at trackWidth. With range 0..200, a 200 px track and values 70, 90
            // and 120, the widths are 70, 20, 30 and 80. A negative width from out-of-order values
            // becomes 0.
            for (var i = 0; i < this._tracks.Count; i++)
            {
                var left = i == 0 ? 0 : offsets[i - 1];
                var right = i < (this._tracks.Count - 1) ? offsets[i] : trackWidth;
                this._tracks[i].Margin = new Thickness(left, 0, 0, 0);
                this._tracks[i].Width = right - left < 0 ? 0 : (right - left);
            }
        }

        /// <summary>
        /// Builds evenly spaced tick labels; their number depends on how many labels as wide as
        /// Maximum fit with 10 px of spacing.
        /// </summary>
        private void UpdateTicks()
        {
            var trackWidth = GetTrackWidth();
            var trackLeftMargin = GetTrackLeftMargin();

            var measurer = new TextBlock();
            var con = new Border { Child = measurer };
            var format = ValueFormat;
            measurer.Text = Maximum.ToString(format);
            measurer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var maxLabelWidth = measurer.DesiredSize.Width;

            // Example: a 200 px track and a 20 px maximum label give round(200/30) = 7 ticks.
            var tickCount = (int)Math.Round(trackWidth / (maxLabelWidth + 10));

            var max = Maximum;
            var min = Minimum;
            // Continuing the example, a range of 0..200 gives a gap of 200/6 ≈ 33.33. With Step 1
            // the snapped ticks are 0, 33, 67, 100, 133, 167 and 200.
            var gap = (max - min) / (tickCount - 1);
            double prevRight = 0;
            var list = new List<RangeSliderTick>();
            for (int i = 0; i < tickCount; i++)
            {
                // The last tick uses Maximum directly so it lands exactly on the end of the range.
                var value = GetDiscreteValue(i == tickCount - 1 ? max : (min + gap * i));
                var offset = GetPositionByValue(value);
                measurer.Text = value.ToString(format);
                measurer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var textWidth = measurer.DesiredSize.Width;

                // The mark is placed at the exact value position, while the label's left edge goes
                // through the same centre, clamp and no-overlap steps as the value labels.
                double textLeft = trackLeftMargin + offset;
                double left = trackLeftMargin + offset - textWidth / 2;
                left = Math.Min((trackLeftMargin + trackWidth) - textWidth, Math.Max(trackLeftMargin, left));
                left = Math.Max(prevRight, left);
                prevRight = left + textWidth;

                var tick = new RangeSliderTick
                {
                    TextMargin = new Thickness(left, 0, 0, 0),
                    TickMargin = new Thickness(textLeft, 0, 0, 0),
                    TickWidth = 1,
                    TickHeight = 6,
                    Value = value.ToString(format)
                };
                list.Add(tick);
            }
            con.Child = null;
            // The setter raises PropertyChanged, so the bound tick list is rebuilt.
            this.Ticks = list.ToArray();
        }

        private double[] GetThumbValues()
        {
            return new double[] { FirstValue, SecondValue, ThirdValue };
        }

        /// <summary>
        /// Maps a thumb index to its dependency property; any index other than 0, 1 or 2 is
        /// ignored. Each assignment runs the matching change callback.
        /// </summary>
        private void SetThumbValue(int index, double value)
        {
            if (index == 0)
            {
                this.FirstValue = value;
            }
            if (index == 1)
            {
                this.SecondValue = value;
            }
            if (index == 2)
            {
                this.ThirdValue = value;
            }
        }

        private double GetTrackLeftMargin()
        {
            return this._trackPanel.Margin.Left;
        }

        /// <summary>
        /// The usable track is the control's width minus the track panel's left and right margins.
        /// </summary>
        private double GetTrackWidth()
        {
            return this.ActualWidth - this._trackPanel.Margin.Left - this._trackPanel.Margin.Right;
        }

        /// <summary>
        /// Linear pixel-to-value mapping followed by snapping. Example: a 200 px track with range
        /// 0..200 turns position 70.4 into 70.4, which snaps to 70.
        /// </summary>
        private double GetValueByPosition(double position)
        {
            var valueDelta = this.Maximum - this.Minimum;
            var sliderPixelWidth = this.GetTrackWidth();
            var positionRatio = position / sliderPixelWidth;
            var value = valueDelta * positionRatio + this.Minimum;
            value = GetDiscreteValue(value);
            return value;
        }

        /// <summary>
        /// The value is snapped first, so every position falls on the step grid.
        /// </summary>
        private double GetPositionByValue(double value)
        {
            value = GetDiscreteValue(value);
            var valueDelta = this.Maximum - this.Minimum;
            var sliderPixelWidth = this.GetTrackWidth();
            var valueRatio = (value - this.Minimum) / valueDelta;
            return sliderPixelWidth * valueRatio;
        }

        /// <summary>
        /// Rounds to the nearest multiple of Step using the remainder, with exact halves rounding
        /// down. Example with Step 5: 13 has remainder 3 and becomes 15, and 12.5 has remainder 2.5
        /// and becomes 10. The grid is anchored at zero, not at Minimum. A negative value leaves a
        /// remainder that is not above Epsilon, so it passes through unchanged.
        /// </summary>
        private double GetDiscreteValue(double value)
        {
            double gap = this.Step;
            var plus = value % gap;
            if (plus > double.Epsilon)
            {
                if (plus > (gap / 2))
                {
                    value = value + (gap - plus);
                }
                else
                {
                    value = value - plus;
                }
            }
            return value;
        }

        /// <summary>
        /// Notifies bindings of the plain CLR properties (Ticks, ValueFormat and the three value
        /// texts), which dependency properties don't cover.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first so that a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
