using Telerik.Windows.Controls;

namespace Scout.Infrastructure.Client.Controls
{
    /// <summary>
    /// The number boxes of TimeSpanEditor. The editor moves focus to the next field once the
    /// typed text is as long as the field's maximum, so it reads the text as typed.
    /// </summary>
    public class CustomNumericUpDown : RadNumericUpDown
    {
        /// <summary>
        /// The text in the box, which may not have become Value yet.
        /// </summary>
        public string ContentText => Text ?? string.Empty;
    }
}
