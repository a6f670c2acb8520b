/*
 * Restyles the Telerik tab item's normal, mouse-over and selected template parts with fixed
 * brushes and thicknesses, overriding what the template set. The values live in static fields, so
 * every instance shares the same brush objects. Each named part is fetched after the base template
 * is applied and changed only if it exists and is a Border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Units.UnitGroups.Controls
{
    public sealed class PhysicalSensorRadTabItem : RadTabItem
    {
        private static readonly CornerRadius TabCornerRadius = new CornerRadius(0);
        private static readonly SolidColorBrush TabNormalBackground = new SolidColorBrush(Colors.White);
        private static readonly SolidColorBrush TabNormalBorderBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xDE, 0xDD, 0xE1));
        /// <summary>
        /// Thickness takes left, top, right, bottom, so this draws only a one-pixel bottom edge,
        /// which separates stacked tabs in the normal state.
        /// </summary>
        private static readonly Thickness TabNormalBorderThickness = new Thickness(0, 0, 0, 1);
        private static readonly SolidColorBrush TabMouseOverBackground = new SolidColorBrush(Color.FromArgb(0xFF, 0xE6, 0xF3, 0xF9));
        private static readonly Thickness TabMouseOverBorderThickness = new Thickness(0);
        private static readonly SolidColorBrush TabSelectionBackground = new SolidColorBrush(Color.FromArgb(0xFF, 0xCB, 0xE8, 0xF6));
        private static readonly Thickness TabSelectionBorderThickness = new Thickness(0);

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var innerBorder = GetTemplateChild("InnerBorder") as Border;
            if (innerBorder != null)
            {
                innerBorder.Background = TabNormalBackground;
                innerBorder.BorderBrush = TabNormalBorderBrush;
                innerBorder.BorderThickness = TabNormalBorderThickness;
                innerBorder.CornerRadius = TabCornerRadius;
            }

            var borderOverlayMouseOver = GetTemplateChild("BorderOverlayMouseOver") as Border;
            if (borderOverlayMouseOver != null)
            {
                borderOverlayMouseOver.Background = TabMouseOverBackground;
                borderOverlayMouseOver.BorderThickness = TabMouseOverBorderThickness;
                borderOverlayMouseOver.CornerRadius = TabCornerRadius;
            }

            var borderOverlayIsSelected = GetTemplateChild("BorderOverlayIsSelected") as Border;
            if (borderOverlayIsSelected != null)
            {
                // Background and border brush are the same, so any border drawn on the selected
                // overlay blends into its fill; with zero thickness none is drawn.
                borderOverlayIsSelected.Background = TabSelectionBackground;
                borderOverlayIsSelected.BorderBrush = TabSelectionBackground;
                borderOverlayIsSelected.BorderThickness = TabSelectionBorderThickness;
                borderOverlayIsSelected.CornerRadius = TabCornerRadius;
            }
        }
    }
}
