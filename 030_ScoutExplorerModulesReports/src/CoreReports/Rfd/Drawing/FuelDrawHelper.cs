/*
 * Turns fuel map events into styled marker descriptions, hands them to a drawer, and later removes
 * them through the same drawer. For each event, DrawFuelEvents picks the filling or draining fonts
 * and images, formats the volume, date and time, and places the text panel relative to the sign.
 * It collects the handle the drawer returns for each marker. RemoveFuelEvents takes that handle
 * list back, so the caller must keep it between the two calls.
 */
using Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client.Drawing;
using Scout.Plugins.Core.CoreReports.Rfd;
using Scout.Plugins.Map.Client.Drawing;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd.Drawing
{
    public static class FuelDrawHelper
    {
        #region Constants

        /// <summary>
        /// Offsets added to the panel margin to place the text: the title/volume block sits 5 right
        /// and 2 down from the panel corner, and the date/time block 59 right and 1 down.
        /// </summary>
        private static readonly Thickness FuelEventTitleAndVolumeMarginFromPanel = new Thickness(5, 2, 0, 0);
        private static readonly Thickness FuelEventDateAndTimeMarginFromPanel = new Thickness(59, 1, 0, 0);

        /// <summary>
        /// Filling styles use green for title and volume and white for date and time; title and
        /// date are 11 regular, volume and time 12 bold.
        /// </summary>
        private static readonly FontInfo FillingTitleFont = new FontInfo { FontColor = System.Windows.Media.Color.FromArgb(byte.MaxValue, 0, 97, 57), FontFamily = new System.Windows.Media.FontFamily("Arial"), FontSize = 11, IsBold = false };
        private static readonly FontInfo FillingVolumeFont = new FontInfo { FontColor = System.Windows.Media.Color.FromArgb(byte.MaxValue, 0, 97, 57), FontFamily = new System.Windows.Media.FontFamily("Arial"), FontSize = 12, IsBold = true };
        private static readonly FontInfo FillingDateFont = new FontInfo { FontColor = System.Windows.Media.Color.FromArgb(byte.MaxValue, 255, 255, 255), FontFamily = new System.Windows.Media.FontFamily("Arial"), FontSize = 11, IsBold = false };
        private static readonly FontInfo FillingTimeFont = new FontInfo { FontColor = System.Windows.Media.Color.FromArgb(byte.MaxValue, 255, 255, 255), FontFamily = new System.Windows.Media.FontFamily("Arial"), FontSize = 12, IsBold = true };
        /// <summary>
        /// Both sign images are 30x46 with origin (0.5, 1), and both panels are 115x30 with origin
        /// (0, 0); the panel margin is derived below from the sign's size and origin.
        /// </summary>
        private static readonly ImageInfo FillingSignImage = new ImageInfo { Uri = new Uri("/Scout.Explorer.Modules.Reports;component/CoreReports/Rfd/Images/fueledsign.png", UriKind.Relative), Origin = new Point(0.5, 1), Size = new Size(30, 46) };
        private static readonly ImageInfo FillingPanelImage = new ImageInfo { Uri = new Uri("/Scout.Explorer.Modules.Reports;component/CoreReports/Rfd/Images/filling.png", UriKind.Relative), Origin = new Point(0, 0), Size = new Size(115, 30) };

        /// <summary>
        /// Draining styles match the filling ones in size and weight and differ only in the
        /// orange-red title and volume color and in their images.
        /// </summary>
        private static readonly FontInfo DrainingTitleFont = new FontInfo { FontColor = System.Windows.Media.Color.FromArgb(byte.MaxValue, 255, 51, 0), FontFamily = new System.Windows.Media.FontFamily("Arial"), FontSize = 11, IsBold = false };
        private static readonly FontInfo DrainingVolumeFont = new FontInfo { FontColor = System.Windows.Media.Color.FromArgb(byte.MaxValue, 255, 51, 0), FontFamily = new System.Windows.Media.FontFamily("Arial"), FontSize = 12, IsBold = true };
        private static readonly FontInfo DrainingDateFont = new FontInfo { FontColor = System.Windows.Media.Color.FromArgb(byte.MaxValue, 255, 255, 255), FontFamily = new System.Windows.Media.FontFamily("Arial"), FontSize = 11, IsBold = false };
        private static readonly FontInfo DrainingTimeFont = new FontInfo { FontColor = System.Windows.Media.Color.FromArgb(byte.MaxValue, 255, 255, 255), FontFamily = new System.Windows.Media.FontFamily("Arial"), FontSize = 12, IsBold = true };
        private static readonly ImageInfo DrainingSignImage = new ImageInfo { Uri = new Uri("/Scout.Explorer.Modules.Reports;component/CoreReports/Rfd/Images/drainedsign.png", UriKind.Relative), Origin = new Point(0.5, 1), Size = new Size(30, 46) };
        private static readonly ImageInfo DrainingPanelImage = new ImageInfo { Uri = new Uri("/Scout.Explorer.Modules.Reports;component/CoreReports/Rfd/Images/draining.png", UriKind.Relative), Origin = new Point(0, 0), Size = new Size(115, 30) };

        #endregion Constants


        /// <summary>
        /// Returns one drawer handle per drawn event, in order, skipping events whose type is
        /// neither Fueling nor Defueling. Returns null, not an empty list, when the drawer is null
        /// or there are no events.
        /// </summary>
        public static List<object> DrawFuelEvents(IFuelDrawer drawer, FuelMapEvent[] mapMapEvents)
        {
            if (drawer == null) return null;
            if (mapMapEvents == null || mapMapEvents.Length == 0) return null;

            var drawedFuelEvents = new List<object>();
            foreach (var fuelMapEvent in mapMapEvents)
            {
                if (fuelMapEvent.EventType != RfdStatisticsFuelEventType.Fueling &&
                    fuelMapEvent.EventType != RfdStatisticsFuelEventType.Defueling)
                {
                    continue; // others types aren't draws
                }

                var location = fuelMapEvent.Location;
                // Only Fueling or Defueling events get this far, so false means Defueling and
                // selects every Draining resource.
                var isFilling = fuelMapEvent.EventType == RfdStatisticsFuelEventType.Fueling;
                var title = isFilling ? Resources.Layer_MapEventFillingLabel : Resources.Layer_MapEventDrainingLabel;
                // Math.Abs drops the sign, so a value of -35.5 shows as 35.5 followed by the unit
                // suffix; the number is formatted with the current culture.
                var volumeText = String.Format("{0}", Math.Abs(fuelMapEvent.Value)) + Resources.Layer_FuelVolumeMeasureSuffixLabel;
                // Date and time are separate texts because they get different fonts; HH is a
                // 24-hour clock, so 14:05 rather than 2:05.
                var dateText = fuelMapEvent.DateTime.ToString("dd.MM.yyyy");
                var timeText = fuelMapEvent.DateTime.ToString("HH:mm");

                var titleFont = isFilling ? FillingTitleFont : DrainingTitleFont;
                var valueFont = isFilling ? FillingVolumeFont : DrainingVolumeFont;
                var dateFont = isFilling ? FillingDateFont : DrainingDateFont;
                var timeFont = isFilling ? FillingTimeFont : DrainingTimeFont;

                var infoToDraw = new FuelMapEventInfo
                {
                    Location = location,
                    TitleFont = titleFont,
                    TitleText = title,
                    VolumeFont = valueFont,
                    VolumeText = volumeText,
                    DateFont = dateFont,
                    DateText = dateText,
                    TimeFont = timeFont,
                    TimeText = timeText,
                };

                var signInfo = isFilling ? FillingSignImage : DrainingSignImage;
                infoToDraw.Sign = signInfo;

                var panelInfo = isFilling ? FillingPanelImage : DrainingPanelImage;
                // With a 30x46 sign and origin (0.5, 1), the panel margin becomes (16, -46, 0, 0):
                // right by half the sign width plus one, up by its full height. Without a size,
                // the panel keeps whatever Margin its ImageInfo already has.
                if (signInfo.Size != null)
                {
                    panelInfo.Margin = new Thickness(signInfo.Size.Value.Width * signInfo.Origin.X + 1, -signInfo.Size.Value.Height * signInfo.Origin.Y, 0, 0);
                }
                infoToDraw.Panel = panelInfo;

                // Both text margins are the panel margin plus a fixed offset; in the example
                // above, title/volume gets (21, -44, 0, 0) and date/time gets (75, -45, 0, 0).
                infoToDraw.TitleAndVolumeMargin = new Thickness(panelInfo.Margin.Left + FuelEventTitleAndVolumeMarginFromPanel.Left, panelInfo.Margin.Top + FuelEventTitleAndVolumeMarginFromPanel.Top, panelInfo.Margin.Right + FuelEventTitleAndVolumeMarginFromPanel.Right, panelInfo.Margin.Bottom + FuelEventTitleAndVolumeMarginFromPanel.Bottom);
                infoToDraw.DateAndTimeMargin = new Thickness(panelInfo.Margin.Left + FuelEventDateAndTimeMarginFromPanel.Left, panelInfo.Margin.Top + FuelEventDateAndTimeMarginFromPanel.Top, panelInfo.Margin.Right + FuelEventDateAndTimeMarginFromPanel.Right, panelInfo.Margin.Bottom + FuelEventDateAndTimeMarginFromPanel.Bottom);

                // The drawer's handle is stored as returned and in input order, so it can be
                // passed to RemoveFuelEvents later.
                var drawedObject = drawer.AddFuelEvent(infoToDraw);
                drawedFuelEvents.Add(drawedObject);
            }

            return drawedFuelEvents;
        }

        /// <summary>
        /// Returns all handles to the drawer in one call and does nothing for a null drawer or a
        /// null or empty list. The list itself is not cleared here, so callers that keep it must
        /// clear it afterwards.
        /// </summary>
        public static void RemoveFuelEvents(IFuelDrawer drawer, List<object> drawedEventObjects)
        {
            if (drawer == null) return;
            if (drawedEventObjects == null || drawedEventObjects.Count == 0) return;

            drawer.RemoveFuelEvents(drawedEventObjects);
        }
    }
}
