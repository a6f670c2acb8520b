/*
 * Code-behind for the calibration window, which uses its DataContext as the CalibrationViewModel.
 * It maps keys on the grid to model actions: Insert adds a point, and Ctrl+C and Ctrl+V copy and
 * paste. Buttons reset the chart selection or paste, and mouse-enter refreshes the paste state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors.Base;
using Telerik.Windows.Controls.GridView;

namespace Scout.Explorer.Modules.Units.Sensors.Analog.Calibration
{
  public partial class CalibrationView
  {
    public CalibrationViewModel Model
    {
        get { return DataContext as CalibrationViewModel; }
        set { DataContext = value; }
    }

    public CalibrationView()
    {
      InitializeComponent();
      // PreviewKeyDown runs before the grid processes the key.
      grid.PreviewKeyDown += KeydownEventHandler;
    }

    private void KeydownEventHandler(object sender, KeyEventArgs e)
    {
      if (e == null)
        return;

      // With no model bound, no key is acted on.
      var model = Model;
      if (model == null)
        return;

      if (e.Key == Key.Insert)
      {
        model.AddCommand.Execute();
      }

      // The Control check is an exact match, so Ctrl+Shift+C does nothing; copying also requires
      // the model's CanCopyToClipboard.
      if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control && model.CanCopyToClipboard())
      {
        model.CopyToClipboardExecute();
      }

      if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control && model.CanPasteFromClipboard())
      {
        model.PasteFromClipboardExecute();
      }
    }

    private void OnShowAllButtonClick(object sender, RoutedEventArgs e)
    {
      _smartChart.ResetSelection();
    }

    private void OnPasteButtonClick(object sender, RoutedEventArgs e)
    {
      var model = Model;
      if (model == null)
        return;

      if (model.CanPasteFromClipboard())
        model.PasteFromClipboardExecute();
    }

    private void OnMouseEnter(object sender, MouseEventArgs e)
    {
      var model = Model;
      if (model == null)
        return;
      // The model rechecks whether paste is possible each time the pointer enters.
      model.RefreshPasteEnabilityExecute();
    }
  }
}
