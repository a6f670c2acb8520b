using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Map.Client.Animation;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    /// <summary>
    /// Plays one track on the map; two animations are cached, one with stops and one without, and
    /// the active one is picked by IsHideStops.
    /// </summary>
    public class TrackPlayerViewModel : ViewModelBase
    {
        private readonly object _locker = new object();

        public event EventHandler Stopped;

        private MapObjectAnimation _animation;
        /// <summary>
        /// Активная анимация.
        /// </summary>
        public MapObjectAnimation Animation
        {
            get { return _animation; }
            private set { _animation = value; }
        }

        private TrackViewModel _track;
        /// <summary>
        /// Воспроизводимый трек.
        /// </summary>
        public TrackViewModel Track
        {
            get { return _track; }
            private set { _track = value; }
        }

        private TrackPlayerState _state;
        /// <summary>
        /// Состояние воспроизведения.
        /// </summary>
        public TrackPlayerState State
        {
            get { return _state; }
            private set
            {
                if (_state == value) return;
                _state = value;
                RaisePropertyChanged("State");
            }
        }

        private int _speed;
        /// <summary>
        /// Скорость воспроизведения (от 1 до 200).
        /// </summary>
        public int Speed
        {
            get { return _speed; }
            set
            {
                // A non-positive value is never skipped here, so it always falls through to the
                // clamp to 1.
                if (_speed == value && value > 0) return;
                _speed = value;

                // Clamp to 1..200; for example 500 becomes 200 and 0 or -5 becomes 1.
                if (_speed > 200)
                {
                    _speed = 200;
                }
                if (_speed < 1)
                {
                    _speed = 1;
                }

                RaisePropertyChanged("Speed");

                if (Animation == null) return;
                if (State == TrackPlayerState.Stop) return;
                
                // The position is read after pausing, the storyboard is rebuilt or reused with the
                // new speed ratio, restarted, and then the old position is restored; a paused
                // player is paused again so that only the speed changes.
                var wasPlaying = State == TrackPlayerState.Play;
                if (wasPlaying)
                {
                    Animation.Pause();
                }
                TimeSpan position = Animation.GetCurrentPosition();

                CreateStoryboard();

                Animation.Begin();
                if (!wasPlaying)
                {
                    Animation.Pause();
                }
                Animation.SetCurrentPosition(position);
            }
        }

        private bool _isHideStops;
        /// <summary>
        /// Скрывать остановки.
        /// </summary>
        public bool IsHideStops
        {
            get { return _isHideStops; }
            set 
            {
                if (_isHideStops == value) return;
                _isHideStops = value;
                RaisePropertyChanged("IsHideStops");

                if (Animation == null) return;

                // The stops setting selects a different cached animation, so a playing one is
                // stopped and the other one is started from its beginning.
                lock (_locker)
                {
                    bool wasPlaying = State == TrackPlayerState.Play;
                    if (wasPlaying)
                    {
                        Animation.Stop();
                    }

                    CreateStoryboard();

                    if (wasPlaying)
                    {
                        Animation.Begin();
                    }
                }
            }
        }

        private MapObjectAnimation _storyboardWithStops;
        private MapObjectAnimation _storyboardWithoutStops;

        /// <summary>
        /// The player starts stopped, at top speed 200, with stops shown; no animation exists until
        /// CreateStoryboard is called.
        /// </summary>
        public TrackPlayerViewModel(TrackViewModel track)
        {
            Track = track;
            _state = TrackPlayerState.Stop;
            _speed = 200;
            _isHideStops = false;
        }

        /// <summary>
        /// Воспроизведение.
        /// </summary>
        public void Play()
        {
            lock (_locker)
            {
                // Play, Pause and Stop do nothing until CreateStoryboard has set Animation.
                if (Animation == null) return;
                if (State == TrackPlayerState.Play) return;

                // Picks the cached animation that matches IsHideStops and applies the current
                // speed before it is resumed or started.
                CreateStoryboard();

                if (State == TrackPlayerState.Pause)
                {
                    Animation.Resume();
                }
                else
                {
                    Animation.Begin();
                }

                State = TrackPlayerState.Play;
            }
        }
        
        /// <summary>
        /// Пауза.
        /// </summary>
        public void Pause()
        {
            lock (_locker)
            {
                if (Animation == null) return;
                if (State != TrackPlayerState.Play) return;

                Animation.Pause();
                State = TrackPlayerState.Pause;
            }
        }

        /// <summary>
        /// Остановка.
        /// </summary>
        public void Stop()
        {
            lock (_locker)
            {
                if (Animation == null) return;
                if (State == TrackPlayerState.Stop) return;

                Animation.Stop();
                State = TrackPlayerState.Stop;
            }
        }

        /// <summary>
        /// Установка времени воспроизведения.
        /// </summary>
        /// <param name="time"></param>
        public void SetCurrentTime(DateTime time)
        {
            if (Animation != null)
            {
                Animation.SetCurrentTime(time);
            }
        }

        /// <summary>
        /// Wired to both Completed and Stopped, so reaching the end of the track also resets the
        /// state to Stop and raises Stopped.
        /// </summary>
        private void AnimationStopped(object sender, EventArgs e)
        {
            State = TrackPlayerState.Stop;
            var handler = Stopped;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Создание анимации.
        /// </summary>
        public void CreateStoryboard()
        {
            var track = Track;
            if (track == null) return;

            lock (_locker)
            {
                MapObjectAnimation animation;
                // Each variant is built once and later only gets a new SpeedRatio; after a change
                // in Track.Points or Track.Periods the cached animations stay as they were.
                if (IsHideStops && _storyboardWithoutStops != null)
                {
                    animation = _storyboardWithoutStops;
                    animation.SpeedRatio = Speed;
                    Animation = animation;
                    return;
                }
                if (!IsHideStops && _storyboardWithStops != null)
                {
                    animation = _storyboardWithStops;
                    animation.SpeedRatio = Speed;
                    Animation = animation;
                    return;
                }

                // index runs through the points across all periods, so every point is used by at
                // most one move period, and the periods are expected in time order.
                int index = 0;
                TimeSpan duration = new TimeSpan();

                var pointsAnimation = new PointAnimationUsingKeyFrames();
                var headingAnimation = new DoubleAnimationUsingKeyFrames();
                var visibilityAnimation = new ObjectAnimationUsingKeyFrames();
                var timeFrames = new List<DiscreteObjectKeyFrame>();

                // A null points or periods array is treated as empty; with no points only an empty
                // time animation is built.
                var trackPoints = track.Points ?? new TrackPoint[0];
                var trackPeriods = track.Periods ?? new TrackPeriod[0];

                bool isPointVisible = false;
                TrackPoint previousPoint = null;

                if (trackPoints.Length > 0)
                {
                    TrackPoint firstPoint = trackPoints[0];
                    previousPoint = firstPoint;
                    timeFrames.Add(new DiscreteObjectKeyFrame
                    {
                        Value = firstPoint.Timestamp,
                        KeyTime = duration
                    });

                    pointsAnimation.KeyFrames.Add(new LinearPointKeyFrame
                    {
                        Value = LocationPointAnimation.ToAnimationPoint(firstPoint.Location),
                        KeyTime = TimeSpan.Zero
                    });

                    // The heading always has a key frame at zero, 0 when the first point has no
                    // angle.
                    if (firstPoint.Angle.HasValue)
                    {
                        // начальный угол
                        headingAnimation.KeyFrames.Add(new DiscreteDoubleKeyFrame
                        {
                            Value = firstPoint.Angle.Value,
                            KeyTime = TimeSpan.Zero
                        });
                    }
                    else
                    {
                        // начальный угол
                        headingAnimation.KeyFrames.Add(new DiscreteDoubleKeyFrame
                        {
                            Value = 0,
                            KeyTime = TimeSpan.Zero
                        });
                    }

                    foreach (var period in trackPeriods)
                    {
                        if (period.PeriodType == TrackPeriodType.Movement)
                        {
                            #region Перемещение

                            // поиск первой точки внутри текущего периода
                            for (; index < trackPoints.Length; index++)
                            {
                                var point = trackPoints[index];
                                // Null points are skipped; the first point at or after the start
                                // of the period begins the move.
                                if (point != null && point.Timestamp >= period.Period.Begin)
                                    break;
                            }

                            while (index < trackPoints.Length)
                            {
                                var currentPoint = trackPoints[index];
                                // A null point never ends the loop; it is only stepped over.
                                if (currentPoint != null && currentPoint.Timestamp > period.Period.End) break;

                                index++;
                                if (currentPoint == null) continue;

                                var location = currentPoint.Location;
                                double? angle = currentPoint.Angle;

                                // After a stop previousPoint is null, so the first point of the
                                // next move gets no shift and the gap with the stop is counted
                                // only through the stop's own duration.
                                TimeSpan shift = (previousPoint != null)
                                    ? currentPoint.Timestamp.Subtract(previousPoint.Timestamp)
                                    : TimeSpan.Zero;

                                // Timestamps that go back in time do not move the key time
                                // backwards.
                                if (shift < TimeSpan.Zero) shift = TimeSpan.Zero;
                                duration = duration.Add(shift);

                                // для новых точек - анимация видимости
                                if (!isPointVisible)
                                {
                                    visibilityAnimation.KeyFrames.Add(
                                        new DiscreteObjectKeyFrame
                                        {
                                            KeyTime = duration,
                                            Value = true
                                        });
                                    isPointVisible = true;
                                }

                                pointsAnimation.KeyFrames.Add(new LinearPointKeyFrame
                                {
                                    Value = LocationPointAnimation.ToAnimationPoint(location),
                                    KeyTime = duration
                                });

                                if (angle.HasValue)
                                {
                                    headingAnimation.KeyFrames.Add(new DiscreteDoubleKeyFrame
                                    {
                                        Value = angle.Value,
                                        KeyTime = duration
                                    });
                                }

                                timeFrames.Add(new DiscreteObjectKeyFrame
                                {
                                    Value = currentPoint.Timestamp,
                                    KeyTime = duration
                                });

                                previousPoint = currentPoint;
                            }

                            #endregion
                        }
                        else
                        {
                            #region Остановки

                            // This runs for a stop even when stops are hidden, so every move
                            // starts from a zero shift and the time gap of a stop is cut out.
                            previousPoint = null;
                            isPointVisible = false;

                            // A stop is played at its real length: the marker is hidden and the
                            // clock shows the start of the stop for Period.Duration of animation
                            // time.
                            if (!IsHideStops)
                            {
                                visibilityAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame
                                {
                                    KeyTime = duration,
                                    Value = false
                                });

                                timeFrames.Add(new DiscreteObjectKeyFrame
                                {
                                    KeyTime = duration,
                                    Value = period.Period.Begin
                                });
                                duration = duration.Add(period.Period.Duration);
                            }

                            #endregion
                        }
                    }
                }
                

                var timeAnimation = new ObjectAnimationUsingKeyFrames();
                
                // шаг изменения времени в bing-карте link https://social.msdn.microsoft.com/Forums/en-US/5c2c132a-57b2-40bd-8eae-c4830b492549/animating-a-time-slider?forum=wpf
                TimeSpan timeFramesStep = TimeSpan.FromSeconds(1);
                // The step of the time readout grows with the requested period: over 1 hour gives
                // 1 minute, over 2 days 10 minutes, over 30 days 30 minutes, over 60 days 60
                // minutes, and otherwise it is 1 second.
                if (track.RequestPeriod.Duration > TimeSpan.FromHours(1))
                {
                    timeFramesStep = TimeSpan.FromMinutes(1);
                }
                if (track.RequestPeriod.Duration > TimeSpan.FromDays(2))
                {
                    timeFramesStep = TimeSpan.FromMinutes(10);
                }
                if (track.RequestPeriod.Duration > TimeSpan.FromDays(30))
                {
                    timeFramesStep = TimeSpan.FromMinutes(30);
                }
                if (track.RequestPeriod.Duration > TimeSpan.FromDays(60))
                {
                    timeFramesStep = TimeSpan.FromMinutes(60);
                }

                // Fills gaps between recorded time frames with frames every step, so the readout
                // keeps moving; for example with frames at 0 s and 3 s of animation time and a 1 s
                // step, frames at 1 s and 2 s add one second each to the previous value.
                List<DiscreteObjectKeyFrame> correctedTimeFrames = new List<DiscreteObjectKeyFrame>();
                for (var i = 0; i < timeFrames.Count; i++)
                {
                    DiscreteObjectKeyFrame timeFrame = timeFrames[i];

                    if (i > 0)
                    {
                        DiscreteObjectKeyFrame prevTimeFrame = timeFrames[i - 1];

                        TimeSpan curKeyTime = timeFrame.KeyTime.TimeSpan;
                        TimeSpan prevKeyTime = prevTimeFrame.KeyTime.TimeSpan;

                        DateTime prevValue = (DateTime) prevTimeFrame.Value;

                        for (TimeSpan keyTime = prevKeyTime + timeFramesStep;
                            keyTime < curKeyTime;
                            keyTime += timeFramesStep)
                        {
                            // The filled values count on from the earlier timestamp by animation
                            // time, so during a stop they run from the stop's beginning.
                            prevValue = prevValue + timeFramesStep;
                            correctedTimeFrames.Add(new DiscreteObjectKeyFrame
                            {
                                KeyTime = keyTime,
                                Value = prevValue
                            });
                        }
                    }

                    correctedTimeFrames.Add(timeFrame);
                }

                correctedTimeFrames.ForEach(frame => timeAnimation.KeyFrames.Add(frame));

                // HoldEnd keeps the marker and the readout on their last values after the
                // animation completes.
                animation = new MapObjectAnimation(pointsAnimation, headingAnimation, visibilityAnimation, timeAnimation)
                {
                    FillBehavior = FillBehavior.HoldEnd
                };
                animation.Completed += AnimationStopped;
                animation.Stopped += AnimationStopped;

                if (IsHideStops)
                {
                    _storyboardWithoutStops = animation;
                    Animation = animation;
                }
                else
                {
                    _storyboardWithStops = animation;
                    Animation = animation;
                }

            }
        }
        
    }
}
