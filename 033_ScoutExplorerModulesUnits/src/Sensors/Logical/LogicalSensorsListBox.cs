/*
 * A list box that, once its template is applied, looks up its inner ScrollViewer and shows each
 * scroll bar only when the content needs it, and wraps every item in a LogicalSensorsListBoxItem.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical
{
    public sealed class LogicalSensorsListBox : ListBox
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var scrollViewer = this.GetChildOfType<ScrollViewer>();
            // When no scroll viewer is found, the step is skipped and the bars keep whatever the
            // template set.
            if (scrollViewer != null)
            {
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new LogicalSensorsListBoxItem();
        }
    }
}
