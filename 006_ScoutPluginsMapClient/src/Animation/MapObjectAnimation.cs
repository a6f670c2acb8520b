/*
 * Runs up to four WPF timelines together in one Storyboard: a point location, an angle, a moving
 * flag and a timestamp, each bound to an attached property of AnimatedMapObject. The constructor
 * binds each non-null timeline to its property path. SetTarget then attaches them to an element
 * and can seed the element's properties with each timeline's start value. Begin, Stop, Pause,
 * Resume, the time queries and seeking all do nothing while Target is null, so SetTarget must come
 * first. IsStarted stays true from Begin until the storyboard completes or Stop is called. The
 * Completed and Stopped events pass those two moments on to subscribers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

namespace Scout.Plugins.Map.Client.Animation
{
    /// <summary>
    /// Keeps references to the timelines it is given, so SetTargetProperty and SetTarget change
    /// those same timeline objects in place.
    /// </summary>
    public class MapObjectAnimation
    {
        #region Поля.

        /// <summary>
        /// Анимация перемещения.
        /// </summary>
        private readonly Timeline _locationAnimation;
        /// <summary>
        /// Анимация излучения.
        /// </summary>
        private readonly Timeline _angleAnimation;
        /// <summary>
        /// Анимация состояния.
        /// </summary>
        private readonly Timeline _isMovingAnimation;
        /// <summary>
        /// Анимация времени.
        /// </summary>
        private readonly Timeline _timeAnimation;
        /// <summary>
        /// Централизованный контроллер анимации.
        /// </summary>
        private readonly Storyboard _storyboard;

        #endregion // Поля.

        #region Свойства.

        /// <summary>
        /// Коэффициент скорости анимации.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "From WPF Api")]
        public double SpeedRatio
        {
            // Read straight from the storyboard; the default ratio of 1 plays at the timelines'
            // own speed.
            get { return _storyboard.SpeedRatio; }
            set
            {
                // Values of 0 or below are ignored, since the storyboard accepts only positive
                // speed ratios.
                if (value <= 0) return;
                // For example, 2 plays the route twice as fast, while 0 or -1 leave the previous
                // ratio in place.
                _storyboard.SpeedRatio = value;
            }
        }

        /// <summary>
        /// Поведение анимации при завершении.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "From WPF Api")]
        public FillBehavior FillBehavior
        {
            get { return _storyboard.FillBehavior; }
            // Stop, which the constructor sets, returns the animated properties to their base
            // values at the end; HoldEnd keeps the last frame's values.
            set { _storyboard.FillBehavior = value; }
        }

        #endregion // Свойства.

        #region События.

        /// <summary>
        /// Окончание анимации.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Анимация остановлена.
        /// </summary>
        public event EventHandler Stopped;

        #endregion // События.

        #region Методы.

        /// <summary>
        /// Анимация движения по маршруту.
        /// </summary>
        /// <param name="locationAnimation">Анимация перемещения.</param>
        /// <param name="angleAnimation">Анимация излучения.</param>
        /// <param name="isMovingAnimation">Анимация состояния.</param>
        /// <param name="timeAnimation">Анимация времени.</param>
        public MapObjectAnimation(Timeline locationAnimation, Timeline angleAnimation, Timeline isMovingAnimation, Timeline timeAnimation)
        {
            _locationAnimation = locationAnimation;
            _angleAnimation = angleAnimation;
            _isMovingAnimation = isMovingAnimation;
            _timeAnimation = timeAnimation;

            // With FillBehavior.Stop the element falls back, after completion, to the local values
            // that SetTarget may have seeded with the start values.
            _storyboard = new Storyboard { FillBehavior = FillBehavior.Stop };

            // Hooked so that IsStarted is reset and Completed is raised when playback runs to the
            // end.
            _storyboard.Completed += StoryboardCompleted;

            // Every timeline is optional: null ones are skipped here and in SetTarget, so the
            // storyboard may hold any subset of the four, or none.
            if (_locationAnimation != null)
            {
                // Only the property path is fixed here; the element that owns the property is
                // attached later in SetTarget.
                Storyboard.SetTargetProperty(_locationAnimation, new PropertyPath(AnimatedMapObject.LocationPointProperty));
                _storyboard.Children.Add(_locationAnimation);
            }

            if (_angleAnimation != null)
            {
                Storyboard.SetTargetProperty(_angleAnimation, new PropertyPath(AnimatedMapObject.AngleProperty));
                _storyboard.Children.Add(_angleAnimation);
            }

            if (_isMovingAnimation != null)
            {
                Storyboard.SetTargetProperty(_isMovingAnimation, new PropertyPath(AnimatedMapObject.IsMovingProperty));
                _storyboard.Children.Add(_isMovingAnimation);
            }

            if (_timeAnimation != null)
            {
                Storyboard.SetTargetProperty(_timeAnimation, new PropertyPath(AnimatedMapObject.TimeProperty));
                _storyboard.Children.Add(_timeAnimation);
            }
        }

        /// <summary>
        /// Обработчик завершения анимации.
        /// </summary>
        /// <param name="sender">Производитель события.</param>
        /// <param name="e">Параметры события.</param>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "From WPF API")]
        private void StoryboardCompleted(object sender, EventArgs e)
        {
            // The flag is cleared before subscribers run, so a Completed handler sees IsStarted
            // false and may call Begin again.
            IsStarted = false;

            var handler = Completed;
            // Forwards the storyboard's own sender, whereas Stopped passes this object.
            if (handler != null) handler(sender, e);
        }

        /// <summary>
        /// Запуск анимации объекта.
        /// </summary>
        public void Begin()
        {
            // With no target nothing is animated, so the call does nothing and IsStarted stays
            // false.
            if (Target == null)
                return;

            IsStarted = true;
            _storyboard.Begin();
        }

        /// <summary>
        /// Остановка анимации объекта.
        /// </summary>
        public void Stop()
        {
            if (Target == null)
                return;

            // Without a Begin since the last completion or stop, the call does nothing, so Stopped
            // is raised at most once per run.
            if (!IsStarted)
                return;

            IsStarted = false;

            // If the storyboard is already stopped, IsStarted is still cleared but Stopped is not
            // raised.
            if (_storyboard.GetCurrentState() != ClockState.Stopped)
            {
                _storyboard.Stop();

                var handler = Stopped;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Пауза анимации объекта.
        /// </summary>
        public void Pause()
        {
            if (Target == null)
                return;

            // Pause and Resume leave IsStarted alone, so a paused animation still counts as
            // started.
            _storyboard.Pause();
        }

        /// <summary>
        /// Возобновление анимации объекта.
        /// </summary>
        public void Resume()
        {
            if (Target == null)
                return;

            _storyboard.Resume();
        }

        /// <summary>
        /// Устанавливает цель анимации.
        /// </summary>
        /// <param name="target">Цель анимации.</param>
        /// <param name="setStartValue">Установить начальное значение анимируемых свойств объекта в исходные значения анимации.</param>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "From WPF API")]
        public void SetTarget(FrameworkElement target, bool setStartValue = true)
        {
            // Halts any current playback before retargeting; IsStarted is not changed here.
            _storyboard.Stop();
            Target = target;

            if (_locationAnimation != null)
            {
                // Seeding puts the element at its first position before Begin, and gives
                // FillBehavior.Stop that value to fall back to.
                if (setStartValue)
                    AnimatedMapObject.SetLocationPoint(target, GetAnimationStartValue<Point>(_locationAnimation));
                Storyboard.SetTarget(_locationAnimation, target);
            }

            if (_angleAnimation != null)
            {
                if (setStartValue)
                    AnimatedMapObject.SetAngle(target, GetAnimationStartValue<double>(_angleAnimation));
                Storyboard.SetTarget(_angleAnimation, target);
            }

            if (_isMovingAnimation != null)
            {
                if (setStartValue)
                    AnimatedMapObject.SetIsMoving(target, GetAnimationStartValue<bool>(_isMovingAnimation));
                Storyboard.SetTarget(_isMovingAnimation, target);
            }

            if (_timeAnimation != null)
            {
                if (setStartValue)
                    AnimatedMapObject.SetTime(target, GetAnimationStartValue<DateTime>(_timeAnimation));
                Storyboard.SetTarget(_timeAnimation, target);
            }

            // Set to true even when no timelines were supplied.
            AnimatedMapObject.SetIsAnimated(target, true);
        }

        /// <summary>
        /// Извлекает базовое значение анимации.
        ///     Работает только для дискретных анимаций.
        /// </summary>
        /// <returns>Базовое значение.</returns>
        public bool GetAnimationIsMovingStartValue()
        {
            // When no moving timeline was given, every check below fails and the result is
            // default(bool), i.e. false.
            return GetAnimationStartValue<bool>(_isMovingAnimation);
        }

        /// <summary>
        /// Извлекает базовое значение анимации.
        ///     Работает только для дискретных анимаций.
        /// </summary>
        /// <typeparam name="T">Тип базового значения.</typeparam>
        /// <param name="animation">Анимация.</param>
        /// <returns>Базовое значение.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions", Justification = "Brutal way but quite appropriate")]
        private static T GetAnimationStartValue<T>(Timeline animation)
        {
            // A key-frame timeline wins: its value is taken from the first frame in collection
            // order, not from the earliest KeyTime.
            if (animation is IKeyFrameAnimation)
            {
                var keyFrameAnimation = animation as IKeyFrameAnimation;

                // With no key frames the code falls through to the From checks, which for bool or
                // DateTime end in default(T).
                if (keyFrameAnimation.KeyFrames.Count > 0)
                {
                    var keyFrame = keyFrameAnimation.KeyFrames[0];
                    // Typed frames such as DoubleKeyFrame are not ObjectKeyFrame, so a
                    // DoubleAnimationUsingKeyFrames gives 0.0 here.
                    if (!(keyFrame is ObjectKeyFrame))
                        return default(T);

                    // The cast unboxes the frame's object value, so the value must be exactly of
                    // type T.
                    return (T)(keyFrame as ObjectKeyFrame).Value;
                }
            }

            // Only DoubleAnimation and PointAnimation have a From fallback; a From that is not set
            // gives default(T).
            if (typeof(T) == typeof(double) && animation is DoubleAnimation)
            {
                var from = (animation as DoubleAnimation).From;
                if (from.HasValue)
                    return (T)(object)from.Value;
            }

            if (typeof(T) == typeof(Point) && animation is PointAnimation)
            {
                var from = (animation as PointAnimation).From;
                if (from.HasValue)
                    return (T)(object)from.Value;
            }

            return default(T);
        }

        /// <summary>
        /// Текущее время.
        /// </summary>
        /// <returns>Текущее время, если анимация активна. Иначе - <c>null</c>.</returns>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "From WPF API")]
        public DateTime? GetCurrentTime()
        {
            if (Target == null)
                return null;

            // Filling and Stopped both return null, so no time is reported once playback has
            // ended.
            if (_storyboard.GetCurrentState() != ClockState.Active)
                return null;

            // Returns the current animated value of the target's Time property, not a wall-clock
            // time.
            return AnimatedMapObject.GetTime(Target);
        }

        /// <summary>
        /// Установка текущего времени.
        /// </summary>
        /// <param name="time">Текущее время.</param>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "From WPF API")]
        public void SetCurrentTime(DateTime time)
        {
            if (Target == null)
                return;

            // Seeking by time needs a key-frame time timeline; for any other kind the call does
            // nothing.
            var keyFrameAnimation = _timeAnimation as IKeyFrameAnimation;
            if (keyFrameAnimation == null)
                return;

            // Picks the first frame, in collection order, whose value is at or after the time
            // asked for. With frames at 0 s (t0), 5 s (t0+5 min) and 10 s (t0+10 min), a request
            // for t0+3 min selects the 5 s frame. Anything after t0+10 min finds no frame and
            // nothing moves.
            var frame = keyFrameAnimation.KeyFrames.OfType<ObjectKeyFrame>().Where(l => (DateTime)l.Value >= time).FirstOrDefault();
            if (frame == null)
                return;

            // The frame's KeyTime offset becomes the storyboard position, so playback jumps to the
            // moment that frame's value starts.
            SetCurrentPosition(frame.KeyTime.TimeSpan);
        }

        /// <summary>
        /// Возвращает текущую позиция в анимации.
        /// </summary>
        /// <returns>Текущая позиция в анимации.</returns>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "From WPF API")]
        public TimeSpan GetCurrentPosition()
        {
            try
            {
                // Any InvalidOperationException from reading the position is mapped to
                // TimeSpan.Zero, so callers also get zero when the position cannot be read.
                return _storyboard.GetCurrentTime();
            }
            catch (InvalidOperationException)
            {
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Установка текущей позиции в анимации.
        /// </summary>
        /// <param name="timeSpan">Текущая позиция в анимации.</param>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "From WPF API")]
        public void SetCurrentPosition(TimeSpan timeSpan)
        {
            if (Target == null)
                return;

            try
            {
                // The offset counts from the storyboard's beginning; an InvalidOperationException
                // is swallowed and the position stays where it was.
                _storyboard.Seek(timeSpan);
            }
            catch (InvalidOperationException)
            {

            }
        }

        #endregion // Методы.

        #region Служебное.

        /// <summary>
        /// Флаг того, что анимация запущена.
        /// </summary>
        public bool IsStarted { get; private set; }

        #endregion

        #region Цель.

        /// <summary>
        /// Цель анимации.
        /// </summary>
        public FrameworkElement Target { get; private set; }

        #endregion // Цель.
    }
}
