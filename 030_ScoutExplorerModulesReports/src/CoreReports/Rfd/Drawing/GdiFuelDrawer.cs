/*
 * Turns a fuel map event into GDI paint steps: an optional sign image, an optional panel image,
 * and four text lines drawn over the panel. All of these are bundled into one paint delegate and
 * registered on the layer given at construction. Fonts, brushes, texts and shifted margins are
 * built once, when the event is added, and captured by the delegate, so each repaint only projects
 * the location and draws. AddFuelEvent returns the map's handle for the delegate, and
 * RemoveFuelEvents expects a list of such handles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing.Gdi;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd.Drawing
{
    public class GdiFuelDrawer : GdiDrawerBase, IFuelDrawer
    {
        /// <summary>
        /// Layer that every drawing object from AddFuelEvent is added to.
        /// </summary>
        private readonly ILayer _layer;

        public GdiFuelDrawer(IGdiMap map, ILayer layer) : base(map)
        {
            _layer = layer;
        }

        IMap IFuelDrawer.Map => Map;

        public object AddFuelEvent(FuelMapEventInfo settings)
        {
            // The steps run in list order at paint time, so the sign is painted first and the
            // panel text last, on top of the panel image.
            var actions = new List<Action<Graphics, Dictionary<Location, System.Drawing.Point>>>();

            if (settings.Sign != null)
            {
                actions.Add(RenderImage(settings.Sign.Value, settings.Location));
            }

            if (settings.Panel != null)
            {
                actions.Add(RenderImage(settings.Panel.Value, settings.Location));

                var dateFont = GetFont(settings.DateFont);
                var timeFont = GetFont(settings.TimeFont);
                var titleFont = GetFont(settings.TitleFont);
                var volumeFont = GetFont(settings.VolumeFont);

                var dateText = settings.DateText;
                var timeText = settings.TimeText;
                var titleText = settings.TitleText;
                var volumeText = settings.VolumeText;

                var location = settings.Location;


                // Title and volume start 4 units left of the configured margin and 2 units above
                // it; a margin of Left 10, Top 6 puts the title at the location plus (6, 4).
                var fixedTitleVolumeMargin = new Thickness(settings.TitleAndVolumeMargin.Left - 4,
                    settings.TitleAndVolumeMargin.Top - 2, settings.TitleAndVolumeMargin.Right,
                    settings.TitleAndVolumeMargin.Bottom);

                // Date and time get only the 4-unit left shift; their top margin is used
                // unchanged.
                var fixedDateTimeMargin = new Thickness(settings.DateAndTimeMargin.Left - 4,
                    settings.DateAndTimeMargin.Top, settings.DateAndTimeMargin.Right,
                    settings.DateAndTimeMargin.Bottom);


                var titleBrush = GetSolidBrush(settings.TitleFont.FontColor);
                var volumeBrush = GetSolidBrush(settings.VolumeFont.FontColor);
                var dateBrush = GetSolidBrush(settings.DateFont.FontColor);
                var timeBrush = GetSolidBrush(settings.TimeFont.FontColor);


                actions.Add((graphics, points) =>
                {
                    var screenLocation = new PointF();

                    // With a point map, the location must be a key in it. The wrapper below passes
                    // null, so the location is projected on every paint, and if projection yields
                    // null the text is anchored at screen (0, 0).
                    if (points != null)
                    {
                        screenLocation = (PointF) points[location];
                    }
                    else
                    {
                        var screenCoordinates = Map.ToScreenCoordinates(location);

                        if (screenCoordinates != null)
                        {
                            screenLocation = new PointF((float) screenCoordinates.Value.X, (float) screenCoordinates.Value.Y);
                        }
                    }

                    
                    var titleTextSize = graphics.MeasureString(titleText, titleFont);
                    var dateTextSize = graphics.MeasureString(dateText, dateFont);


                    var titlePosition = new PointF(screenLocation.X + (float) fixedTitleVolumeMargin.Left,
                        screenLocation.Y + (float) fixedTitleVolumeMargin.Top);

                    graphics.DrawString(titleText, titleFont, titleBrush, titlePosition);

                    // Volume sits under the title, raised by 2 to tighten the gap: a title height
                    // of 14 with a top of 4 puts the volume at Y + 4 + 14 - 2 = Y + 16.
                    var volumePosition = new PointF(screenLocation.X + (float) fixedTitleVolumeMargin.Left,
                        screenLocation.Y + (float) fixedTitleVolumeMargin.Top + titleTextSize.Height - 2);

                    graphics.DrawString(volumeText, volumeFont, volumeBrush, volumePosition);

                    var datePosition = new PointF(screenLocation.X + (float) fixedDateTimeMargin.Left,
                        screenLocation.Y + (float) fixedDateTimeMargin.Top);

                    graphics.DrawString(dateText, dateFont, dateBrush, datePosition);

                    // Time is placed under the date the same way, using the measured date height.
                    var timePosition = new PointF(screenLocation.X + (float) fixedDateTimeMargin.Left,
                        screenLocation.Y + (float) fixedDateTimeMargin.Top + dateTextSize.Height - 2);

                    graphics.DrawString(timeText, timeFont, timeBrush, timePosition);
                });
            }

            Action<Graphics> paintAction = graphics =>
            {
                actions.ForEach(action => action.Invoke(graphics, null));
            };

            // One drawing object covers the whole event, so removing its handle erases the sign,
            // the panel and the text together.
            return Map.AddDrawingObject(paintAction, _layer);
        }

        public void RemoveFuelEvents(List<object> drawedFuelEventObjects)
        {
            foreach (var drawedObject in drawedFuelEventObjects)
            {
                Map.RemoveDrawingObject(drawedObject);
            }
        }
    }
}
