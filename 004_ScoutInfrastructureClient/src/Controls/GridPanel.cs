using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://platform.example/2012", "Scout.Infrastructure.Client.Controls")]

namespace Scout.Infrastructure.Client.Controls
{
    /// <summary>
    /// A Grid whose rows and columns are written as one list each, e.g.
    /// ColumnsWidths="100,8,*" and RowsHeights="Auto,8,Auto", in the GridLength form of XAML.
    /// </summary>
    public class GridPanel : Grid
    {
        public static readonly DependencyProperty ColumnsWidthsProperty = DependencyProperty.Register(
            nameof(ColumnsWidths), typeof(string), typeof(GridPanel), new PropertyMetadata(null, OnColumnsWidthsChanged));

        public static readonly DependencyProperty RowsHeightsProperty = DependencyProperty.Register(
            nameof(RowsHeights), typeof(string), typeof(GridPanel), new PropertyMetadata(null, OnRowsHeightsChanged));

        private static readonly GridLengthConverter LengthConverter = new GridLengthConverter();

        public string ColumnsWidths
        {
            get { return (string)GetValue(ColumnsWidthsProperty); }
            set { SetValue(ColumnsWidthsProperty, value); }
        }

        public string RowsHeights
        {
            get { return (string)GetValue(RowsHeightsProperty); }
            set { SetValue(RowsHeightsProperty, value); }
        }

        private static void OnColumnsWidthsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridPanel)d;
            grid.ColumnDefinitions.Clear();
            foreach (var length in Parse((string)e.NewValue))
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = length });
            }
        }

        private static void OnRowsHeightsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridPanel)d;
            grid.RowDefinitions.Clear();
            foreach (var length in Parse((string)e.NewValue))
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = length });
            }
        }

        private static GridLength[] Parse(string lengths)
        {
            if (string.IsNullOrWhiteSpace(lengths))
            {
                return new GridLength[0];
            }

            var parts = lengths.Split(',');
            var result = new GridLength[parts.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                result[i] = (GridLength)LengthConverter.ConvertFromInvariantString(parts[i].Trim());
            }
            return result;
        }
    }
}
