/*
 * A Telerik tab item that restyles its header after its template is applied, using brushes and
 * thicknesses built once in the static constructor and shared by every instance. Three named
 * borders are looked up, and each missing or mistyped one is skipped. The outer border gets a
 * frame open at the bottom, while the other two get a full one-unit frame with square corners.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Units.UnitGroups.Controls
{
    public sealed class SecondarySettingRadTabItem : RadTabItem
    {
        /// <summary>
        /// These read-only statics are assigned only in the static constructor, which runs before
        /// any instance is created.
        /// </summary>
        private static readonly Thickness TabBorderThickness;
        private static readonly CornerRadius TabCornerRadius;
        private static readonly SolidColorBrush TabNormalBorderBrush;
        private static readonly LinearGradientBrush TabNormalBackground;
        private static readonly Thickness TabSelectionBorderThickness;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            // Running the base first makes the named parts available to GetTemplateChild.
            base.OnApplyTemplate();
            var headerItemBorder = GetTemplateChild("HeaderItemBorder") as Border;
            if (headerItemBorder != null)
            {
                headerItemBorder.Background = TabNormalBackground;
                headerItemBorder.BorderBrush = TabNormalBorderBrush;
                headerItemBorder.BorderThickness = TabBorderThickness;
                headerItemBorder.CornerRadius = TabCornerRadius;
            }

            var borderImage = GetTemplateChild("BorderImage") as Border;
            if (borderImage != null)
            {
                borderImage.BorderThickness = TabBorderThickness;
                borderImage.CornerRadius = TabCornerRadius;
            }

            var borderOut = GetTemplateChild("BorderOUT") as Border;
            if (borderOut != null)
            {
                borderOut.BorderBrush = TabNormalBorderBrush;
                // This frame has no bottom edge, unlike the full one-unit frame on the other two
                // borders.
                borderOut.BorderThickness = TabSelectionBorderThickness;
                borderOut.CornerRadius = TabCornerRadius;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SecondarySettingRadTabItem()
        {
            TabBorderThickness= new System.Windows.Thickness(1.0);
            TabCornerRadius= new System.Windows.CornerRadius(0.0);
            TabNormalBorderBrush= new SolidColorBrush(Color.FromArgb(255, 153, 175, 199));
            // At 90 degrees the gradient runs vertically. The two stops at offset 0.5 meet with no
            // blend between them, which splits the background into two bands.
            TabNormalBackground= new LinearGradientBrush(new GradientStopCollection()
            {
                new GradientStop() {Color = Color.FromArgb( 255,  255,  255,  255), Offset = 0.0},
                new GradientStop() {Color = Color.FromArgb( 255,  227,  237,  249), Offset = 0.5},
                new GradientStop() {Color = Color.FromArgb( 255,  220,  229,  244), Offset = 0.5},
                new GradientStop() {Color = Color.FromArgb( 255,  220,  229,  253), Offset = 1.0}
            }, 90.0);
            TabSelectionBorderThickness = new Thickness(1, 1, 1, 0);
        }
    }
}
