/*
 * Routes a Telerik date-time picker's parse result into the view model reached through the
 * DataContext: the begin picker feeds the begin preview, and the end picker feeds the end preview.
 * A failed parse sets that picker's error tooltip to the localized invalid-format message and
 * clears its preview to null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Scout.Plugins.Core.Notifications;
using Telerik.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter
{
  /// <summary>
  /// Interaction logic of CoreNotificationTriggerTimeFilterView.xaml
  /// </summary>
  public partial class CoreNotificationTriggerTimeFilterView : UserControl
  {
    /// <summary>
    /// Shortcut to the ViewModel of this view.
    /// </summary>
    public CoreNotificationTriggerTimeFilterViewModel ViewModel
    {
      // Yields null when the DataContext is unset or of another type, so callers such as the parse
      // handler must check for null.
      get { return this.DataContext as CoreNotificationTriggerTimeFilterViewModel; }
      set { this.DataContext = value; }
    }

    public CoreNotificationTriggerTimeFilterView()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Event handler for datepicker parse event.
    /// </summary>
    private void OnDateTimePickerParsed(object sender, ParseDateTimeEventArgs args)
    {
      RadDateTimePicker picker = sender as RadDateTimePicker;
      if (picker == null || args == null)
        return;

      CoreNotificationTriggerTimeFilterViewModel viewModel = this.ViewModel;
      if (viewModel == null)
        return;

      if (picker == this.BeginDatePicker)
      {
        if (!args.IsParsingSuccessful)
        {
          picker.ErrorTooltipContent = Infrastructure.Client.Properties.Resources.Validation_InvalidFormatError;
          // The preview is cleared rather than kept, so an unparsable entry does not leave the
          // last valid date in the preview.
          viewModel.DateBeginPreview = null;
          return;
        }

        viewModel.DateBeginPreview = args.Result;
      }

      if(picker == this.EndDatePicker)
      {
        if (!args.IsParsingSuccessful)
        {
          picker.ErrorTooltipContent = Infrastructure.Client.Properties.Resources.Validation_InvalidFormatError;
          viewModel.DateEndPreview = null;
          return;
        }

        viewModel.DateEndPreview = args.Result;
      }
    }
  }
}
