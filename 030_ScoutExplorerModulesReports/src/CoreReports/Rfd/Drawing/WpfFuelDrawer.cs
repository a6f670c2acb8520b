/*
 * Builds a fuel map event as a WPF Canvas holding an optional sign image, an optional panel image
 * and two vertical text stacks, then adds the canvas to the layer at the event location. The
 * returned handle is what RemoveFuelEvents takes back.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents;
using Scout.Plugins.Map.Client.Drawing.Wpf;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd.Drawing
{
    public class WpfFuelDrawer : WpfDrawerBase, IFuelDrawer
    {
        private readonly ILayer _layer;

        public WpfFuelDrawer(IWpfMap map, ILayer layer) : base(map)
        {
            _layer = layer;
        }

        IMap IFuelDrawer.Map => Map;

        public object AddFuelEvent(FuelMapEventInfo fuelEventInfo)
        {
            var canvas = new Canvas();

            var items = new List<FrameworkElement>();

            if (fuelEventInfo.Sign != null)
            {
                var sign = RenderImage(fuelEventInfo.Sign.Value);
                items.Add(sign);
            }
            if (fuelEventInfo.Panel != null)
            {
                var panel = RenderImage(fuelEventInfo.Panel.Value);
                items.Add(panel);

                // Title and volume stack at the configured margin from the canvas origin. Unlike
                // the GDI drawer, no offsets are applied, and the stack layout places the volume
                // directly below the title's measured height.
                var titleAndVolumePanel = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    Margin = fuelEventInfo.TitleAndVolumeMargin
                };
                items.Add(titleAndVolumePanel);

                var title = CreateTextBlock(fuelEventInfo.TitleFont, fuelEventInfo.TitleText);
                titleAndVolumePanel.Children.Add(title);

                var volume = CreateTextBlock(fuelEventInfo.VolumeFont, fuelEventInfo.VolumeText);
                titleAndVolumePanel.Children.Add(volume);

                var dateAndTimePanel = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    Margin = fuelEventInfo.DateAndTimeMargin
                };
                items.Add(dateAndTimePanel);

                var date = CreateTextBlock(fuelEventInfo.DateFont, fuelEventInfo.DateText);
                dateAndTimePanel.Children.Add(date);

                var time = CreateTextBlock(fuelEventInfo.TimeFont, fuelEventInfo.TimeText);
                dateAndTimePanel.Children.Add(time);
            }
            // Children keep list order, so the stacks added last render above the panel image.
            items.ForEach(item =>
            {
                canvas.Children.Add(item);
            });
            // The canvas moves with Location on the map. With neither Sign nor Panel set, an empty
            // canvas is still added and a handle is returned.
            return Map.AddDrawingObject(canvas, _layer, fuelEventInfo.Location);
        }

        /// <summary>
        /// Each handle from AddFuelEvent is removed one at a time; the list itself is left
        /// unchanged.
        /// </summary>
        public void RemoveFuelEvents(List<object> drawedFuelEventObjects)
        {
            foreach (var drawedObject in drawedFuelEventObjects)
            {
                Map.RemoveDrawingObject(drawedObject);
            }
        }
    }
}
