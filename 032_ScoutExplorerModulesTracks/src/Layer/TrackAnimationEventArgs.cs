/*
 * Event data that pairs a track view model with a point in time, both set after construction
 * through plain field-backed properties.
 */
using Scout.Plugins.Core.Client.Tracks;
using System;
namespace Scout.Explorer.Modules.Tracks.Layer
{
    public class TrackAnimationEventArgs
        : EventArgs
    {
        private TrackViewModel track;
        /// <summary>
        /// Holds DateTime.MinValue until the setter is called.
        /// </summary>
        private DateTime animationPosition;
        public TrackViewModel Track
        {
            set
            {
                track = value;
            }
            get
            {
                return track;
            }
        }
        public DateTime AnimationPosition
        {
            set
            {
                animationPosition = value;
            }
            get
            {
                return animationPosition;
            }
        }
        /// <summary>
        /// Leaves Track null, and neither property checks its value.
        /// </summary>
        public TrackAnimationEventArgs()
        {
        }
    }
}
