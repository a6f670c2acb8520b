using System.Globalization;
using System.Windows.Media;

namespace Scout.Infrastructure.Client.Logging
{
    /// <summary>
    /// One entry of the language list on the login window: the culture it switches to, its flag
    /// and its name as shown (the name is also what the login settings store).
    /// </summary>
    public class CultureViewModel
    {
        public CultureInfo CultureInfo { get; set; }

        public ImageSource FlagImage { get; set; }

        public string Name { get; set; }
    }
}
