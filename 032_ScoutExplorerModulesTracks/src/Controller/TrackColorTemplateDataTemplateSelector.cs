/*
 * Picks one of two data templates for a track colour template item, using the IsDefault template
 * for default items and IsNotDefault for the rest.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    //-------------------------------------------------
    public class TrackColorTemplateDataTemplateSelector : DataTemplateSelector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var model = item as TrackColorTemplateViewModel;
            // Items that are not a TrackColorTemplateViewModel, including null, get no template
            // from this selector.
            if (model == null) return null;
            return (model.IsDefault) ? IsDefault : IsNotDefault;
        }

        public DataTemplate IsDefault { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public DataTemplate IsNotDefault { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
