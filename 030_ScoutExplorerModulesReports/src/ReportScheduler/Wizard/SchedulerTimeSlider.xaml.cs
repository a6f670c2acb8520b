/*
 * Hosts a horizontal range control with three draggable thumbs that split a track into four
 * segments, holding its positions in the FirstValue, SecondValue and ThirdValue dependency
 * properties between Minimum and Maximum. A drag runs OnThumbDragDelta, which turns the thumb's
 * new pixel offset into a snapped, ordered and clamped value and writes it back. That value's
 * change callback then calls UpdateTrack to move that thumb and resize the segments. Loaded and
 * SizeChanged rebuild every thumb position and the tick list, which maps values, read as seconds,
 * to time or weekday captions. A drag only sets a flag, and SelectionChanged fires once on the
 * following left mouse button release.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Scout.Explorer.Modules.Reports.Properties;
using Binding = System.Windows.Data.Binding;
using UserControl = System.Windows.Controls.UserControl;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public partial class SchedulerTimeSlider : UserControl, INotifyPropertyChanged
    {
        #region ClassMembers

        /// <summary>
        /// Thumbs in left-to-right order; an index into this list matches the value index used by
        /// GetThumbValues and SetThumbValue.
        /// </summary>
        private readonly List<Thumb> _thumbs;
        /// <summary>
        /// Four segments: before the first thumb, between each pair of thumbs, and after the third;
        /// UpdateTrack sizes track i from thumb i-1 to thumb i.
        /// </summary>
        private readonly List<Border> _tracks;
        /// <summary>
        /// Set by every drag step and cleared on mouse release, so a drag made of many deltas
        /// raises SelectionChanged only once.
        /// </summary>
        private bool _selectionChanged;
        private SchedulerSliderTick[] _ticks;
        /// <summary>
        /// Numeric format string for the value texts and the tick measurer; the setter turns null
        /// into an empty string, which formats like the general format.
        /// </summary>
        private string _valueFormat;

        /// <summary>
        /// The thumb and track lists are built after InitializeComponent because the named parts
        /// _thumb1 to _track4 are only assigned once the markup has loaded.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SchedulerTimeSlider()
        {
            //Init fields
            this._valueFormat = "";

            //Init components
            InitializeComponent();

            //Init thumb list
            this._thumbs = new List<Thumb> { this._thumb1, this._thumb2, this._thumb3 };

            //Init track list
            this._tracks = new List<Border> { this._track1, this._track2, this._track3, this._track4, };

            //Register events
            Loaded += OnReady;
            // Layout depends on ActualWidth, so both the first load and every resize recompute
            // thumb positions and ticks through OnReady.
            SizeChanged += OnReady;
            // Registered with handledEventsToo set to true so the release still reaches
            // OnMouseLeftButtonUp when a child, such as a dragged Thumb, has already marked it
            // handled.
            AddHandler(System.Windows.Controls.Control.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
        }

        #region DependencyProperties

        #region ThumbFill

        public static DependencyProperty FirstThumbFillProperty =
            DependencyProperty.Register("FirstThumbFill", typeof (Brush), typeof (SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Green)));


        public static DependencyProperty FirstThumbStrokeProperty =
            DependencyProperty.Register("FirstThumbStroke", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));


        public static DependencyProperty SecondThumbFillProperty =
            DependencyProperty.Register("SecondThumbFill", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Green)));


        public static DependencyProperty SecondThumbStrokeProperty =
            DependencyProperty.Register("SecondThumbStroke", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));


        public static DependencyProperty ThirdThumbFillProperty =
            DependencyProperty.Register("ThirdThumbFill", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Green)));


        public static DependencyProperty ThirdThumbStrokeProperty =
            DependencyProperty.Register("ThirdThumbStroke", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        #endregion

        #region TrackFill

        public static DependencyProperty FirstFillProperty =
            DependencyProperty.Register("FirstFill", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Green)));


        public static DependencyProperty FirstStrokeProperty =
            DependencyProperty.Register("FirstStroke", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));


        public static DependencyProperty SecondFillProperty =
            DependencyProperty.Register("SecondFill", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Blue)));


        public static DependencyProperty SecondStrokeProperty =
            DependencyProperty.Register("SecondStroke", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));


        public static DependencyProperty ThirdFillProperty =
            DependencyProperty.Register("ThirdFill", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Orange)));


        public static DependencyProperty ThirdStrokeProperty =
            DependencyProperty.Register("ThirdStroke", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));


        public static DependencyProperty FourthFillProperty =
            DependencyProperty.Register("FourthFill", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Red)));


        public static DependencyProperty FourthStrokeProperty =
            DependencyProperty.Register("FourthStroke", typeof(Brush), typeof(SchedulerTimeSlider), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        #endregion

        #region Values

        /// <summary>
        /// Defaults 70, 90 and 120 are in ascending order inside the default range of 0 to 200;
        /// each value has a change callback that repositions only its own thumb and refreshes its
        /// text.
        /// </summary>
        public static DependencyProperty FirstValueProperty =
            DependencyProperty.Register("FirstValue", typeof(double), typeof(SchedulerTimeSlider), new PropertyMetadata(70.0d, OnFirstValueChanged));


        public static DependencyProperty SecondValueProperty =
            DependencyProperty.Register("SecondValue", typeof(double), typeof(SchedulerTimeSlider), new PropertyMetadata(90.0d, OnSecondValueChanged));


        public static DependencyProperty ThirdValueProperty =
            DependencyProperty.Register("ThirdValue", typeof(double), typeof(SchedulerTimeSlider), new PropertyMetadata(120.0d, OnThirdValueChanged));

        #endregion

        #region Settings

        public static DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(SchedulerTimeSlider), new PropertyMetadata(0.0d));


        public static DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(SchedulerTimeSlider), new PropertyMetadata(200.0d));


        /// <summary>
        /// Snapping grid used by GetDiscreteValue when a pixel position becomes a value; the grid
        /// is multiples of Step counted from zero, not from Minimum.
        /// </summary>
        public static DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(SchedulerTimeSlider), new PropertyMetadata(1.0d));


        /// <summary>
        /// Spacing between tick captions in value units; with the default range of 200 and size 1,
        /// UpdateTicks computes 201 slots and fills 200 of them.
        /// </summary>
        public static DependencyProperty TickSizeProperty =
            DependencyProperty.Register("TickSize", typeof (int), typeof (SchedulerTimeSlider), new PropertyMetadata(1));


        /// <summary>
        /// Lower bound that OnThumbDragDelta applies only to the third thumb, after the general
        /// Minimum and Maximum clamp.
        /// </summary>
        public static DependencyProperty ThirdValueMinimumProperty =
            DependencyProperty.Register("ThirdValueMinimum", typeof (double), typeof (SchedulerTimeSlider), new PropertyMetadata(0.0d));


        /// <summary>
        /// Chooses how CreateTickCapture turns a tick value, taken as seconds, into text.
        /// </summary>
        public static DependencyProperty TickCaptureTypeProperty =
            DependencyProperty.Register("TickCaptureType", typeof(SchedulerSliderTickCaptureType), typeof (SchedulerTimeSlider),
                new PropertyMetadata(SchedulerSliderTickCaptureType.HoursAndMinutes));


        public static DependencyProperty LeftSubCaptureProperty =
            DependencyProperty.Register("LeftSubCapture", typeof(string), typeof(SchedulerTimeSlider),
                new PropertyMetadata(string.Empty));


        public static DependencyProperty RightSubCaptureProperty =
            DependencyProperty.Register("RightSubCapture", typeof(string), typeof(SchedulerTimeSlider),
                new PropertyMetadata(string.Empty));

        #endregion

        #region Sizes

        /// <summary>
        /// ThumbWidth drives layout: UpdateTrack insets the track panel by half of it on each side,
        /// and OnThumbDragDelta uses it as the distance at which a neighbour captures a thumb.
        /// </summary>
        public static DependencyProperty ThumbWidthProperty =
            DependencyProperty.Register("ThumbWidth", typeof (double), typeof (SchedulerTimeSlider), new PropertyMetadata(6.0d));


        public static DependencyProperty ThumbHeightProperty =
            DependencyProperty.Register("ThumbHeight", typeof (double), typeof (SchedulerTimeSlider), new PropertyMetadata(14.0d));


        public static DependencyProperty TrackHeightProperty =
            DependencyProperty.Register("TrackHeight", typeof (double), typeof (SchedulerTimeSlider), new PropertyMetadata(5.0d));
        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised on the left mouse button release that ends a drag which changed a value;
        /// programmatic value changes do not set the flag that raises it.
        /// </summary>
        public event EventHandler SelectionChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Plain CLR property: UpdateTicks replaces the array as a whole and announces it through
        /// PropertyChanged, since the tick items themselves raise no notifications.
        /// </summary>
        public SchedulerSliderTick[] Ticks
        {
            get { return this._ticks; }
            set
            {
                this._ticks = value;
                RaisePropertyChanged("Ticks");
            }
        }

        public Brush FirstThumbFill
        {
            get { return GetValue(FirstThumbFillProperty) as Brush; }
            set { SetValue(FirstThumbFillProperty, value); }
        }

        public Brush FirstThumbStroke
        {
            get { return GetValue(FirstThumbStrokeProperty) as Brush; }
            set { SetValue(FirstThumbStrokeProperty, value); }
        }

        public Brush SecondThumbFill
        {
            get { return GetValue(SecondThumbFillProperty) as Brush; }
            set { SetValue(SecondThumbFillProperty, value); }
        }

        public Brush SecondThumbStroke
        {
            get { return GetValue(SecondThumbStrokeProperty) as Brush; }
            set { SetValue(SecondThumbStrokeProperty, value); }
        }

        public Brush ThirdThumbFill
        {
            get { return GetValue(ThirdThumbFillProperty) as Brush; }
            set { SetValue(ThirdThumbFillProperty, value); }
        }

        public Brush ThirdThumbStroke
        {
            get { return GetValue(ThirdThumbStrokeProperty) as Brush; }
            set { SetValue(ThirdThumbStrokeProperty, value); }
        }

        public Brush FirstFill
        {
            get { return GetValue(FirstFillProperty) as Brush; }
            set { SetValue(FirstFillProperty, value); }
        }

        public Brush FirstStroke
        {
            get { return GetValue(FirstStrokeProperty) as Brush; }
            set { SetValue(FirstStrokeProperty, value); }
        }

        public Brush SecondFill
        {
            get { return GetValue(SecondFillProperty) as Brush; }
            set { SetValue(SecondFillProperty, value); }
        }

        public Brush SecondStroke
        {
            get { return GetValue(SecondStrokeProperty) as Brush; }
            set { SetValue(SecondStrokeProperty, value); }
        }

        public Brush ThirdFill
        {
            get { return GetValue(ThirdFillProperty) as Brush; }
            set { SetValue(ThirdFillProperty, value); }
        }

        public Brush ThirdStroke
        {
            get { return GetValue(ThirdStrokeProperty) as Brush; }
            set { SetValue(ThirdStrokeProperty, value); }
        }

        public Brush FourthFill
        {
            get { return GetValue(FourthFillProperty) as Brush; }
            set { SetValue(FourthFillProperty, value); }
        }

        public Brush FourthStroke
        {
            get { return GetValue(FourthStrokeProperty) as Brush; }
            set { SetValue(FourthStrokeProperty, value); }
        }

        public double FirstValue
        {
            get { return (double)GetValue(FirstValueProperty); }
            set { SetValue(FirstValueProperty, value); }
        }

        public double SecondValue
        {
            get { return (double)GetValue(SecondValueProperty); }
            set { SetValue(SecondValueProperty, value); }
        }

        public double ThirdValue
        {
            get { return (double)GetValue(ThirdValueProperty); }
            set { SetValue(ThirdValueProperty, value); }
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

        public double ThirdValueMinimum
        {
            get { return (double)GetValue(ThirdValueMinimumProperty); }
            set { SetValue(ThirdValueMinimumProperty, value); }
        }

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        public SchedulerSliderTickCaptureType TickCaptureType
        {
            get { return (SchedulerSliderTickCaptureType)GetValue(TickCaptureTypeProperty); }
            set { SetValue(TickCaptureTypeProperty, value); }
        }

        public int TickSize
        {
            get { return (int)GetValue(TickSizeProperty); }
            set { SetValue(TickSizeProperty, value); }
        }

        public string LeftSubCapture
        {
            get { return (string)GetValue(LeftSubCaptureProperty); }
            set { SetValue(LeftSubCaptureProperty, value); }
        }

        public string RightSubCapture
        {
            get { return (string)GetValue(RightSubCaptureProperty); }
            set { SetValue(RightSubCaptureProperty, value); }
        }

        public double ThumbWidth
        {
            get { return (double)GetValue(ThumbWidthProperty); }
            set { SetValue(ThumbWidthProperty, value); }
        }

        public double ThumbHeight
        {
            get { return (double)GetValue(ThumbHeightProperty); }
            set { SetValue(ThumbHeightProperty, value); }
        }

        public double TrackHeight
        {
            get { return (double)GetValue(TrackHeightProperty); }
            set { SetValue(TrackHeightProperty, value); }
        }


        /// <summary>
        /// Changing the format re-announces all three value texts, because they are computed from
        /// it on each read rather than stored.
        /// </summary>
        public string ValueFormat
        {
            get
            {
                return this._valueFormat;
            }
            set
            {
                this._valueFormat = value ?? "";
                RaisePropertyChanged("ValueFormat");
                RaisePropertyChanged("FirstValueText");
                RaisePropertyChanged("SecondValueText");
                RaisePropertyChanged("ThirdValueText");
            }
        }

        /// <summary>
        /// Computed on every read; the value change callbacks raise PropertyChanged for these names
        /// so bindings fetch the new text.
        /// </summary>
        public string FirstValueText
        {
            get { return this.FirstValue.ToString(ValueFormat); }
        }

        public string SecondValueText
        {
            get { return this.SecondValue.ToString(ValueFormat); }
        }

        public string ThirdValueText
        {
            get { return this.ThirdValue.ToString(ValueFormat); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Change callback for FirstValue: it passes index 0 so UpdateTrack moves only the first
        /// thumb, leaving the others where they were, before resizing all segments.
        /// </summary>
        private static void OnFirstValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = obj as SchedulerTimeSlider;
            if (control == null)
                return;

            control.UpdateTrack(0);
            control.RaisePropertyChanged("FirstValueText");
        }

        /// <summary>
        /// Same as OnFirstValueChanged, for the second thumb at index 1.
        /// </summary>
        private static void OnSecondValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = obj as SchedulerTimeSlider;
            if (control == null)
                return;

            control.UpdateTrack(1);
            control.RaisePropertyChanged("SecondValueText");
        }

        /// <summary>
        /// Same as OnFirstValueChanged, for the third thumb at index 2.
        /// </summary>
        private static void OnThirdValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = obj as SchedulerTimeSlider;
            if (control == null)
                return;

            control.UpdateTrack(2);
            control.RaisePropertyChanged("ThirdValueText");
        }

        /// <summary>
        /// Shared handler for Loaded and SizeChanged. Below one pixel the control has not been laid
        /// out and GetTrackWidth would be zero or negative, so any positions computed would be
        /// meaningless.
        /// </summary>
        private void OnReady(object sender, RoutedEventArgs e)
        {
            if (ActualWidth < 1.0d)
                return;

            // A full pass with no active index places every thumb and pushes overlapping ones
            // apart, then the ticks are rebuilt for the new width.
            UpdateTrack();
            UpdateTicks();
        }

        /// <summary>
        /// Turns a whole drag into one notification; the flag is cleared first, so later releases
        /// without a drag raise nothing.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!this._selectionChanged)
                return;

            this._selectionChanged = false;
            if (this.SelectionChanged != null)
                this.SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Maps one drag step to a value. It projects the thumb's new left margin, snaps to a
        /// neighbour when within one thumb width of it, and otherwise converts the thumb centre to
        /// a stepped value. It then enforces a gap of at least one from neighbours, the Minimum to
        /// Maximum range and ThirdValueMinimum before writing the value.
        /// </summary>
        private void OnThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            if (thumb == null)
                return;

            // Senders that are not one of the three known thumbs are ignored.
            var index = this._thumbs.IndexOf(thumb);
            if (index < 0)
                return;

            var values = GetThumbValues();
            if(values == null)
                return;

            // Here trackWidth holds ThumbWidth; it is the distance at which a neighbouring thumb
            // captures the dragged one.
            var trackWidth = ThumbWidth;
            var trackHalfWidth = trackWidth / 2;
            var trackLeftMargin = GetTrackLeftMargin();

            // Proposed margin after the drag; the thumb itself is not moved here, because
            // UpdateTrack positions it once the value changes.
            var leftMargin = thumb.Margin.Left + e.HorizontalChange;

            var nextThumb = index < this._thumbs.Count - 1 ? this._thumbs[index + 1] : null;
            var nextValue = index < this._thumbs.Count - 1 ? (double?) values[index + 1] : null;

            var lastThumb = index > 0 ? this._thumbs[index - 1] : null;
            var lastValue = index > 0 ? (double?) values[index - 1] : null;

            var captureThumb = false;
            double captureValue = 0;
            // Within one thumb width of the right neighbour, the value jumps to one below that
            // neighbour instead of following the pointer.
            if (nextThumb != null && nextThumb.Margin.Left - trackWidth <= leftMargin)
            {
                captureValue = values[index + 1] - 1;
                captureThumb = true;
            }
            // Checked second, so when both neighbours are in reach the left one wins and the value
            // becomes one above it.
            if (lastThumb != null)
            {
                if (lastThumb.Margin.Left + trackWidth >= leftMargin)
                {
                    captureValue = values[index - 1] + 1;
                    captureThumb = true;
                }
            }

            // Converts the thumb's left edge to its centre relative to the track panel, the same
            // origin GetPositionByValue uses. Example: margin 137, ThumbWidth 6 and a panel inset
            // of 3 give 137 + 3 - 3 = 137 pixels into the track.
            var left = (leftMargin + trackHalfWidth) - trackLeftMargin;
            var value = captureThumb ? captureValue : GetValueByPosition(left);

            // Ordering compares truncated integers, so a gap of exactly one unit is kept even when
            // Step is larger. Example: values 70, 90 and 120 with the second thumb dragged to 65
            // give (int)70 >= 65, so the value becomes 71.
            if (lastValue != null && (int)lastValue >= (int)value)
                value = lastValue.Value + 1;

            if (nextValue != null && (int)nextValue <= (int)value)
                value = nextValue.Value - 1;

            // The range clamp comes after the neighbour rule, so at the ends of the range it takes
            // priority over ordering.
            value = Math.Min(Maximum, value);
            value = Math.Max(Minimum, value);

            // Only the third value has its own floor, applied last so it overrides the Minimum
            // clamp.
            if (index == 2 && value < ThirdValueMinimum)
                value = ThirdValueMinimum;

            // Writing the dependency property triggers its change callback, which moves the thumb
            // and resizes the segments.
            SetThumbValue(index, value);
            _selectionChanged = true;
        }

        /// <summary>
        /// Places thumbs from values and sizes the segments between them. With an index, only that
        /// thumb is moved and checked against its neighbours' current margins; with none, all three
        /// are moved. Example: ActualWidth 406 and ThumbWidth 6 give a panel inset of 3 and a track
        /// 400 wide; value 70 in 0 to 200 maps to 140 pixels, a thumb margin of 3 + 140 - 3 = 140,
        /// and a first segment 140 wide.
        /// </summary>
        private void UpdateTrack(int? activeThumbIndex = null)
        {
            var trackWidth = GetTrackWidth();
            var values = GetThumbValues();
            var margins = new double[3];

            var thumbWidth = ThumbWidth;
            var thumbHalfWidth = thumbWidth / 2;
            var trackLeftMargin = GetTrackLeftMargin();

            // Insets the track panel by half a thumb on each side, so a thumb centred on Minimum
            // or Maximum still fits inside the control.
            this._trackPanel.Margin = new Thickness(thumbHalfWidth, 0, thumbHalfWidth, 0);

            //Update thumbs margins
            for (var i = 0; i < values.Length; i++)
            {
                if (activeThumbIndex != null && activeThumbIndex.Value != i)
                    continue;

                var value = values[i];
                var thumb = this._thumbs[i];
                if (thumb != null)
                {
                    var thumbPosition = GetPositionByValue(value);
                    thumb.Margin = new Thickness(trackLeftMargin + thumbPosition - thumbHalfWidth, 0, 0, 0);

                    //Check last thumb - can not be slide over last thumb
                    var lastThumb = i == 0 ? null : this._thumbs[i - 1];
                    // Null for the first thumb; a comparison with a null double? is false, so this
                    // check never pushes the first thumb.
                    var lastThumbRightPosition = lastThumb?.Margin.Left + thumbWidth;
                    var currentThumbLeftPosition = thumb.Margin.Left;
                    // An overlap with the left neighbour pushes this thumb so it starts at that
                    // neighbour's right edge.
                    if (lastThumbRightPosition > currentThumbLeftPosition)
                        thumb.Margin = new Thickness(lastThumb.Margin.Left + thumbWidth, 0, 0, 0);
                }
            }
            // The second pass runs right to left, so a thumb pushed back from the right edge can
            // push its left neighbours in turn through the check below.
            for (var i = values.Length - 1; i >= 0; i--)
            {
                if (activeThumbIndex != null && activeThumbIndex.Value != i)
                    continue;

                var thumb = this._thumbs[i];
                if (thumb != null)
                {
                    //Check right edge
                    if (thumb.Margin.Left + thumbWidth > trackLeftMargin + trackWidth)
                        thumb.Margin = new Thickness(trackLeftMargin + trackWidth - thumbWidth, 0, 0, 0);

                    //Check next thumb - can not be slide over next thumb
                    var nextThumb = i == values.Length - 1 ? null : this._thumbs[i + 1];
                    // Null for the last thumb, so only the right-edge check applies to it.
                    var nextThumbLeftPosition = nextThumb?.Margin.Left;
                    var currentThumbLeftPosition = thumb.Margin.Left + thumbWidth;
                    if (nextThumbLeftPosition < currentThumbLeftPosition)
                        thumb.Margin = new Thickness(nextThumb.Margin.Left - thumbWidth, 0, 0, 0);
                }
            }

            // Converts each thumb's margin back to its centre relative to the track panel; all
            // three thumbs are read, including any not moved in this call.
            for (var i = 0; i < this._thumbs.Count; i++)
                margins[i] = this._thumbs[i].Margin.Left - trackLeftMargin + thumbHalfWidth;

            // Segment i runs from the centre of thumb i-1, or 0, to the centre of thumb i, or the
            // full track width, so the four segments tile the track between thumb centres.
            for (var i = 0; i < this._tracks.Count; i++)
            {
                var leftMargin = i == 0 ? 0 : margins[i - 1];
                var rightMargin = i < this._tracks.Count - 1 ? margins[i] : trackWidth;
                this._tracks[i].Margin = new Thickness(leftMargin, 0, 0, 0);
                // Negative widths, which occur when the thumb centres end up out of order, become
                // zero.
                this._tracks[i].Width = rightMargin - leftMargin < 0 ? 0 : rightMargin - leftMargin;
            }
        }

        /// <summary>
        /// Builds a tick caption from a value read as whole seconds. HoursAndMinutes uses the
        /// culture-sensitive short TimeSpan format, so 3600 becomes 1:00:00. DaysOfWeek takes the
        /// whole-day count modulo 7 with day 0 as Monday, so 172800 seconds, two days, gives
        /// Wednesday. Any other type yields an empty string.
        /// </summary>
        private string CreateTickCapture(int value)
        {
            var timeSpan = TimeSpan.FromSeconds(value);

            switch (this.TickCaptureType)
            {
                case SchedulerSliderTickCaptureType.HoursAndMinutes:
                    return timeSpan.ToString("g");
                case SchedulerSliderTickCaptureType.DaysOfWeek:
                    switch (timeSpan.Days % 7)
                    {
                        case 0:
                            return Properties.Resources.SchedulerTimeSlider_DayCapture_Monday;
                        case 1:
                            return Properties.Resources.SchedulerTimeSlider_DayCapture_Tuesday;
                        case 2:
                            return Properties.Resources.SchedulerTimeSlider_DayCapture_Wednesday;
                        case 3:
                            return Properties.Resources.SchedulerTimeSlider_DayCapture_Thursday;
                        case 4:
                            return Properties.Resources.SchedulerTimeSlider_DayCapture_Friday;
                        case 5:
                            return Properties.Resources.SchedulerTimeSlider_DayCapture_Saturday;
                        case 6:
                            return Properties.Resources.SchedulerTimeSlider_DayCapture_Sunday;
                    }
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the tick list for the current width: one tick per TickSize step from Minimum,
        /// each with a caption measured by an off-screen TextBlock so it can be centred on its
        /// tick. The loop's final slot is skipped, so no tick is created at Maximum.
        /// </summary>
        private void UpdateTicks()
        {
            var trackLeftMargin = GetTrackLeftMargin();
            // The measurer exists only for this call; the Border gives it a parent and is detached
            // from it at the end.
            var measurer = new TextBlock();
            var measurerParent = new Border { Child = measurer };

            var format = ValueFormat;
            measurer.Text = Maximum.ToString(format);
            measurer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            var maximum = Maximum;
            var minimum = Minimum;
            var totalRange = maximum - minimum;
            var tickSize = TickSize;
            // The count includes both ends: range 0 to 200 with TickSize 50 gives round(4) + 1 = 5
            // slots, of which the first four, at 0, 50, 100 and 150, become ticks.
            var tickCount = (int)Math.Round(totalRange / tickSize) + 1;
            var ticks = new List<SchedulerSliderTick>();

            for (var i = 0; i < tickCount; i++)
            {
                if (i == tickCount - 1)
                    continue;

                // Tick values are snapped to Step, so ticks line up with values a thumb can reach.
                var value = GetDiscreteValue(i == tickCount - 1 ? maximum : minimum + (tickSize * i));
                var capture = CreateTickCapture((int)value);

                var pos = GetPositionByValue(value);
                measurer.Text = capture;
                measurer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                // Measuring with unlimited space makes DesiredSize the caption's natural width.
                var captureWidth = measurer.DesiredSize.Width;

                var rightPos = trackLeftMargin + pos;
                // The caption starts half its width left of the tick line, so it is centred on it;
                // the line itself is one pixel wide and six high.
                var captureOffset = trackLeftMargin + pos - (captureWidth / 2);

                var tick = new SchedulerSliderTick
                {
                    TextMargin = new Thickness(captureOffset, 0, 0, 0),
                    TickMargin = new Thickness(rightPos, 0, 0, 0),
                    TickWidth = 1,
                    TickHeight = 6,
                    Capture = capture
                };

                ticks.Add(tick);
            }

            measurerParent.Child = null;
            // Assigning a new array raises PropertyChanged for Ticks.
            Ticks = ticks.ToArray();
        }

        /// <summary>
        /// Values in thumb order, so index 0 to 2 matches _thumbs.
        /// </summary>
        private double[] GetThumbValues()
        {
            return new[] { FirstValue, SecondValue, ThirdValue };
        }

        /// <summary>
        /// Each assignment triggers that value's change callback; indexes outside 0 to 2 do
        /// nothing.
        /// </summary>
        private void SetThumbValue(int index, double value)
        {
            if (index == 0)
                FirstValue = value;

            if (index == 1)
                SecondValue = value;

            if (index == 2)
                ThirdValue = value;
        }

        private double GetTrackLeftMargin()
        {
            return this._trackPanel.Margin.Left;
        }

        /// <summary>
        /// Usable track width is the control width minus the panel insets; it is the pixel length
        /// onto which the range from Minimum to Maximum is mapped.
        /// </summary>
        private double GetTrackWidth()
        {
            return this.ActualWidth - this._trackPanel.Margin.Left - this._trackPanel.Margin.Right;
        }

        /// <summary>
        /// Inverse of GetPositionByValue, followed by snapping. Example: range 0 to 200, a track
        /// 400 wide and Step 1: position 141 gives 70.5, which GetDiscreteValue rounds down to 70
        /// because the remainder 0.5 is not above half a step.
        /// </summary>
        private double GetValueByPosition(double position)
        {
            var valuesCount = (Maximum - Minimum);
            var trackWidth = GetTrackWidth();
            var positionRate = position / trackWidth;
            var value = (valuesCount * positionRate) + Minimum;

            value = GetDiscreteValue(value);

            return value;
        }

        /// <summary>
        /// Linear map from a value to pixels from the track panel's left edge; Minimum maps to 0
        /// and Maximum to the full track width.
        /// </summary>
        private double GetPositionByValue(double value)
        {
            var valuesCount = (Maximum - Minimum);
            var trackWidth = GetTrackWidth();
            var valueRate = (value - Minimum) / valuesCount;
            var position = trackWidth * valueRate;

            return position;
        }

        /// <summary>
        /// Rounds to the nearest multiple of Step counted from zero, with an exact half rounding
        /// down. Example: Step 15 and value 38 leave a remainder of 8, which is above 7.5, so the
        /// result is 38 + 7 = 45. Remainders not above double.Epsilon leave the value unchanged; so
        /// do the negative remainders of negative values and the NaN that a Step of zero produces.
        /// </summary>
        private double GetDiscreteValue(double value)
        {
            var scaleStep = Step;
            var rangeOverflow = value % scaleStep;

            if (rangeOverflow > double.Epsilon)
            {
                if (rangeOverflow > scaleStep / 2)
                    value += scaleStep - rangeOverflow;
                else
                    value -= rangeOverflow;
            }

            return value;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies bindings of the plain CLR properties Ticks, ValueFormat and the three value
        /// texts, which are not dependency properties.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #endregion

        #region Nested

        /// <summary>
        /// Caption styles handled by CreateTickCapture.
        /// </summary>
        public enum SchedulerSliderTickCaptureType
        {
            HoursAndMinutes,
            DaysOfWeek,
        }

        /// <summary>
        /// Plain data item for one tick: the tick line's margin and size plus the caption and its
        /// margin. It raises no change notifications, so UpdateTicks replaces the whole array
        /// instead of editing items.
        /// </summary>
        public sealed class SchedulerSliderTick
        {
            #region ClassMembers

            private string _capture;
            private double _tickWidth;
            private double _tickHeight;
            private Thickness _textMargin;
            private Thickness _tickMargin;

            public SchedulerSliderTick()
            {
            }

            #endregion

            #region Properties

            public string Capture
            {
                get { return this._capture; }
                set { this._capture = value; }
            }

            public double TickWidth
            {
                get { return this._tickWidth; }
                set { this._tickWidth = value; }
            }

            public double TickHeight
            {
                get { return this._tickHeight; }
                set { this._tickHeight = value; }
            }

            public Thickness TextMargin
            {
                get { return this._textMargin; }
                set { this._textMargin = value; }
            }

            public Thickness TickMargin
            {
                get { return this._tickMargin; }
                set { this._tickMargin = value; }
            }
            #endregion
        }

        #endregion
    }
}
