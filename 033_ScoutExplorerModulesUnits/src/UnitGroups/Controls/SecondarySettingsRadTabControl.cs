/*
 * A Telerik tab control that, after its template is applied, clears the margin on its named scroll
 * viewer and gives its content border a white background. Either part is skipped if it is not
 * found under that name and type.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Units.UnitGroups.Controls
{
    public sealed class SecondarySettingsRadTabControl : RadTabControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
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
        }
    }
}
