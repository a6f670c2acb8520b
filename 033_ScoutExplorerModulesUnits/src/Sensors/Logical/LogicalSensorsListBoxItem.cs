/*
 * A list box item that, each time its template is applied, sets a padding of 6 on every side and a
 * border thickness of zero.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical
{
    public sealed class LogicalSensorsListBoxItem : ListBoxItem
    {
        private static readonly Thickness ItemPadding = new Thickness(6);
        private static readonly Thickness ItemBorderThickness = new Thickness(0);

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Padding = ItemPadding;
            BorderThickness = ItemBorderThickness;
        }
    }
}
