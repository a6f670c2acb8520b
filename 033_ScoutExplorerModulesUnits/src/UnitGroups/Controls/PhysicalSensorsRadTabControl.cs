/*
 * A Telerik tab control that, once its template is applied, removes the scroll viewer's margin,
 * paints the content border white and keeps only a top edge on the content path border. Each part
 * is skipped if its name or type doesn't match.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Units.UnitGroups.Controls
{
    public sealed class PhysicalSensorsRadTabControl : RadTabControl
    {
        /// <summary>
        /// Left, top, right, bottom of 0, 1, 0, 0 draws a top edge only.
        /// </summary>
        private static readonly Thickness ContentBorderThickness = new Thickness(0, 1, 0, 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            // The base call comes first so the template parts exist before they are looked up.
            base.OnApplyTemplate();
            var scrollViewer = GetTemplateChild("ScrollViewer") as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.Margin = new Thickness(0.0);
            }

            var contentItemBorder = GetTemplateChild("ContentItemBorder") as Border;
            if (contentItemBorder != null)
            {
                contentItemBorder.Background = new SolidColorBrush(Colors.White);
            }

            var contentPathBorder = GetTemplateChild("ContentPathBorder") as Border;
            if (contentPathBorder != null)
            {
                contentPathBorder.BorderThickness = ContentBorderThickness;
            }
        }
    }
}
