/*
 * Squares off the Telerik tab item's template parts once its template is applied, giving its inner
 * border and selected overlay zero border thickness and zero corner radius, and its mouse-over
 * overlay a zero corner radius.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Units.UnitGroups.Controls
{
    public sealed class MainSettingsRadTabItem : RadTabItem
    {
        private static readonly CornerRadius TabCornerRadius = new CornerRadius(0);
        private static readonly Thickness TabBorderThickness = new Thickness(0);

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each part is looked up by name and skipped if the template lacks it or it is not a
            // Border, so a different template leaves the tab unstyled instead of throwing.
            var innerBorder = GetTemplateChild("InnerBorder") as Border;
            if (innerBorder != null)
            {
                innerBorder.BorderThickness = TabBorderThickness;
                innerBorder.CornerRadius = TabCornerRadius;
            }

            var borderOverlayMouseOver = GetTemplateChild("BorderOverlayMouseOver") as Border;
            if (borderOverlayMouseOver != null)
            {
                borderOverlayMouseOver.CornerRadius = TabCornerRadius;
            }

            var borderOverlayIsSelected = GetTemplateChild("BorderOverlayIsSelected") as Border;
            if (borderOverlayIsSelected != null)
            {
                borderOverlayIsSelected.BorderThickness = TabBorderThickness;
                borderOverlayIsSelected.CornerRadius = TabCornerRadius;
            }
        }
    }
}
