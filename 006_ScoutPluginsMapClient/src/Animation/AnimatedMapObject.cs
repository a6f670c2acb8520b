/*
 * Declares WPF attached dependency properties that let any DependencyObject carry a map position,
 * a rotation angle, a timestamp and motion flags, so WPF animations and bindings can drive them.
 * LocationPoint is a Point, a type WPF's PointAnimation can animate. Each change to it is
 * converted into a Location and written to the Location property, whose change then raises the
 * static LocationChanged event. Angle, Time and IsMoving likewise forward their changes to static
 * events, while ScreenPoint and IsAnimated only store values. LocationPointAnimation holds the
 * conversion between the two position types.
 */
using System;
using System.Windows;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Map.Client.Animation
{
    public class AnimatedMapObject : DependencyObject
    {
        // Using a DependencyProperty as the backing store for Location.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached("Location", typeof(Location), typeof(AnimatedMapObject), new PropertyMetadata(default(Location), OnLocationChanged));
        /// <summary>
        /// Static, so one handler list serves every object; handlers get the object whose Location
        /// changed as sender and must filter on it themselves.
        /// </summary>
        public static event DependencyPropertyChangedEventHandler LocationChanged;
        /// <summary>
        /// With no local value set, this returns the registered default rather than null.
        /// </summary>
        public static Location? GetLocation(DependencyObject obj)
        {
            return (Location?)obj.GetValue(LocationProperty);
        }
        public static void SetLocation(DependencyObject obj, Location value)
        {
            obj.SetValue(LocationProperty, value);
        }

        public static readonly DependencyProperty LocationPointProperty = DependencyProperty.RegisterAttached("LocationPoint", typeof(Point), typeof(AnimatedMapObject), new PropertyMetadata(default(Point), OnPointChanged));
        public static Point? GetLocationPoint(DependencyObject obj)
        {
            return (Point?)obj.GetValue(LocationPointProperty);
        }
        public static void SetLocationPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(LocationPointProperty, value);
        }
        /// <summary>
        /// Keeps Location in step with an animated LocationPoint. For example, animating
        /// LocationPoint to (30, 50) writes a Location built from 50 and 30, and that write fires
        /// OnLocationChanged in turn.
        /// </summary>
        private static void OnPointChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;
            SetLocation(obj, LocationPointAnimation.FromAnimationPoint((Point) e.NewValue));
        }

        private static void OnLocationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LocationChanged?.Invoke(obj, e);
        }
        
        public static readonly DependencyProperty ScreenPointProperty = DependencyProperty.RegisterAttached("ScreenPoint", typeof(Point), typeof(AnimatedMapObject), new PropertyMetadata(default(Point)));
        public static Point? GetScreenPoint(DependencyObject obj)
        {
            return (Point?)obj.GetValue(ScreenPointProperty);
        }
        public static void SetScreenPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(ScreenPointProperty, value);
        }

        /// <summary>
        /// The default must be the double literal 0.0, because WPF rejects a default whose type
        /// differs from the registered double.
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.RegisterAttached("Angle", typeof(double), typeof(AnimatedMapObject), new PropertyMetadata(0.0, OnAngleChanged));
        public static event DependencyPropertyChangedEventHandler AngleChanged;
        public static double? GetAngle(DependencyObject obj)
        {
            return (double?)obj.GetValue(AngleProperty);
        }
        public static void SetAngle(DependencyObject obj, double value)
        {
            obj.SetValue(AngleProperty, value);
        }
        private static void OnAngleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            AngleChanged?.Invoke(obj, e);
        }

        public static readonly DependencyProperty TimeProperty = DependencyProperty.RegisterAttached("Time", typeof(DateTime), typeof(AnimatedMapObject), new PropertyMetadata(default(DateTime), OnTimeChanged));
        public static event DependencyPropertyChangedEventHandler TimeChanged;
        public static DateTime? GetTime(DependencyObject obj)
        {
            return (DateTime?)obj.GetValue(TimeProperty);
        }
        public static void SetTime(DependencyObject obj, DateTime value)
        {
            obj.SetValue(TimeProperty, value);
        }
        private static void OnTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TimeChanged?.Invoke(obj, e);
        }

        public static readonly DependencyProperty IsMovingProperty = DependencyProperty.RegisterAttached("IsMoving", typeof(bool), typeof(AnimatedMapObject), new PropertyMetadata(false, OnIsMovingChanged));
        public static event DependencyPropertyChangedEventHandler IsMovingChanged;
        public static bool? GetIsMoving(DependencyObject obj)
        {
            return (bool?)obj.GetValue(IsMovingProperty);
        }
        public static void SetIsMoving(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMovingProperty, value);
        }
        private static void OnIsMovingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            IsMovingChanged?.Invoke(obj, e);
        }

        /// <summary>
        /// Registered without a change callback, so setting IsAnimated raises no event.
        /// </summary>
        public static readonly DependencyProperty IsAnimatedProperty = DependencyProperty.RegisterAttached("IsAnimated", typeof(bool), typeof(AnimatedMapObject), new PropertyMetadata(false));

        public static bool? GetIsAnimated(DependencyObject obj)
        {
            return (bool?)obj.GetValue(IsAnimatedProperty);
        }
        public static void SetIsAnimated(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAnimatedProperty, value);
        }
    }
    /// <summary>
    /// FromAnimationPoint passes Y and then X to the Location constructor, while ToAnimationPoint
    /// puts Longitude in X and Latitude in Y. Animation code relies on this X-longitude, Y-latitude
    /// layout.
    /// </summary>
    public static class LocationPointAnimation
    {
        public static Location FromAnimationPoint(Point point)
        {
            return new Location(point.Y, point.X);
        }
        public static Point ToAnimationPoint(Location location)
        {
            return new Point(location.Longitude, location.Latitude);
        }
    }
}
