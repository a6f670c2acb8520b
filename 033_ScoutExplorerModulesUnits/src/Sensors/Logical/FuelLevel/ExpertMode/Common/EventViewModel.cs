/*
 * Turns one fuel event into a ready-made row for the expert-mode event table. The constructor
 * computes every label, number string and brush once from the event and the deleted flag. The
 * properties have private setters and raise no change notifications, so showing a changed event
 * means building a new instance. Volumes and rates use invariant formatting with at most one
 * decimal; dates and times use the current culture.
 */
using System;
using System.Windows.Media;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    internal sealed class EventViewModel : Scout.Infrastructure.Client.ViewModelBase
    {
        /// <summary>
        /// One background colour per event kind; a deleted row gets the grey brush whatever its
        /// kind.
        /// </summary>
        private static readonly System.Windows.Media.Brush FuelingBrush = System.Windows.Media.Brushes.PaleGreen;
        private static readonly System.Windows.Media.Brush DefuelingBrush = System.Windows.Media.Brushes.Salmon;
        private static readonly System.Windows.Media.Brush DeletedBrush = System.Windows.Media.Brushes.LightGray;
        private static readonly System.Windows.Media.Brush DeletedTextBrush = System.Windows.Media.Brushes.DimGray;
        private static readonly System.Windows.Media.Brush NormalTextBrush = System.Windows.Media.Brushes.Black;

        /// <summary>
        /// The wrapped event; Event and EventType read through to it.
        /// </summary>
        private readonly Scout.Plugins.Core.Fuel.Contracts.Data.FuelEvent fuelEvent;

        private int index;
        private int? deletedAtStage;
        private string eventName;
        private System.Windows.Media.Brush eventBrush;
        private System.Windows.Media.Brush textBrush;
        private string beginText;
        private string endText;
        private string timestampText;
        private string beginVolumeText;
        private string endVolumeText;
        private string volumeText;
        private string volumePerMinuteText;
        private string volumePerHourText;
        private string deletedAtStageText;

        /// <summary>
        /// The isDeleted flag only picks the colours, while deletedAtStage only feeds the stage
        /// column, so a row can be greyed out with an empty stage text or the reverse.
        /// </summary>
        public EventViewModel(FuelEvent fuelEvent, int index, bool isDeleted = false, int? deletedAtStage = null)
        {
            this.fuelEvent = fuelEvent;
            this.Index = index;
            this.DeletedAtStage = deletedAtStage;
            // A null stage gives an empty cell rather than a placeholder.
            this.DeletedAtStageText = deletedAtStage != null ? deletedAtStage.ToString() : "";

            // Any event type other than Fueling is labelled and coloured as a drain.
            if (this.EventType == Scout.Plugins.Core.Fuel.Contracts.Data.FuelEventType.Fueling)
            {
                this.EventName = Scout.Explorer.Modules.Units.Properties.Resources.Fueling;
                this.EventBrush = isDeleted ? DeletedBrush : FuelingBrush;
            }
            else
            {
                this.EventName = Scout.Explorer.Modules.Units.Properties.Resources.Defueling;
                this.EventBrush = isDeleted ? DeletedBrush : DefuelingBrush;
            }
            this.TextBrush = isDeleted ? DeletedTextBrush : NormalTextBrush;

            // "0.#" keeps at most one decimal and drops a trailing zero: 12.0 gives "12", 12.34
            // gives "12.3". The invariant culture always uses a dot as the separator.
            this.BeginVolumeText = this.Event.BeginVolumeL.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
            this.EndVolumeText = this.Event.EndVolumeL.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
            // The difference keeps its sign: begin 40 and end 25 give "-15", so a drain shows as
            // negative.
            this.VolumeText = (this.Event.EndVolumeL - this.Event.BeginVolumeL).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);

            // Rates use the absolute difference, so they are never negative: 30 L over 15 minutes
            // gives "2" per minute and "120" per hour. A zero or negative duration gives "-"
            // instead of dividing by zero.
            this.VolumePerMinuteText = this.Event.Period.Duration > TimeSpan.Zero ?
                (Math.Abs(this.Event.EndVolumeL - this.Event.BeginVolumeL) / this.Event.Period.Duration.TotalMinutes).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) : "-";
            this.VolumePerHourText = this.Event.Period.Duration > TimeSpan.Zero ?
                (Math.Abs(this.Event.EndVolumeL - this.Event.BeginVolumeL) / this.Event.Period.Duration.TotalHours).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) : "-";

            // "g" is the short date plus short time of the current culture, without seconds; the
            // timestamp below uses "G", which includes seconds.
            this.BeginText = this.Event.Period.Begin.ToString("g");
            this.EndText = this.Event.Period.End.ToString("g");
            this.TimestampText = this.Event.Timestamp.ToString("G");
        }

        public FuelEvent Event
        {
            get { return this.fuelEvent; }
        }

        public int Index
        {
            get { return this.index; }
            private set { this.index = value; }
        }

        public int? DeletedAtStage
        {
            get { return this.deletedAtStage; }
            private set { this.deletedAtStage = value; }
        }

        /// <summary>
        /// This is read live from the event, while EventName and the brushes were fixed in the
        /// constructor from the type at that time.
        /// </summary>
        public FuelEventType EventType
        {
            get { return this.Event.EventType; }
        }

        public string EventName
        {
            get { return this.eventName; }
            private set { this.eventName = value; }
        }

        public System.Windows.Media.Brush EventBrush
        {
            get { return this.eventBrush; }
            private set { this.eventBrush = value; }
        }

        public System.Windows.Media.Brush TextBrush
        {
            get { return this.textBrush; }
            private set { this.textBrush = value; }
        }

        public string BeginText
        {
            get { return this.beginText; }
            private set { this.beginText = value; }
        }

        public string EndText
        {
            get { return this.endText; }
            private set { this.endText = value; }
        }

        public string TimestampText
        {
            get { return this.timestampText; }
            private set { this.timestampText = value; }
        }

        public string BeginVolumeText
        {
            get { return this.beginVolumeText; }
            private set { this.beginVolumeText = value; }
        }

        public string EndVolumeText
        {
            get { return this.endVolumeText; }
            private set { this.endVolumeText = value; }
        }

        public string VolumeText
        {
            get { return this.volumeText; }
            private set { this.volumeText = value; }
        }

        public string VolumePerMinuteText
        {
            get { return this.volumePerMinuteText; }
            private set { this.volumePerMinuteText = value; }
        }

        public string VolumePerHourText
        {
            get { return this.volumePerHourText; }
            private set { this.volumePerHourText = value; }
        }

        /// <summary>
        /// Either the stage number as text or an empty string; it is set only in the constructor.
        /// </summary>
        public string DeletedAtStageText
        {
            get { return this.deletedAtStageText; }
            private set { this.deletedAtStageText = value; }
        }
    }
}
